/*
 * Drives the signed-in player through the Phone harness. Most scenarios sign up a fresh account,
 * search, and then check the screen dump, the device output and the server log. App reads the
 * application object's members by reflection, so a test can compare its search id, media list or
 * strategies across a restart on the same data folder. The waits in the command lists are sized to
 * the player's own delays.
 */
using System;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>Search and play, the carousel, QA lists, ads and script updates, driven in the player.</summary>
	public class PlayerTests
	{
		/// <summary>A member of the app object (CaldeNorApp is internal).</summary>
		static object App(string name)
		{
			// Instance members of any visibility, since the application's type is internal and its
			// members may be private.
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			Type t = Host.Application.GetType();
			// A property is tried first and a field of that name only when no property exists; if
			// neither exists, the null field lookup throws.
			return t.GetProperty(name, all)?.GetValue(Host.Application) ?? t.GetField(name, all).GetValue(Host.Application);
		}

		/// <summary>Signs up a new account through the wizard and its mailed code, which opens the player.</summary>
		static Phone Player()
		{
			// Twelve hex digits of a new Guid give each call an address the server has not seen.
			string email = "play-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@mail.example";
			var phone = RegistrationTests.AccountPage(email, "secret1");
			RegistrationTests.SignUp(phone);
			// The code is taken from the server log's mail to this address, as the word after
			// "code is".
			phone.Do("type VerificationCode " + Phone.Mailed(email, "code is"), "tap BtnVerificationCode");
			phone.WaitFor("SCREEN PlayerActivity");
			return phone;
		}

		static string Search(Phone phone, string terms)
		{
			// Fills the search box, taps search and confirms in the popup, returning all three
			// commands' output.
			return phone.Do("type tagCloudSearchBox " + terms, "tap tagCloudSearchButton", "tap search_popup_button");
		}

		[Fact]
		public void ATypedSearchPlaysTheFirstItemAndTheEndingReportSwapsInThePreloadedNextAcrossARestart()
		{
			var phone = Player();
			Search(phone, "whales");
			// Blocks until the first result's page is loaded, up to the default 30 s.
			string screen = phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			Assert.Contains("#UiSate2LblDomainName \"clipvault.example\"", screen);
			Assert.Contains("Humpback whales breaching at dawn\"", screen);
			Assert.Contains("#UiSate2LblMediaUpdated \"", screen);
			// Once playback starts, the search screen must be gone.
			Assert.DoesNotContain("#tagCloudLayout", screen);

			// The preloader fills 5 s later; the page's reports then play the item to its end, 4 s after which the swap shows it.
			phone.Do("wait 6", "page caldenor-player://found", "page caldenor-player://aligned", "page caldenor-player://started",
				"page caldenor-player://ending");
			// The 8 s limit leaves room beyond the swap's delay after the ending report.
			Assert.Contains("Whale song recorded off Newfoundland\"", phone.WaitFor("url=https://www.streamlane.example/play/1006", 8));

			// A restart within 3 hours has the saved list and search id back.
			string searchId = (string)App("SearchID");
			// A second Phone on the same data folder restarts the app; the wait lets it restore
			// what it saved.
			new Phone(phone.Data).Do("wait 5");
			Assert.Equal(searchId, App("SearchID"));
			// The restored list holds exactly the played item and the preloaded one, in that
			// order.
			Assert.Equal(new[] { "1001", "1006" }, ((MondoMediaList)App("mMediaList")).MediaItems.ConvertAll(m => m.ID));
		}

		[Fact]
		public void NoResultKeepsTheSearchScreenAnEmptyBoxSendsNothingAndPastTheOnlyItemNothingIsLeft()
		{
			var phone = Player();
			Search(phone, "zzqx");
			// A search with no results shows a toast naming the terms and leaves the tag cloud up.
			Assert.Contains("TOAST zzqx Not Found", phone.Do("wait 3"));
			Assert.Contains("#tagCloudLayout", phone.Screen());
			Search(phone, " ");
			// A blank search must produce no toast at all.
			Assert.DoesNotContain("TOAST", phone.Do("wait 3"));

			Search(phone, "sourdough");
			phone.WaitFor("url=https://www.streamlane.example/play/3001");
			phone.Do("tap btn_goto_next_video");
			// Next past a one-item list shows the no-more-to-play message, looked up by resource
			// id so it matches the app's strings.
			phone.WaitFor(Host.Application.GetString(Resource.String.prompt_No_more_to_play_message), 5);
		}

		[Fact]
		public void TheCarouselPlaysATappedTileSkipsAnUntickedOneSharesAndMutesAndTheServerHearsOfIt()
		{
			var phone = Player();
			Search(phone, "ocean");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			string screen = phone.Do("tap hamburger_open_button", "screen");
			// Carriage returns are stripped so the two-line match holds whatever line ending the
			// screen dump uses.
			Assert.Contains("#carousel_title \"Coral reef time-lapse\"\n              TextView #carousel_details \"reelhouse.example\"", screen.Replace("\r", ""));

			// The first tile's box unticks the playing item; the tap on another tile plays it and reports nothing.
			phone.Do("tap carousel_image_deselect", "tap Coral reef time-lapse");
			phone.WaitFor("url=https://www.reelhouse.example/v/reef-timelapse");
			phone.Do("wait 6");
			// Six seconds give any report time to reach the server log before it is checked.
			Assert.DoesNotContain("\"click\"", Phone.ServerLog);

			// Back onto the unticked item skips it, on to the one preloaded 5 s after the tap.
			phone.Do("tap btn_goto_prev_video");
			Assert.DoesNotContain("url=https://www.clipvault.example/watch/1001", phone.WaitFor("url=https://www.streamlane.example/play/1003", 5));

			phone.Do("tap hamburger_open_button");
			// The mute tap must leave the sound-on image showing on the carousel's sound button.
			Assert.Contains("image=btnBottomSoundOnScan", phone.Do("tap carousel_mute_button", "wait 1", "screen"));
			// A share reports itself with the boxes unticked since the carousel opened.
			Assert.Matches("OPEN http://caldenor.example/_s\\w+", phone.Do("tap carousel_image_deselect", "tap carousel_share_button", "wait 2"));
			// One interaction report carries both the share and the deselected item 1001.
			Assert.Matches("INTERACTION .*\"share\":\"\\d+\",\"deselect\":\"1001\"", Phone.ServerLog);
			// The DOM button opens a web view with a close button, and tapping that button removes
			// it again.
			Assert.Contains("#imgBntCloseWebView", phone.Do("tap carousel_dom_button", "wait 1", "screen"));
			Assert.DoesNotContain("#imgBntCloseWebView", phone.Do("tap imgBntCloseWebView", "wait 1", "screen"));
		}

		[Fact]
		public void TheCarouselShowsPageDotsAndADragPastItsEndFetchesTheNextPage()
		{
			var phone = Player();
			// The OR query yields a list long enough to span more than one carousel page.
			Search(phone, "ocean OR space");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			// Held sideways the tiles have the widths the carousel gives them, so the strip can be dragged past its end.
			string screen = phone.Do("rotate", "tap hamburger_open_button", "wait 2", "screen");
			Assert.Contains("ImageView image=circle_dot_on", screen);
			Assert.Contains("ImageView image=circle_dot_off", screen);
			// The desert item is not on the first page; it appears only after the drag fetches the
			// next page.
			Assert.DoesNotContain("Milky Way time-lapse in the desert", screen);
			// A scroll of 5000 along x drags the strip past its end.
			Assert.Contains("#carousel_title \"Milky Way time-lapse in the desert\"", phone.Do("scroll carousel_title 5000 0", "wait 1", "screen"));
			// Left alone, the carousel closes on its UI timeout.
			Assert.DoesNotContain("#carousel_title", phone.Do("wait 12", "screen"));
		}

		[Fact]
		public void AfterTwoQuickNextTapsNoBusyTimerLivesOnToHideTheAdsOverlay()
		{
			var phone = Player();
			Search(phone, "ocean");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			// Two next taps in a row start two busy timers; three seconds later the ad is opened
			// from the carousel.
			phone.Do("tap btn_goto_next_video", "tap btn_goto_next_video", "wait 3", "tap hamburger_open_button", "tap Northwind Kayak Tours");
			phone.WaitFor("#ad_countdown_label");
			// Each next tap's busy timer stops itself once the page loads, so the ad's overlay stays until its video starts.
			Assert.Contains("#busy_layout", phone.Do("wait 5", "screen"));
		}

		[Fact]
		public void ACarouselTurnedUprightBeforeTheNextPageArrivesIsOneUprightStripOfEveryItem()
		{
			var phone = Player();
			Search(phone, "ocean OR space");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			// The carousel is opened sideways and turned upright again before its next page has
			// arrived.
			phone.Do("rotate", "tap hamburger_open_button", "wait 2", "rotate");
			string screen = phone.Do("scroll carousel_title 5000 0", "wait 2", "screen");
			// Upright, only a vertical strip must exist, and it must hold items from both pages.
			Assert.Contains("ObservableVerticalScrollView", screen);
			Assert.DoesNotContain("ObservableHorizontalScrollView", screen);
			Assert.Contains("#carousel_title \"Humpback whales breaching at dawn\"", screen);
			Assert.Contains("#carousel_title \"Milky Way time-lapse in the desert\"", screen);
		}

		[Fact]
		public void AnActionRowReusedForALaterRowLosesTheFirstRowsAddLabel()
		{
			new Phone().WaitFor("#registrationPage1");
			// The wizard's activity supplies the context for an adapter built directly, outside
			// any screen.
			var adapter = new CustomClickableAdapter(Host.CurrentActivity, Resource.Layout.layout_compose_attachments, new[] { "first", "second" });
			Android.Views.View row = adapter.GetView(0, null, null);
			Assert.Equal("ADD", row.FindViewById<Android.Widget.Button>(Resource.Id.action_button).Text);
			// Row 1 is bound into row 0's view as the reused view, so any label left over from row
			// 0 would still show.
			adapter.GetView(1, row, null);
			Assert.Equal("second", row.FindViewById<Android.Widget.TextView>(Resource.Id.main_title).Text);
			Assert.NotEqual("ADD", row.FindViewById<Android.Widget.Button>(Resource.Id.action_button).Text);
		}

		[Fact]
		public void NewerScriptsAreStoredAndUsedOlderOrEqualOnesAreLeftAlone()
		{
			string data = Path.Combine(Path.GetTempPath(), "caldenor-test-" + Guid.NewGuid().ToString("N"));
			// A hand-made data folder whose prefs hold one older script, one newer script and an
			// older strategy XML, all met on the first start.
			Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
			File.WriteAllText(Path.Combine(data, "shared_prefs", "CaldeNor.Prefs.xml"), "<map>" +
				"<string name=\"FindMediaJS\">old // _VER_0.9.0_ END OF SCRIPT</string><string name=\"FindMediaJSVer\">0.9.0</string>" +
				"<string name=\"AlignMediaJS\">mine // _VER_9.0.0_ END OF SCRIPT</string><string name=\"AlignMediaJSVer\">9.0.0</string>" +
				"<string name=\"StrategyXml\">&lt;strategy&gt;&lt;userAgentString value=\"Old\"/&gt;&lt;/strategy&gt;&lt;!-- _VER_0.9.0_ --&gt;</string>" +
				"<string name=\"StrategyXmlVer\">0.9.0</string></map>");
			new Phone(data).Do("wait 5");

			var prefs = Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
			// The find script at 0.9.0 is replaced by version 1.0.0, whose text carries the found
			// report URL.
			Assert.Equal("1.0.0", prefs.GetString("FindMediaJSVer", ""));
			Assert.Contains("caldenor-player://found", prefs.GetString("FindMediaJS", ""));
			// The align script at 9.0.0 is newer than the app's, so its text and version stay as
			// stored.
			Assert.Equal("9.0.0", prefs.GetString("AlignMediaJSVer", ""));
			Assert.StartsWith("mine", prefs.GetString("AlignMediaJS", ""));
			// The strategy XML was replaced too, so user agent 1 is no longer the stored "Old"
			// one.
			Assert.Contains("Nexus 7", ((MondoStrategies)App("Strategies")).GetUserAgentString(1));
		}

		[Fact]
		public void QaListsReportEachJobAndAnAdOpensItsLinkAndIsSkippedOnlyAfterItsCountdown()
		{
			var phone = Player();
			// The one-job QA list plays one item, and its started report ends the list and sends
			// job J3's result.
			Search(phone, "_qaone");
			phone.WaitFor("url=https://www.reelhouse.example/v/glacier-calving");
			phone.Do("page caldenor-player://started");
			phone.WaitFor("No More QA Video.");
			Assert.Contains("QA job J3: result 1", Phone.ServerLog);

			// In the two-job list, each started report sends that job's result and moves on to the
			// next item.
			Search(phone, "_qa");
			phone.WaitFor("url=https://www.clipvault.example/watch/9101");
			phone.Do("page caldenor-player://started");
			phone.WaitFor("url=https://www.streamlane.example/play/9103");
			Assert.Contains("QA job J1: result 1", Phone.ServerLog);
			phone.Do("page caldenor-player://started");
			phone.WaitFor("No More QA Video.");
			Assert.Contains("QA job J2: result 1", Phone.ServerLog);

			Search(phone, "ocean");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			phone.Do("tap hamburger_open_button", "tap Northwind Kayak Tours");
			// The ad's countdown starts at ten seconds.
			string screen = phone.WaitFor("#ad_countdown_label \"0:10\"");
			Assert.Contains("#ad_domain_label \"media-ads.example\"", screen);
			Assert.Contains("#ad_title_label \"Northwind Kayak Tours\"", screen);
			// Tapping the ad's image opens its link.
			Assert.Contains("OPEN http://www.media-ads.example/ad?id=AD100", phone.Do("page caldenor-player://started", "tap ad_target_image"));
			// Next, tapped three seconds in and still inside the countdown, leaves the ad playing.
			phone.Do("wait 3", "tap btn_goto_next_video", "wait 1");
			Assert.Contains("url=http://www.media-ads.example/ad?id=AD100", phone.Screen());
			// After eight more seconds the countdown has run out, so next moves on to the
			// following item.
			phone.Do("wait 8", "tap btn_goto_next_video");
			phone.WaitFor("url=https://www.reelhouse.example/v/kelp-forest");
		}
	}
}
