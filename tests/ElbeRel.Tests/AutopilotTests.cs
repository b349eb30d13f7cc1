using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web;
using Xamarin.InAppBilling;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>The AUTOPILOTS tab of the tag cloud.</summary>
	public class AutopilotTests
	{
		/// <summary>Starts the app on a new verified account with a topic (or restarts it on data) and waits for the player.</summary>
		internal static Phone Player(out string key, string data = null)
		{
			key = null;
			if (data == null)
			{
				data = StartTests.RegisteredData(out key);
				StartTests.AddTopic(key);
			}
			var phone = new Phone(data);
			phone.WaitFor("SCREEN PlayerActivity", 20);
			// The player opens with the offer for an unsubscribed account: closed, so a later offer is the tap's.
			phone.WaitFor("#billingPage1");
			phone.Do("tap NO THANKS");
			Assert.DoesNotContain("#billingPage1", phone.Screen());
			return phone;
		}

		/// <summary>What a test's own purchase in the billing stand-in gives: a subscribed account.</summary>
		internal static void Subscribe(Phone phone)
		{
			InAppBillingHandler.GivePurchaseForTest(new Purchase { ProductId = "caldenor_pro_monthly", OrderId = "GPA.TEST-" + Guid.NewGuid().ToString("N"), PurchaseToken = "t" });
			phone.Do("wait 1");
		}

		/// <summary>A form post to the servers' stand-in, as the app sends it.</summary>
		static string Post(string url, string form)
		{
			using (var client = new HttpClient())
				return client.PostAsync(url, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		}

		/// <summary>Opens the editor for a new autopilot from the AUTOPILOTS tab.</summary>
		static void OpenNewAutopilot(Phone phone)
		{
			phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1");
		}

		[Fact]
		public void AnAutopilotIsCheckedSavedShownAsAChipReopenedAndDeleted()
		{
			string key;
			var phone = Player(out key);
			try
			{
				phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudAutopilots", "wait 1");
				Assert.Contains("#tagCloudTagText \"ADD AUTOPILOT\"", phone.Screen());
				// Unsubscribed: the offer, not the editor.
				phone.Do("tap ADD AUTOPILOT", "wait 1");
				Assert.Contains("\"GO PRO\"", phone.Screen());

				Subscribe(phone);
				string said = phone.Do("tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1",
					"tap autopilotSave", "type autopilotTitle Ocean pilot", "tap autopilotSave",
					"type autopilotKeywordEntry whales", "tap textviewAutopilotKeywordSubmit", "tap autopilotSave",
					"select schedule_day 8", "select schedule_time 9", "tap textviewAutopilotScheduleSubmit", "tap autopilotSave",
					"select autopilotService 2", "tap autopilotSave");
				// Each missing part is named in turn and nothing is sent.
				Assert.Contains("TOAST Enter a title for this AutoPilot.\nTOAST Select at least 1 keyword combination for this AutoPilot\n" +
					"TOAST Select at least 1 post sechedule for this AutoPilot.\nTOAST Select a service for this AutoPilot.\n" +
					"TOAST Select a feed for this AutoPilot.", said.Replace("\r", ""));
				// The easy search joins its boxes into one keyword; empty, it adds none.
				string chips = phone.Do("tap editAutopilotAdvancedEasyLink", "tap textViewAutopilotEasySearchSubmit", "type edittextAutopilotEasySearchAll blue whales",
					"type edittextAutopilotEasySearchHashtags ocean", "tap textViewAutopilotEasySearchSubmit", "screen");
				Assert.Equal(2, chips.Split("#keyword_text").Length - 1);
				Assert.Contains("#keyword_text \"BLUE WHALES #OCEAN\"", chips);
				phone.Do("type autopilotDomainEntry https://www.spam.example/x", "tap autopilotDomainEntryButton", "type autopilotFeedText Ocean feed", "tap textviewAutopilotTextPostFeedTextAdd", "tap autopilotSave", "wait 1");
				Assert.Contains("#tagCloudTagText \"OCEAN PILOT\"", phone.Screen());

				// The free allowance holds one: the server's refusal page instead of the editor.
				phone.Do("tap ADD AUTOPILOT", "wait 1");
				Assert.Contains("#setTitle \"AUTOPILOT LIMIT\"", phone.Screen());

				// After a restart the chip opens the editor filled from the server's autopilot.
				phone = Player(out _, phone.Data);
				Subscribe(phone);
				phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudAutopilots", "wait 1", "tap OCEAN PILOT", "wait 1");
				string editor = phone.Screen();
				Assert.Contains("#autopilotTitle \"Ocean pilot\"", editor);
				Assert.Contains("#keyword_text \"WHALES\"", editor);
				Assert.Contains("#row_label \"08:00\"", editor);
				Assert.Contains("#row_label \"SPAM.EXAMPLE\"", editor);
				Assert.Contains("#feed_selected \"Ocean feed\"", editor);

				phone.Do("tap autopilotDeleteButton");
				Assert.Contains("delete the Autopilot 'Ocean pilot'?", phone.Screen());
				phone.Do("tap autopilotConfirmDeleteButton", "wait 1");
				Assert.DoesNotContain("OCEAN PILOT", phone.Screen());
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}

		[Fact]
		public void BufferWithoutAKeyKeepsTheDraftAndOpensItsAuthorizePageThenShowsTheProfiles()
		{
			string key;
			var phone = Player(out key);
			try
			{
				Subscribe(phone);
				string said = phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1",
					"type autopilotTitle Buffer pilot", "select autopilotService 1", "wait 1");
				string authorize = "https://www.caldenor.example/bufferapp.php?regKey=" + key;
				Assert.Contains("OPEN " + authorize, said);

				// The user authorizes in the browser, then comes back to the editor: the draft and the profiles.
				Assert.Contains("PAGE Buffer connected", phone.Do("browse " + authorize, "tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1"));
				string editor = phone.Screen();
				Assert.Contains("#autopilotTitle \"Buffer pilot\"", editor);
				Assert.Contains("#autopilotService selection=1", editor);
				Assert.Contains("#bufferProfileName \"caldenor_demo\"", editor);
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}

		[Fact]
		public void FeedsAndCampaignsRenamedAddedOrDeletedAreTheOnesShownAndSaved()
		{
			string key;
			var phone = Player(out key);
			try
			{
				Subscribe(phone);
				// One feed and one campaign, so each shows as a row with its edit and delete buttons.
				Post("https://www.media-host.example/cgi-bin/bulk_submit_dogfood.cgi", "id=" + key + "&save_fields=" + HttpUtility.UrlEncode(
					"{\"feeds\":\"News\",\"default_feed\":0,\"campaigns\":\"Awareness\",\"default_campaign\":0,\"projects\":\"\",\"project_start_dates\":\"\",\"default_project\":-1,\"schedules\":\"\",\"default_schedule\":-1,\"schedule_entries\":\"\",\"default_service\":10}"));
				OpenNewAutopilot(phone);

				// A renamed feed is the current one under its new name.
				phone.Do("tap feed_edit_button", "type autopilotFeedText World", "tap textviewAutopilotTextPostFeedTextAdd");
				Assert.Contains("#feed_selected \"World\"", phone.Screen());

				// With the current feed deleted, a WordPress autopilot asks for a feed instead of saving the deleted one.
				string said = phone.Do("tap feed_delete", "tap autopilotDeleteConfirmDelete", "type autopilotTitle Reef pilot",
					"type autopilotKeywordEntry reef", "tap textviewAutopilotKeywordSubmit", "select schedule_day 8", "select schedule_time 9",
					"tap textviewAutopilotScheduleSubmit", "select autopilotService 4", "tap autopilotSave", "wait 1");
				Assert.Contains("TOAST Select a feed for this AutoPilot.", said);

				// With its only campaign deleted too, the autopilot is saved with a new feed and no campaign.
				phone.Do("tap feed_delete", "tap autopilotDeleteConfirmDelete", "type autopilotFeedText Ocean", "tap textviewAutopilotTextPostFeedTextAdd",
					"tap autopilotSave", "wait 1");
				Assert.Contains("#tagCloudTagText \"REEF PILOT\"", phone.Screen());

				// A campaign added to the saved autopilot is its current one.
				phone.Do("tap REEF PILOT", "wait 1", "type autopilotCampaignText Spring", "tap textviewAutopilotTextPostCampaignTextAdd");
				string editor = phone.Screen();
				Assert.Contains("#feed_selected \"Ocean\"", editor);
				Assert.Contains("#campaign_selected \"Spring\"", editor);
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}

		[Fact]
		public void ASavedAutopilotOpensWithItsOwnCategoriesAndVariableHashtagCount()
		{
			string key;
			var phone = Player(out key);
			try
			{
				Subscribe(phone);
				// A new autopilot gets a category (none while the picker is on its placeholder), then is left unsaved.
				OpenNewAutopilot(phone);
				phone.Do("select autopilotService 4", "tap buttonAutopilotRefreshCategories");
				Assert.DoesNotContain("#keyword_text", phone.Screen());
				phone.Do("select autopilotWPCategoryPicker 1", "tap buttonAutopilotRefreshCategories");
				Assert.Contains("#keyword_text \"Video\"", phone.Screen());
				phone.Do("tap autopilotNoExit", "wait 1");

				// An autopilot saved elsewhere without categories, with four variable hashtags of which three go in a post.
				string entry = "{\"autopilot_id\":\"0\",\"title\":\"Reef pilot\",\"schedule\":[{\"hour\":8,\"day\":1}],\"service\":\"10\",\"search_terms\":\"reef\"," +
					"\"excluded_domains\":\"\",\"campaign\":\"\",\"feed\":\"News\",\"feed_video_only\":\"0\",\"buffer_profiles\":\"\",\"spredfast_account\":\"\",\"email\":\"\"," +
					"\"hashtags_string\":\"{\\\"active\\\":1,\\\"fixed\\\":[],\\\"variable\\\":[\\\"a\\\",\\\"b\\\",\\\"c\\\",\\\"d\\\"],\\\"variable_count\\\":3,\\\"search\\\":[]}\"," +
					"\"categories\":\"\",\"user\":\"\"}";
				Assert.Equal("0", Post("https://api.mediafeeds.example/cgi-bin/autopilot.cgi", "id=" + key + "&set_autopilot=" + HttpUtility.UrlEncode(entry)));

				phone.Do("tap tagCloudAutopilots", "wait 1", "tap REEF PILOT", "wait 1");
				string editor = phone.Screen();
				Assert.Contains("#autopilotTitle \"Reef pilot\"", editor);
				Assert.DoesNotContain("#keyword_text \"Video\"", editor);
				// The count spinner offers 1, 2 and 3: the stored 3 is its last entry.
				phone.Do("tap EDIT");
				Assert.Contains("#autopilot_edit_hashtags_variables_count selection=2", phone.Screen());
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}

		[Theory]
		[InlineData(1, "bufferapp", "bufferProfileCheckbox")]
		[InlineData(3, "spredfastapp", "autopilot_spredfast_profile_checkbox")]
		public void ASavedAccountStaysTickedAndSavedUntilItIsUnticked(int service, string page, string checkbox)
		{
			string key;
			var phone = Player(out key);
			try
			{
				Subscribe(phone);
				OpenNewAutopilot(phone);
				phone.Do("type autopilotTitle Social pilot", "select autopilotService " + service, "wait 1",
					"browse https://www.caldenor.example/" + page + ".php?regKey=" + key, "tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1",
					"type autopilotKeywordEntry whales", "tap textviewAutopilotKeywordSubmit", "select schedule_day 8", "select schedule_time 9",
					"tap textviewAutopilotScheduleSubmit", "tap " + checkbox, "tap autopilotSave", "wait 1");
				Assert.Contains("#tagCloudTagText \"SOCIAL PILOT\"", phone.Screen());

				// After a restart the saved account is ticked, and a save that leaves it so keeps it.
				phone = Player(out _, phone.Data);
				Subscribe(phone);
				phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudAutopilots", "wait 1", "tap SOCIAL PILOT", "wait 1");
				Assert.Contains("#" + checkbox + " [x]", phone.Screen());
				phone.Do("tap autopilotSave", "wait 1", "tap SOCIAL PILOT", "wait 1");
				Assert.Contains("#" + checkbox + " [x]", phone.Screen());

				// Unticked, it is no longer saved.
				phone.Do("tap " + checkbox, "tap autopilotSave", "wait 1", "tap SOCIAL PILOT", "wait 1");
				Assert.DoesNotContain("#" + checkbox + " [x]", phone.Screen());
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}
	}
}
