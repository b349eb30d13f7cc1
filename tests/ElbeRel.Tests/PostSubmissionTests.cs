using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;
using Xamarin.InAppBilling;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>Bulk edit, the post editor and the submission form.</summary>
	public class PostSubmissionTests
	{
		[Fact]
		public void AnEditedAndApprovedPostIsSubmittedAndKeptOverARestart()
		{
			string key;
			var phone = AutopilotTests.Player(out key);
			phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudTrending", "wait 1", "tap WHALES", "wait 6");
			Assert.Contains("WebView url=https://www.clipvault.example/watch/1001", phone.Screen());

			// The bulk button: a post per selected item of the list; opening it reported the first share.
			phone.Do("tap bulk_open_button", "wait 1");
			string bulk = phone.Screen();
			Assert.Contains("\"Humpback whales breaching at dawn\\nhttps://www.clipvault.example/watch/1001\\n\"", bulk);
			Assert.Contains("\"Whale song recorded off Newfoundland\\nhttps://www.streamlane.example/play/1006\\n\"", bulk);
			Assert.True(Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetBoolean("FirstShare", false));

			// The edit button: the editor over the playing item, with its character counter.
			phone.Do("back", "wait 1", "tap edit_open_button", "wait 1");
			string editor = phone.Screen();
			Assert.Contains("#tagCloudEditEntry \"Humpback whales breaching at dawn\"", editor);
			Assert.Contains("#tagCloudEditEntryCounter \"87\"", editor);
			phone.Do("type tagCloudEditEntry Whales at dawn #whales", "tap tagCloudEditAproveButton", "wait 1", "back", "wait 1", "tap bulk_open_button", "wait 1");
			string approved = phone.Screen();
			Assert.Contains("#tag_cloud_edit_submit_comment \"Submit 1 Videos?\"", approved);
			Assert.Contains("\"Whales at dawn #whales\\nhttps://www.clipvault.example/watch/1001\\n\"", approved);

			// Unsubscribed, the submit control opens the offer.
			phone.Do("tap tagCloudEditSubmitButton", "wait 1");
			Assert.Contains("\"GO PRO\"", phone.Screen());

			var again = AutopilotTests.Player(out key, phone.Data);
			again.Do("tap carousel_search_button", "wait 1", "tap tagCloudTrending", "wait 1", "tap WHALES", "wait 6", "tap bulk_open_button", "wait 1");
			Assert.Contains("\"Whales at dawn #whales\\nhttps://www.clipvault.example/watch/1001\\n\"", again.Screen());
		}

		/// <summary>A subscribed player showing the bulk screen with the playing item's post approved.</summary>
		static Phone SubscribedWithAnApprovedPost(out string key)
		{
			var phone = AutopilotTests.Player(out key);
			phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudTrending", "wait 1", "tap WHALES", "wait 6",
				"tap edit_open_button", "wait 1", "tap tagCloudEditAproveButton", "wait 1", "back", "wait 1", "tap bulk_open_button", "wait 1");
			AutopilotTests.Subscribe(phone);
			return phone;
		}

		[Fact]
		public void TheSubmissionFormShowsTheServersFieldsAndSavesAChoiceAndASuggestedUrlReachesTheServer()
		{
			string key;
			try
			{
				var phone = SubscribedWithAnApprovedPost(out key);
				phone.Do("tap tagCloudEditSubmitButton", "wait 1");
				string form = phone.Screen();
				Assert.Contains("#submitProjectSelected \"Spring launch\"", form);
				Assert.Contains("#submitCampaignSelected \"Awareness\"", form);
				Assert.Contains("#submitScheduleSelected \"Mornings\"", form);

				// A feed chosen from the list is saved on the server: the form read again shows it.
				phone.Do("tap submitFeedSelected", "tap Highlights", "wait 1", "tap tagCloudEditSubmitButton", "wait 1");
				Assert.Contains("#submitFeedSelected \"Highlights\"", phone.Screen());

				string said = phone.Do("type tagCloudSubmitUrlText https://www.reelhouse.example/v/new-find?list=2&t=30", "tap tagCloudSubmitUrlSend");
				Assert.Contains("TOAST URL Submitted Successfully", said);
				Assert.True(Host.RunUntil(() => Phone.ServerLog.Contains(": https://www.reelhouse.example/v/new-find?list=2&t=30\n"), 5000));
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}

		[Fact]
		public void TheEditorsOverlaySavesOnceAfterReopeningAndStoredChoicesPastTheirListsShowTheFirstOnes()
		{
			string key;
			try
			{
				// The bulk screen was built several times: one tap on the editor's overlay still saves and closes once.
				var phone = SubscribedWithAnApprovedPost(out key);
				phone.Do("back", "wait 1", "tap edit_open_button", "wait 1");
				var log = new System.IO.StringWriter();
				Host.LogOutput = System.IO.TextWriter.Synchronized(log);
				try { phone.Do("tap tagCloudEditOverlay", "wait 1"); }
				finally { Host.LogOutput = System.Console.Error; }
				Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "overlay click"));

				// A campaign and a schedule deleted on another device leave stored indexes past the lists.
				using (var web = new HttpClient())
					web.PostAsync("https://www.media-host.example/cgi-bin/bulk_submit_dogfood.cgi", new FormUrlEncodedContent(new Dictionary<string, string> {
						{ "id", key }, { "save_fields", "{\"feeds\":\"News\",\"projects\":\"\",\"project_start_dates\":\"\",\"campaigns\":\"Awareness|Retention\",\"schedules\":\"Mornings|Evenings\",\"schedule_entries\":\"8|18\",\"default_feed\":0,\"default_project\":-1,\"default_campaign\":2,\"default_schedule\":2,\"default_service\":10}" } })).Result.EnsureSuccessStatusCode();
				phone.Do("tap bulk_open_button", "wait 1", "tap tagCloudEditSubmitButton", "wait 1");
				string form = phone.Screen();
				Assert.Contains("#submitCampaignSelected \"Awareness\"", form);
				Assert.Contains("#submitScheduleSelected \"Mornings\"", form);
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}

		/// <summary>Saves the account's submission fields on the server the way the form does, naming a service.</summary>
		static void SaveService(string key, int service)
		{
			using (var web = new HttpClient())
				web.PostAsync("https://www.media-host.example/cgi-bin/bulk_submit_dogfood.cgi", new FormUrlEncodedContent(new Dictionary<string, string> {
					{ "id", key }, { "save_fields", "{\"feeds\":\"\",\"projects\":\"\",\"project_start_dates\":\"\",\"campaigns\":\"\",\"schedules\":\"\",\"schedule_entries\":\"\",\"default_feed\":-1,\"default_project\":-1,\"default_campaign\":-1,\"default_schedule\":-1,\"default_service\":" + service + "}" } })).Result.EnsureSuccessStatusCode();
		}

		[Fact]
		public void TheFormFollowsTheSavedServiceSpredfastAuthorizesThenShowsItsAccountsAndWordPressItsSections()
		{
			string key;
			try
			{
				var phone = SubscribedWithAnApprovedPost(out key);
				SaveService(key, 11);
				string authorize = "https://www.caldenor.example/spredfastapp.php?regKey=" + key;
				Assert.Contains("OPEN " + authorize, phone.Do("tap tagCloudEditSubmitButton", "wait 1"));

				// Back from the browser, the key is fetched and the company's accounts are listed.
				Assert.Contains("PAGE Spredfast connected", phone.Do("browse " + authorize, "tap tagCloudEditSubmitButton", "wait 1"));
				string form = phone.Screen();
				Assert.Contains("#autopilot_spredfast_profile_text \"@democo\"", form);
				Assert.Contains("#submitRightCenterSelect", form);
				Assert.DoesNotContain("#submitWordpressForm", form);

				SaveService(key, 15);
				phone.Do("tap tagCloudEditSubmitButton", "wait 1");
				form = phone.Screen();
				Assert.Contains("#submitWordpressForm", form);
				Assert.DoesNotContain("#submitRightCenterSelect", form);
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}
		}
	}
}
