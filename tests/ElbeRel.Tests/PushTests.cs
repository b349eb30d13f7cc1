/*
 * Checks push handling for an account already registered. The install referrer and the push key
 * must reach the server log, and a pushed notification must open the player on its search terms. A
 * later start must not register for push again, and the notification activity started without
 * extras must still reach the player.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Xunit;

namespace ElbeRel.Tests
{
	public class PushTests
	{
		/// <summary>
		/// Reads one string from the app's prefs, empty when unset.
		/// </summary>
		static string Pref(string name)
		{
			return Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString(name, "");
		}

		[Fact]
		public void PushKeyIsSentOnceAndANotificationOpensThePlayerOnItsTermsAndTheReferrerReachesTheServer()
		{
			string key;
			string data = StartTests.RegisteredData(out key);
			StartTests.AddTopic(key);
			var phone = new Phone(data);
			string referrer = "utm_source=push-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// A random tag in the referrer ties the server log line to this run.
			phone.Do("broadcast com.android.vending.INSTALL_REFERRER referrer=" + referrer);
			phone.WaitFor("SCREEN PlayerActivity");
			Assert.Contains("REFERRER " + referrer + " for handset " + Pref("HandsetUUID"), Phone.ServerLog);
			Assert.Contains("GCM install=1 " + Pref("GcmKey"), Phone.ServerLog);

			phone.Do("push search_terms=whales notification_title=\"Pushed whales\" notification_message=\"New whale videos\"");
			// Waits up to 5 s for a notification line to be printed.
			Host.RunUntil(() => phone.Printed.Contains("NOTIFY"), 5000);
			Assert.Contains("Pushed whales: New whale videos", phone.Printed);
			phone.Do("tap Pushed whales");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");

			// The next start does not register for push again.
			var log = new StringWriter();
			// The app's log is captured only for the restart and is put back on standard error
			// even if the restart throws.
			Host.LogOutput = TextWriter.Synchronized(log);
			try { new Phone(data).WaitFor("SCREEN PlayerActivity"); }
			finally { Host.LogOutput = Console.Error; }
			Assert.DoesNotContain("GCM Registered", log.ToString());
		}

		[Fact]
		public void TheNotificationHandlerStartedWithoutExtrasOpensThePlayer()
		{
			string key;
			string data = StartTests.RegisteredData(out key);
			StartTests.AddTopic(key);
			var phone = new Phone(data);
			phone.WaitFor("SCREEN PlayerActivity");
			phone.Do("start NotificationHandlerActivity");
			phone.WaitFor("SCREEN PlayerActivity");
			Assert.DoesNotContain("FATAL EXCEPTION", phone.Printed);
		}
	}
}
