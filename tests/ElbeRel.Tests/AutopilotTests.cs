using System;
using System.IO;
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
	}
}
