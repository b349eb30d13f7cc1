/*
 * Drives the app's first start and its start with a registered account. The helpers post forms to
 * the test servers to create and verify an account and add a topic. They also write the preference
 * XML a finished wizard leaves in a fresh data folder. A second Phone built on an earlier Phone's
 * data folder acts as a restart, so the tests can check what survives between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Xunit;

namespace ElbeRel.Tests
{
	public class StartTests
	{
		static string HandsetId()
		{
			return Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("HandsetUUID", "");
		}

		static string Post(string url, params string[] fields)
		{
			var form = new List<KeyValuePair<string, string>>();
			// Fields are read as name/value pairs; because the loop needs i + 1 < Length, an odd
			// trailing field is dropped, so ("a", "1", "b") sends only a=1.
			for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			// Blocks on .Result for both the post and the body read, so callers get the reply text
			// synchronously.
			using (var http = new HttpClient())
				return http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
		}

		/// <summary>A new account on the servers' stand-in, verified by the mailed code; returns its key.</summary>
		internal static string NewAccount(string email, string password)
		{
			string reply = Post("https://www.streamhub.example/cgi-bin/registration_android.cgi", "email", email, "password", password, "country", "US", "check", "0");
			// If the reply has no regkey, Groups[1].Value is an empty string, and that empty key
			// is still sent to validation and returned.
			string key = Regex.Match(reply, "\"regkey\":\"(\\w+)\"").Groups[1].Value;
			// Verification sends the code that Phone.Mailed returns for this address, so
			// registration must have triggered the mail first.
			Post("https://www.streamhub.example/cgi-bin/registrationvalidate_android.cgi", "regKey", key, "id", Phone.Mailed(email, "code is"));
			return key;
		}

		/// <summary>A new verified account, kept in a fresh data folder as the wizard leaves it.</summary>
		internal static string RegisteredData(out string key)
		{
			// A random ten-character suffix keeps every run's address distinct, so registrations
			// never collide.
			key = NewAccount("start-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@caldenor.example", "secret12");
			string data = Path.Combine(Path.GetTempPath(), "caldenor-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
			// The preference map holds only the key and the Registered state, so the handset id
			// and anything else start unset.
			new XElement("map",
				new XElement("string", new XAttribute("name", "RegistrationKey"), key),
				new XElement("string", new XAttribute("name", "RegistrationState"), "Registered"))
				.Save(Path.Combine(data, "shared_prefs", "CaldeNor.Prefs.xml"));
			return data;
		}

		internal static void AddTopic(string key)
		{
			Post("https://www.videotopics.example/cgi-bin/search_notification.cgi", "id", key, "alert", "{\"alert_title\":\"Whales\",\"search_terms\":[\"whales\"]}");
		}

		[Fact]
		public void FirstStartShowsTheVersionThenRegistersTheHandsetOnceAndOpensTheWizard()
		{
			var phone = new Phone();
			Assert.Contains("TextView #versionLabel \"Version 1.0\"", phone.Screen());
			phone.WaitFor("SCREEN RegistrationActivity");
			string handset = HandsetId();
			Assert.NotEqual("", handset);

			// The restart on the same data must keep the handset id from the first run rather than
			// register a new one.
			new Phone(phone.Data).WaitFor("SCREEN RegistrationActivity");
			Assert.Equal(handset, HandsetId());
		}

		[Fact]
		public void ARegisteredAccountWithoutATopicGetsTheTopicPageElseThePlayerWithTheOffer()
		{
			string key;
			string data = RegisteredData(out key);
			// A registered account with no topic stops at wizard page 5.
			new Phone(data).WaitFor("#registrationPage5");

			AddTopic(key);
			// Once the server has a topic, the same data folder opens the player instead.
			string screen = new Phone(data).WaitFor("SCREEN PlayerActivity");
			Assert.Contains("#billingPageTitle \"GO PRO\"", screen);
			Assert.NotEqual("", Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("TagCloudText", ""));
		}
	}
}
