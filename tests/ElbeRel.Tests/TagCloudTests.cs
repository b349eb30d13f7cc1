using System;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Android.App;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>The player's tag cloud (tabs, favourites) and its options (excluded domains, history, e-mail, Wi-Fi rule).</summary>
	public class TagCloudTests
	{
		/// <summary>Posts a form to the servers' stand-in, as another device of the same account would.</summary>
		static string Post(string url, string form)
		{
			using (var client = new HttpClient())
				return client.PostAsync(url, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		}

		/// <summary>A verified account with one topic on the server; returns its key.</summary>
		static string NewAccount(string email)
		{
			string key = StartTests.NewAccount(email, "secret123");
			Post("https://www.videotopics.example/cgi-bin/search_notification.cgi", "id=" + key + "&alert="
				+ HttpUtility.UrlEncode("{\"alert_id\":\"0\",\"alert_title\":\"Night sky\",\"search_terms\":[\"#space\"]}"));
			return key;
		}

		/// <summary>Logs the account in through the registration wizard and waits for the player.</summary>
		static Phone LogIn(string email, bool wifiOnly = false)
		{
			var phone = new Phone();
			phone.WaitFor("#registrationPage1");
			phone.Do("tap registrationPage1", "type emailEditText " + email, "type passwordEditText secret123", "select countrySpinner 2", "tap freeAccountButton");
			phone.WaitFor("#opt_accept_checkbox");
			phone.Do("tap opt_accept_checkbox");
			if (wifiOnly) phone.Do("tap opt_nopurchase_checkbox");
			phone.Do("tap opt_continue_button");
			phone.WaitFor("SCREEN PlayerActivity");
			return phone;
		}

		static string Chips(string screen)
		{
			var s = new StringBuilder();
			foreach (Match m in Regex.Matches(screen, "#tagCloudTagText \"(.*)\"\\n( *ImageButton #tagCloudTagAlert( image=(\\w+))?)?"))
				s.Append(m.Groups[1].Value).Append(m.Groups[4].Value == "" ? "" : "*").Append('|');
			return s.ToString();
		}

		[Fact]
		public void TabsDrawTheirChipsAndStarredTermsAreKeptOnTheServer()
		{
			string email = "tabs-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@caldenor.example";
			string key = NewAccount(email);
			var phone = LogIn(email);

			// A search before any tab is drawn still leaves the server's terms in TRENDING, by score.
			phone.Do("type tagCloudSearchBox kelp", "tap tagCloudSearchButton", "tap search_popup_button");
			phone.WaitFor("kelp-forest");
			Assert.StartsWith("WHALES|#SPACE|NORTHERN LIGHTS|SOURDOUGH|\"CORAL REEF\"|", Chips(phone.Do("tap tagCloudTrending", "screen")));
			Assert.Equal("KELP|", Chips(phone.Do("tap tagCloudHomeHistory", "screen")));
			Assert.Equal("ADD TOPICS|NIGHT SKY*|", Chips(phone.Do("tap tagCloudAlertsButton", "screen")));
			Assert.Equal("ADD AUTOPILOT|", Chips(phone.Do("tap tagCloudAutopilots", "screen")));

			// A plain search after a saved search goes into HISTORY, newest first.
			phone.Do("tap tagCloudAlertsButton", "tap NIGHT SKY", "tap tagCloudTrending", "tap #SPACE");
			Assert.Equal("#SPACE|KELP|", Chips(phone.Do("tap tagCloudHomeHistory", "screen")));

			// Stars: the first chip of each tab is starred; FAVORITES then holds both and PLAY ALL.
			phone.Do("tap tagCloudTagAlert", "tap tagCloudTrending");
			Assert.StartsWith("WHALES*|#SPACE*|NORTHERN LIGHTS|", Chips(phone.Do("tap tagCloudTagAlert", "screen")));
			Assert.Contains("image=star16\n", phone.Screen());
			Assert.Equal("PLAY ALL*|#SPACE*|WHALES*|", Chips(phone.Do("tap tagCloudFavorites", "screen")));
			Host.RunUntil(() => Post("https://www.player-service.example/cgi-bin/search.cgi", "get_favourites=1&id=" + key) == "%23space%0awhales%0a", 5000);
			Assert.Equal("%23space%0awhales%0a", Post("https://www.player-service.example/cgi-bin/search.cgi", "get_favourites=1&id=" + key));
			phone.Do("tap PLAY ALL");
			Assert.True(Host.RunUntil(() => Regex.IsMatch(phone.Screen(), "WebView url=https"), 10000));

			// Unstarring removes the term; a restart shows the server's list.
			phone.Do("tap tagCloudTrending", "tap tagCloudTagAlert");
			phone = new Phone(phone.Data);
			phone.WaitFor("SCREEN PlayerActivity");
			Assert.Equal("#SPACE*|", Chips(phone.Do("tap tagCloudFavorites", "screen")));

			// A search seconds later goes first in HISTORY, in this run and after a restart (where searches made
			// within the same second may come in either order).
			phone.Do("wait 2", "type tagCloudSearchBox dolphins", "tap tagCloudSearchButton", "tap search_popup_button");
			phone.WaitFor("watch/1004");
			Assert.Equal("DOLPHINS|KELP|", Chips(phone.Do("tap tagCloudHomeHistory", "screen")));
			phone = new Phone(phone.Data);
			phone.WaitFor("SCREEN PlayerActivity");
			Assert.Matches("^DOLPHINS\\|(.*\\|)?KELP\\|", Chips(phone.Do("tap tagCloudHomeHistory", "screen")));
		}

		[Fact]
		public void OptionsExcludeDomainsClearHistoryChangeTheEmailAndKeepTheWifiRule()
		{
			string email = "opts-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@caldenor.example";
			string key = NewAccount(email);
			var phone = LogIn(email, wifiOnly: true);

			// An excluded domain is shown, saved on the server and left out of the next search.
			phone.Do("type options_excluded_domain_entry ClipVault.example", "tap tagCloudExcludeDomainButton", "tap tagCloudTrending", "tap WHALES");
			Assert.Contains("#search_terms_textview \"clipvault.example\"", phone.WaitFor("WebView url=https://www.streamlane.example/play/1006"));
			phone.Do("tap clipvault.example", "wait 1");
			Assert.DoesNotContain("\"clipvault.example\"", phone.Screen());
			Assert.Contains("\"excluded_domains\":null", Post("https://www.media-service.example/cgi-bin/account.cgi", "get_options=1&id=" + key));

			// Play only on Wi-Fi (ticked at log-in): mobile data shows the reason, Wi-Fi takes it away.
			Assert.Contains("Videos play only over Wi-Fi.", phone.Do("net mobile", "screen"));
			Assert.DoesNotContain("Videos play only over Wi-Fi.", phone.Do("net wifi", "screen"));

			// Options changed on another device are read when the options screen opens.
			Post("https://www.videoservice.example/cgi-bin/account.cgi", "id=" + key
				+ "&playOnlyDuringWifi=0&playDuringRoaming=0&emailFlag=1&notification=1&onlyPostVideosWithThumbnails=0&autoplay=1&excluded_domains=reelhouse.example");
			Assert.Contains("#search_terms_textview \"reelhouse.example\"", phone.Do("tap hamburger_open_button", "tap carousel_options_button", "screen"));
			Assert.DoesNotContain("Videos play only over Wi-Fi.", phone.Do("net mobile", "screen"));
			Assert.Contains("Videos do not play while roaming.", phone.Do("net roaming", "screen"));
			Assert.Contains("No internet connection. Videos cannot play.", phone.Do("net off", "screen"));
			phone.Do("net wifi", "tap tagCloudTrending", "tap WHALES");
			Assert.DoesNotContain("Videos cannot play.", phone.WaitFor("WebView url=https://www.clipvault.example/watch/1001"));

			// Clear history empties HISTORY; changing the e-mail mails the new address, a taken one is refused.
			Assert.Equal("WHALES|", Chips(phone.Do("tap tagCloudHomeHistory", "screen")));
			phone.Do("tap tagCloudOptionClearHistoryButton");
			Host.RunUntil(() => phone.Printed.Contains("TOAST History Cleared"), 5000);
			Assert.Equal("", Chips(phone.Do("tap tagCloudHomeHistory", "screen")));
			string next = "new-" + email;
			phone.Do("tap tagCloudOptionChangeEmailButton", "type tagCloudOptionChangeEmailText " + next, "tap tagCloudOptionChangeEmailSubmitButton");
			Assert.Contains("TOAST An email has been sent to " + next, phone.Printed);
			Assert.Contains("MAIL to " + next, Phone.ServerLog);
			phone.Do("tap tagCloudOptionChangeEmailButton", "type tagCloudOptionChangeEmailText demo@caldenor.example", "tap tagCloudOptionChangeEmailSubmitButton");
			Assert.Contains("TOAST There was a problem changing your email.", phone.Printed);
			// An address with a plus reaches the server as typed.
			phone.Do("tap tagCloudOptionChangeEmailButton", "type tagCloudOptionChangeEmailText new+" + email, "tap tagCloudOptionChangeEmailSubmitButton");
			Assert.Contains("MAIL to new+" + email, Phone.ServerLog);
		}
	}
}
