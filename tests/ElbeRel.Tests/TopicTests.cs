using System;
using Android.App;
using Android.Content;
using Xamarin.InAppBilling;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>A registered account of its own, and its first topic made in the wizard.</summary>
	static class TopicAccount
	{
		/// <summary>Signs up and verifies through the app's registration helper; returns the restarted app.</summary>
		public static Phone New()
		{
			var first = new Phone();
			first.WaitFor("SCREEN RegistrationActivity");
			string email = "topics-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@j3.example";
			var helper = new TelritroRegistrationKeyHelper();
			Assert.True(helper.RegisterNew(email, "secret99", "", "CA", 0));
			Assert.True(helper.ValidateRegistration(helper.RegKey, Phone.Mailed(email, "code is")));
			Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).Edit()
				.PutString("RegistrationKey", helper.RegKey).PutString("RegistrationState", "Registered").Commit();
			return new Phone(first.Data);
		}

		/// <summary>On the wizard's topic form: picks WHALES, types the other keywords, creates the topic.</summary>
		public static void CreateInWizard(Phone phone, string title, params string[] keywords)
		{
			phone.WaitFor("#registrationPage5");
			phone.Do("tap registrationPage5", "tap topicRecommendButton", "tap WHALES", "tap topicsKeywordBackButton");
			foreach (string k in keywords)
				phone.Do("type topicKeywordEntry " + k, "tap topicKeywordEntryButton");
			phone.Do("type topicTitleEntry " + title, "select topicScheduleHour 10", "tap topicCreateButton");
		}

		public static bool Subscribed()
		{
			return Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetBoolean("isAccountSubscribed", false);
		}
	}

	public class TopicTests
	{
		[Fact]
		public void WizardTopicIsStoredThenListedSearchedAndEditedInThePlayerButANewOneNeedsTheOffer()
		{
			var phone = TopicAccount.New();
			// Registration takes exactly 3 keywords.
			TopicAccount.CreateInWizard(phone, "Whale watch", "ocean");
			Assert.Contains("Select at least 3 keyword combinations", phone.Screen());
			// A picked suggestion that the server sends URL-encoded is listed once, ticked; a second tap unpicks it.
			string picked = phone.Do("tap topicRecommendButton", "tap NORTHERN LIGHTS", "screen");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(picked, "#topicListItemTitle \"NORTHERN LIGHTS\""));
			Assert.Matches("#topicListItemTitle \"NORTHERN LIGHTS\"\\s+TextView #topicListPlusMinus \"×\"", picked);
			phone.Do("tap NORTHERN LIGHTS", "tap topicsKeywordBackButton");
			phone.Do("type topicKeywordEntry humpback", "tap topicKeywordEntryButton", "tap topicCreateButton");
			phone.WaitFor("#registrationPage7");

			phone = new Phone(phone.Data);
			phone.WaitFor("SCREEN PlayerActivity");
			Assert.Contains("\"WHALE WATCH\"", phone.Do("tap tagCloudAlertsButton", "screen"));
			// Not subscribed: ADD TOPICS opens the offer, not the editor.
			string offer = phone.Do("tap ADD TOPICS", "screen");
			Assert.Contains("#billingPage1", offer);
			Assert.DoesNotContain("#topicEntryInner", offer);

			string editor = phone.Do("tap NO THANKS", "tap tagCloudTagAlert", "screen");
			Assert.Contains("EditText #topicTitleEntry \"Whale watch\"", editor);
			Assert.Contains("\"HUMPBACK\"", editor);
			// The only topic cannot be deleted.
			Assert.DoesNotContain("#topicConfirmDeleteButton", phone.Do("tap topicDeleteButton", "screen"));
			// The topic's e-mail switch is turned over and saved with it.
			string email = System.Text.RegularExpressions.Regex.Match(editor, "#topicEmailButtonImage image=(\\w+)").Groups[1].Value;
			Assert.NotEqual("", email);
			phone.Do("type topicTitleEntry Sea and sky", "tap topicEmailButton", "tap topicSaveButton");

			phone = new Phone(phone.Data);
			phone.WaitFor("SCREEN PlayerActivity");
			phone.Do("tap tagCloudAlertsButton", "tap SEA AND SKY");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			string reopened = phone.Do("tap tagCloudAlertsButton", "tap tagCloudTagAlert", "screen");
			Assert.Contains("#topicEmailButtonImage image=", reopened);
			Assert.DoesNotContain("#topicEmailButtonImage image=" + email, reopened);
		}
	}

	public class SubscriptionTests
	{
		[Fact]
		public void ServerOfferBuyEndsCancelledAndAGivenPurchaseIsRecordedAndLetsTopicsBeAddedAndDeleted()
		{
			var phone = TopicAccount.New();
			TopicAccount.CreateInWizard(phone, "Whales", "ocean", "humpback");
			phone.WaitFor("#registrationPage7");
			// The wizard's closing page offers the trial; NO THANKS closes it, a cancelled buy stays on page 7 and buys nothing.
			Assert.Contains("\"GO PRO\"", phone.Do("tap TRY PRO", "screen"));
			Assert.DoesNotContain("#billingPage1", phone.Do("tap NO THANKS", "screen"));
			Assert.Contains("#billingPage1", phone.Do("tap TRY PRO", "screen"));
			Assert.Contains("#registrationPage7", phone.Do("tap billing_page_top_button", "wait 1", "screen"));
			phone = new Phone(phone.Data);
			phone.WaitFor("SCREEN PlayerActivity");

			Assert.Contains("\"GO PRO\"", phone.Do("tap tagCloudAlertsButton", "tap ADD TOPICS", "screen"));
			Assert.DoesNotContain("#billingPage1", phone.Do("tap NO THANKS", "screen"));
			// The offer opens again; buying goes to the store, which answers cancelled: the offer closes, nothing is bought.
			Assert.Contains("#billingPage1", phone.Do("tap ADD TOPICS", "screen"));
			string bought = phone.Do("tap billing_page_top_button", "wait 1", "screen");
			Assert.DoesNotContain("#billingPage1", bought);
			Assert.False(TopicAccount.Subscribed());

			string order = "GPA." + Guid.NewGuid().ToString("N");
			try
			{
				InAppBillingHandler.GivePurchaseForTest(new Purchase { OrderId = order, PurchaseToken = "token", ProductId = "caldenor_pro_monthly" });
				Host.RunUntilIdle();
				Assert.True(TopicAccount.Subscribed());
				Assert.Contains("ORDER " + order + " for " + Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("RegistrationKey", ""), Phone.ServerLog);
			}
			finally
			{
				InAppBillingHandler.ClearPurchasesForTest();
			}

			// Subscribed: ADD TOPICS opens the editor; with two topics one can be deleted.
			phone.Do("tap tagCloudAlertsButton", "tap ADD TOPICS", "type topicTitleEntry Night sky", "type topicKeywordEntry aurora", "tap topicKeywordEntryButton", "tap topicSaveButton");
			Assert.Contains("\"NIGHT SKY\"", phone.Screen());
			string left = phone.Do("tap tagCloudTagAlert", "tap topicDeleteButton", "tap topicConfirmDeleteButton", "screen");
			Assert.DoesNotContain("#tagCloudTagText \"WHALES\"", left);
			Assert.Contains("\"NIGHT SKY\"", left);

			phone = new Phone(phone.Data);
			phone.WaitFor("SCREEN PlayerActivity");
			left = phone.Do("tap tagCloudAlertsButton", "screen");
			Assert.DoesNotContain("#tagCloudTagText \"WHALES\"", left);
			Assert.Contains("\"NIGHT SKY\"", left);
		}
	}
}
