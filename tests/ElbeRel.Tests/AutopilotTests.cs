using System;
using System.IO;
using System.Net.Http;
using Xamarin.InAppBilling;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>The AUTOPILOTS tab of the tag cloud on the seeded demo account.</summary>
	public class AutopilotTests
	{
		/// <summary>Starts the app on the demo account (its topic step first, when the server has none yet) and waits for the player.</summary>
		internal static Phone DemoPlayer(string data = null)
		{
			if (data == null)
			{
				data = Path.Combine(Path.GetTempPath(), "caldenor-test-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
				File.WriteAllText(Path.Combine(data, "shared_prefs", "CaldeNor.Prefs.xml"),
					"<map><string name=\"RegistrationKey\">DEMOKEY0000000000000000000000001</string>" +
					"<string name=\"RegistrationState\">Registered</string><boolean name=\"LicenseAccepted\" value=\"true\" /></map>");
			}
			var phone = new Phone(data);
			string s = null;
			Android.App.Host.RunUntil(() => (s = phone.Screen()).Contains("SCREEN PlayerActivity") || s.Contains("registrationPage5"), 20000);
			if (s.Contains("registrationPage5"))
			{
				// The topic made, a restart goes straight to the player.
				phone.Do("tap registrationPage5", "wait 1", "tap WHALES", "tap DEEP SEA", "tap ROCKET LAUNCH", "tap topicCreateButton", "wait 2");
				phone = new Phone(data);
			}
			phone.WaitFor("SCREEN PlayerActivity", 20);
			phone.Do("wait 2");
			Assert.Contains("SCREEN PlayerActivity", phone.Screen());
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
			var phone = DemoPlayer();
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
				phone.Do("type autopilotDomainEntry https://www.spam.example/x", "tap autopilotDomainEntryButton", "type autopilotFeedText Ocean feed", "tap textviewAutopilotTextPostFeedTextAdd", "tap autopilotSave", "wait 1");
				Assert.Contains("#tagCloudTagText \"OCEAN PILOT\"", phone.Screen());

				// The free allowance holds one: the server's refusal page instead of the editor.
				phone.Do("tap ADD AUTOPILOT", "wait 1");
				Assert.Contains("#setTitle \"AUTOPILOT LIMIT\"", phone.Screen());

				// After a restart the chip opens the editor filled from the server's autopilot.
				phone = DemoPlayer(phone.Data);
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
			var phone = DemoPlayer();
			try
			{
				Subscribe(phone);
				string said = phone.Do("tap carousel_search_button", "wait 1", "tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1",
					"type autopilotTitle Buffer pilot", "select autopilotService 1", "wait 1");
				string authorize = "https://www.caldenor.example/bufferapp.php?regKey=DEMOKEY0000000000000000000000001";
				Assert.Contains("OPEN " + authorize, said);

				// The user authorizes in the browser, then comes back to the editor: the draft and the profiles.
				using (var browser = new HttpClient())
					browser.GetStringAsync(authorize).Wait();
				phone.Do("tap tagCloudAutopilots", "wait 1", "tap ADD AUTOPILOT", "wait 1");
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
