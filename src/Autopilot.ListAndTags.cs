/*
 * Fetches the account's autopilot list from the server, indexes it by autopilot_id, and draws an
 * "ADD AUTOPILOT" button plus one tag per entry in the tag cloud. Tapping a tag checks the
 * subscription, then either opens the editor for that entry or opens billing. AddAutopilot chooses
 * between the tag cloud, the intro slide and the editor for a new entry. ClearAutopilotSlide and
 * ShowSlide run the intro slide, and CheckAutopilot asks the server whether a new autopilot may be
 * created. autopilotList and autopilotIndex are shared state that must agree, because AddTag finds
 * each entry through the index that GetAutopilot builds.
 */
using System;
using System.Collections.Generic;


using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.InputMethodServices;

using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Webkit;
using Android.Views.InputMethods;
using Android.Hardware.Display;
using Android.Views.Animations;

using Org.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using AndroidFlowLayout;

namespace ElbeRel
{
	internal partial class Autopilot
	{
		/// <summary>
		/// Fetches only when the list is still null or force is set; the non-short-circuit |
		/// evaluates both operands, which is harmless for plain bools. autopilotIndex is rebuilt
		/// from whatever list results, except on the bad-response path.
		/// </summary>
		public void GetAutopilot(bool force)
		{
			if (autopilotList == null | force)
			{
				// The list is emptied before the request, so any failure leaves an empty array
				// rather than the previous entries.
				autopilotList = new Autopilot.AutopilotEntry[0];
				try
				{
					string post = "id=" + mContext.RegistrationKey + "&get_autopilot=1";

					MondoHTTPRequest http = new MondoHTTPRequest();

					String response = http.SendHTTPPost(autopilotListCGIUrl, post);
					MondoAndroidHelper.LogDebug("Post: get_autopilot=1");
					// A reply of "1" or "" counts as no data. The method then returns with the
					// list emptied and without rebuilding autopilotIndex. Exceptions, such as a
					// null response making Equals throw or JSON that does not fit
					// AutopilotEntry[], are logged and fall through to the rebuild with the empty
					// list.
					if (!response.Equals("1") && !response.Equals(""))
					{
						MondoAndroidHelper.LogDebug("Response:" + response);
						autopilotList = JsonConvert.DeserializeObject<Autopilot.AutopilotEntry[]>(response);
					}
					else
					{
						MondoAndroidHelper.LogDebug("Bad Response:" + response);
						return;
					}
				}
				catch (Exception ex) {
					MondoAndroidHelper.LogException("AlvoRoCloud GetAutopilot", ex);
					}
			}

			// index the tags to match up the autopilot id with the index id
			autopilotIndex = new Dictionary<string, int>();
			// Json.NET returns null for the JSON literal null, so the list can be null here. The
			// index then stays empty.
			if (autopilotList != null)
			{
				for (int i = 0; i < autopilotList.Length; i++)
				{
					MondoAndroidHelper.LogDebug("Index:" + autopilotList[i].autopilot_id + " - " + i);
					// Maps each id to its array position. For example, entries with ids "a", "b"
					// and "c" give a→0, b→1 and c→2. Dictionary.Add throws on a repeated id, and
					// this code sits outside the try, so a duplicate propagates to the caller.
					autopilotIndex.Add (autopilotList [i].autopilot_id, i);

				}
			}
		}

		/// <summary>
		/// Adds the manage button first so it is the first child of row 0 or of the vertical
		/// container. It then forces a refetch, which rebuilds autopilotIndex, and adds one tag per
		/// entry in list order. AddTag depends on that fresh index.
		/// </summary>
		public void DrawAutopilotTags() {


			AddManageAutopilot ();

			GetAutopilot (true);

			for (int i = 0; i < autopilotList.Length; i++)
				{
				AddTag (autopilotList [i].title, autopilotList [i].autopilot_id);
				}

		}

		/// <summary>
		/// The placement uses is_landscape. Landscape adds the button to scroll_rows[0], and
		/// portrait adds it to the vertical container.
		/// </summary>
		public void AddManageAutopilot() {
			MondoAndroidHelper.LogDebug("Autopilot.AddTag adding manage autopilot button ");

			Android.Widget.RelativeLayout tagCloudTopBarLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.tagCloudTopBarLayout);
			Android.Widget.TextView tagCloudTagCloudTitle = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.TextView>(Resource.Id.tagCloudTagCloudTitle);

			Android.Widget.LinearLayout tagCloudTagContainer;
			if (mAlvoRoCloud.is_landscape)
			{
				// Inflating with a parent but attachToRoot false gives the view layout params
				// suited to that parent without adding it. AddView further down does the adding.
				tagCloudTagContainer = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.tagCloudTagContainer, mAlvoRoCloud.scroll_rows[0], false) as Android.Widget.LinearLayout;

			}
			else
			{
				tagCloudTagContainer = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.tagCloudTagContainer, mAlvoRoCloud.tagCloudScrollViewVertical, false) as Android.Widget.LinearLayout;
				// In portrait only the top and bottom padding is replaced, and the layout's own
				// left and right padding are kept.
				tagCloudTagContainer.SetPadding(tagCloudTagContainer.PaddingLeft, mAlvoRoCloud.vertical_padding, tagCloudTagContainer.PaddingRight, mAlvoRoCloud.vertical_padding);

			}



			Android.Widget.LinearLayout.LayoutParams lparams = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);


			Android.Widget.TextView tagCloudTagText = tagCloudTagContainer.FindViewById<Android.Widget.TextView>(Resource.Id.tagCloudTagText);
			tagCloudTagText.Typeface = mContext.main_bold_font;
			tagCloudTagText.Text = "ADD AUTOPILOT";

			tagCloudTagText.SetBackgroundResource(Resource.Drawable.tag_button_manage);
			tagCloudTagText.Clickable = true;

			// With a subscription, the tap hides the tag cloud, stops the UI timeout, marks the
			// screen as alerts, switches to sensor portrait, and shows the autopilot and settings
			// slides before asking the server. Without one, it only changes orientation and opens
			// billing.
			tagCloudTagText.Click += (sender, e) =>
				{
					MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText manage autopilot click  ");

					if (mAlvoRoCloud.mWebViewClientGui.CheckSubscription())
					{
						mAlvoRoCloud.tagCloudTagCloudLayout.Visibility = Android.Views.ViewStates.Gone;
						mAlvoRoCloud.mWebViewClientGui.UITimeoutTimerStop();

						mAlvoRoCloud.mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.alerts;

						mAlvoRoCloud.mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);

						mAlvoRoCloud.tagCloudTopSectionLayout.Visibility = Android.Views.ViewStates.Gone;
						tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Gone;
						tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;

						LinearLayout autopilotslide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotSlide);

						LinearLayout settingsslide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.settingsslide);

						autopilotslide.Visibility = Android.Views.ViewStates.Visible;
						settingsslide.Visibility = Android.Views.ViewStates.Visible;

						// This is a server round trip. If it fails, CheckAutopilot shows its error
						// slide and the editor is not opened, but the slides made visible above
						// stay visible.
						if (!CheckAutopilot())
							return;
						
						// The id "0" is the same value AddTag treats as having no close button.
						// The add path passes it to EditAutopilot.
						EditAutopilot("0");
						return;


					}
					else
					{
						mAlvoRoCloud.mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
						mAlvoRoCloud.mWebViewClientGui.OpenBilling();
						return;
					}

				};


			ImageButton tagCloudTagButton = tagCloudTagContainer.FindViewById<ImageButton>(Resource.Id.tagCloudTagButton);

			// The manage tag has no close button.
			tagCloudTagButton.Visibility = Android.Views.ViewStates.Gone;

			if (mAlvoRoCloud.is_landscape)
			{
				mAlvoRoCloud.scroll_rows[0].AddView(tagCloudTagContainer, lparams);
			}
			else
			{
				mAlvoRoCloud.vertical_scroll_container.AddView(tagCloudTagContainer, lparams);
			}

			mAlvoRoCloud.tagCloudScrollContainer.RequestLayout();


		}

		/// <summary>
		/// search_terms is only logged. The tag text comes from the list entry found through
		/// autopilotIndex.
		/// </summary>
		void AddTag(string search_terms, string autopilot_id)
		{

			bool is_vertical = false;

			// Decides orientation from overall_width and overall_height rather than is_landscape.
			// A square area (width == height) counts as vertical.
			if (mAlvoRoCloud.overall_width > mAlvoRoCloud.overall_height)
				is_vertical = false;
			else
				is_vertical = true;

			Android.Widget.RelativeLayout tagCloudTopBarLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.tagCloudTopBarLayout);
			Android.Widget.TextView tagCloudTagCloudTitle = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.TextView>(Resource.Id.tagCloudTagCloudTitle);


			// Row 0 is also the target in vertical mode, where the row is not used.
			int row = 0;
			// if we're horizontal, find out where to put the tag since we're filling them out left to right
			// otherwise we're just going to put it all in the (empty) linear layout
			if (is_vertical == false)
			{
				// Picks the narrowest row so horizontal rows fill evenly. For example, widths 300,
				// 120 and 120 give row 1, because the strict < keeps the earlier row on a tie. row
				// never exceeds r, so the width it compares against was measured earlier in this
				// loop.
				for (int r = 0; r < mAlvoRoCloud.scroll_rows.Length; r++)
				{
					// Measure(0, 0) passes UNSPECIFIED specs, so MeasuredWidth is the row's
					// natural content width rather than its on-screen width.
					mAlvoRoCloud.scroll_rows[r].Measure(0, 0);
					if (mAlvoRoCloud.scroll_rows[r].MeasuredWidth < mAlvoRoCloud.scroll_rows[row].MeasuredWidth)
						row = r;
				}
			}
			MondoAndroidHelper.LogDebug("AlvoRoCloud.AddTag adding tag " + search_terms + " row " + row);

			Android.Widget.LinearLayout tagCloudTagContainer;

			if (is_vertical == false)
			{
				tagCloudTagContainer = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.tagCloudTagContainer, mAlvoRoCloud.scroll_rows[row], false) as Android.Widget.LinearLayout;

			}
			else
			{
				tagCloudTagContainer = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.tagCloudTagContainer, mAlvoRoCloud.vertical_scroll_container, false) as Android.Widget.LinearLayout;
				// Unlike the manage button, a vertical tag gets zero left and right padding.
				tagCloudTagContainer.SetPadding(0, mAlvoRoCloud.vertical_padding, 0, mAlvoRoCloud.vertical_padding);

			}



			Android.Widget.LinearLayout.LayoutParams lparams = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);


			Android.Widget.TextView tagCloudTagText = tagCloudTagContainer.FindViewById<Android.Widget.TextView>(Resource.Id.tagCloudTagText);
			tagCloudTagText.Typeface = mContext.main_bold_font;
			ViewHolder h = new ViewHolder();
			// Throws KeyNotFoundException if autopilot_id is not in autopilotIndex, so the index
			// must be built from the same list first.
			AutopilotEntry ap = autopilotList[autopilotIndex[autopilot_id]];
			tagCloudTagText.Text = ap.title.ToUpper();

			h.autopilot_id = autopilot_id;

			// The ViewHolder is stored under Resource.Id.myid, so the handlers read the id from
			// the clicked view rather than from the closure.
			tagCloudTagText.SetTag(Resource.Id.myid, h);

			tagCloudTagText.Clickable = true;



			tagCloudTagText.Click += (sender, e) =>
				{
					// Casting the tag back assumes the sender is the view that SetTag was called
					// on in this method.
					Autopilot.ViewHolder vh = (Autopilot.ViewHolder)(sender as View).GetTag(Resource.Id.myid);
					MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText edit autopilot click ");

					if (mAlvoRoCloud.mWebViewClientGui.CheckSubscription())
					{
						mAlvoRoCloud.tagCloudTagCloudLayout.Visibility = Android.Views.ViewStates.Gone;
						mAlvoRoCloud.mWebViewClientGui.UITimeoutTimerStop();

						mAlvoRoCloud.mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.alerts;

						mAlvoRoCloud.mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);

						mAlvoRoCloud.tagCloudTopSectionLayout.Visibility = Android.Views.ViewStates.Gone;
						tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Gone;
						tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;
						EditAutopilot(vh.autopilot_id);
						return;
					}
					else
					{
						mAlvoRoCloud.mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
						mAlvoRoCloud.mWebViewClientGui.OpenBilling();
						return;
					}

				};



			// Only entries other than "0" get the btn_x close button wired up.
			if (autopilot_id != "0")
			{
				ImageButton tagCloudTagButton = tagCloudTagContainer.FindViewById<ImageButton>(Resource.Id.tagCloudTagButton);

				tagCloudTagButton.SetImageResource(Resource.Drawable.btn_x);
				tagCloudTagButton.SetTag(Resource.Id.myid, h);

				tagCloudTagButton.Clickable = true;

				// The close button's tap runs the same steps as the text tap and opens the editor
				// for this id.
				tagCloudTagButton.Click += (sender, e) =>
					{

						Autopilot.ViewHolder vh = (Autopilot.ViewHolder)((sender as Android.Widget.ImageButton)).GetTag(Resource.Id.myid);

						MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText edit autopilot click ");

						if (mAlvoRoCloud.mWebViewClientGui.CheckSubscription())
						{
							mAlvoRoCloud.tagCloudTagCloudLayout.Visibility = Android.Views.ViewStates.Gone;
							mAlvoRoCloud.mWebViewClientGui.UITimeoutTimerStop();

							mAlvoRoCloud.mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.alerts;

							mAlvoRoCloud.mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);

							mAlvoRoCloud.tagCloudTopSectionLayout.Visibility = Android.Views.ViewStates.Gone;
							tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Gone;
							tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;
							EditAutopilot(vh.autopilot_id);
							return;
						}
						else
						{
							mAlvoRoCloud.mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
							mAlvoRoCloud.mWebViewClientGui.OpenBilling();
							return;
						}


					};


			}
			else
			{
				ImageButton tagCloudTagButton = tagCloudTagContainer.FindViewById<ImageButton>(Resource.Id.tagCloudTagButton);
			}

			// Adds the tag to the row chosen above or to the vertical container, then asks the
			// scroll container to lay out again.
			if (is_vertical == false)
			{
				mAlvoRoCloud.scroll_rows[row].AddView(tagCloudTagContainer, lparams);
			}
			else
			{
				mAlvoRoCloud.vertical_scroll_container.AddView(tagCloudTagContainer, lparams);
			}

			mAlvoRoCloud.tagCloudScrollContainer.RequestLayout();
		}

		/// <summary>
		/// Runs only when ScreenName is exactly "". A null ScreenName does not match, and no try
		/// guards the request or the parsing.
		/// </summary>
		public void CheckScreenName()
		{
			if (mContext.RegistrationDetails.ScreenName == "")
			{
				string post = "id=" + mContext.RegistrationKey + "&get_screen_name=1";

				MondoHTTPRequest http = new MondoHTTPRequest();

				String response = http.SendHTTPPost("https://www.player.example/cgi-bin/account.cgi", post);

				MondoAndroidHelper.LogDebug("CheckScreenName Post : get_screen_name=1");
				MondoAndroidHelper.LogDebug("CheckScreenName response : " + response);
				// The response is expected to be a JSON array whose first element carries
				// screen_name. Any other shape throws here, and nothing in this method catches it.
				// A failed request gives "" and no array: the name stays empty and is asked again.
				JArray jo = JsonConvert.DeserializeObject<JArray>(response);
				if (jo == null)
				{
					return;
				}

				// The same value goes into both RegistrationDetails and the stored registration
				// key, and SavePreferences persists it.
				mContext.RegistrationDetails.ScreenName = (string)jo[0]["screen_name"];

				mContext.mConfig.mRegKey.ScreenName = (string)jo[0]["screen_name"];

				mContext.mConfig.mRegKey.SavePreferences();
			}

		}

		/// <summary>
		/// Returns true only when the server's errorCode is 0. Every other path, including
		/// exceptions, ends at the final return false.
		/// </summary>
		public bool CheckAutopilot()
		{

			try
			{
				string post = "id=" + mContext.RegistrationKey + "&check_autopilot=1";

				MondoHTTPRequest http = new MondoHTTPRequest();

				String response = http.SendHTTPPost(autopilotListCGIUrl, post);

				MondoAndroidHelper.LogDebug("CheckAutopilot Post: check_autopilot=1");
				MondoAndroidHelper.LogDebug("CheckAutopilot response: " + response);

				// A null response or unparseable JSON throws here or at jo.errorCode, and the
				// catch below handles it.
				ErrorMessage jo = JsonConvert.DeserializeObject<ErrorMessage>(response);

				if (jo.errorCode == 0)
				{
					return true;
				}
				else
				{
					LinearLayout autopilotErrorSlide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotErrorSlide);

					autopilotErrorSlide.Visibility = Android.Views.ViewStates.Visible;

					// The error content is built and the click handler attached only while the
					// slide has no children. Later failures just show it again with the text from
					// the first failure.
					if (autopilotErrorSlide.ChildCount == 0) {
						// not added yet

						LinearLayout error = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.player_portal_402, null, false) as LinearLayout;

						// FillParent makes the inflated page fill the error slide in both
						// directions.
						LinearLayout.LayoutParams llp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.FillParent, LinearLayout.LayoutParams.FillParent);

						TextView setTitle = error.FindViewById<TextView>(Resource.Id.setTitle);

						setTitle.Typeface = mContext.main_bold_font;

						// The error reply must carry at least one page entry. A null or empty page
						// throws, and the catch below turns that into the toast.
						if (!string.IsNullOrEmpty(jo.page[0].title))
						{
							setTitle.Text = jo.page[0].title;

							MondoAndroidHelper.LogDebug("AlvoRoCloud autopilotErrorSlide title: " + setTitle);
						}
						else
						{
							setTitle.Visibility = ViewStates.Gone;
						}

						error.FindViewById<TextView>(Resource.Id.setText).Visibility = ViewStates.Gone;

						TextView setContentTitle = error.FindViewById<TextView>(Resource.Id.setContentTitle);
						if (!string.IsNullOrEmpty(jo.page[0].content_title))
						{
							setContentTitle.Typeface = mContext.main_font;
							// content_title is treated as HTML and rendered with legacy parsing.
							setContentTitle.TextFormatted = Android.Text.Html.FromHtml(jo.page[0].content_title, Android.Text.FromHtmlOptions.ModeLegacy);
							setContentTitle.SetLineSpacing(0, 1.1f);
						}
						else
						{
							setContentTitle.Visibility = ViewStates.Gone;
						}

						error.FindViewById<TextView>(Resource.Id.setContentText).Visibility = ViewStates.Gone;
						error.FindViewById<TextView>(Resource.Id.setFinePrint).Visibility = ViewStates.Gone;
						error.FindViewById<Button>(Resource.Id.setButton).Visibility = ViewStates.Gone;

						error.FindViewById<TextView>(Resource.Id.tooltipText).Typeface = mContext.main_font;
						error.FindViewById<TextView>(Resource.Id.setLinks).Typeface = mContext.main_font;

						error.FindViewById<LinearLayout>(Resource.Id.setlLinksLayout).Visibility = ViewStates.Gone;

						TextView tooltipOkay = error.FindViewById<TextView>(Resource.Id.tooltipOkay);
						tooltipOkay.Typeface = mContext.main_bold_font;
						tooltipOkay.Text = "OK";

						autopilotErrorSlide.AddView(error, llp);

						autopilotErrorSlide.Clickable = true;

						// Dismissing the error hides it, shows the autopilot slide, hides the
						// settings slide and raises OnAutopilotFinished with null event args.
						autopilotErrorSlide.Click += (sender, e) =>
							{
								MondoAndroidHelper.LogDebug("AlvoRoCloud autopilotErrorSlide click");
								autopilotErrorSlide.Visibility = Android.Views.ViewStates.Gone;

								LinearLayout mAutopilotSlide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotSlide);
								LinearLayout mSettingsSlide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.settingsslide);

								mAutopilotSlide.Visibility = Android.Views.ViewStates.Visible;
								mSettingsSlide.Visibility = Android.Views.ViewStates.Gone;

								OnAutopilotFinished(this, null);
							};
					}
					else
					{
						MondoAndroidHelper.LogDebug("AlvoRoCloud autopilotErrorSlide already created");
					}
				}




			}
			catch (Exception ex)
			{
				// Network, JSON and missing-field errors all end here. The user sees a centred
				// long toast and the method returns false.
				MondoAndroidHelper.LogException("AlvoRoCloud CheckAutopilot", ex);
				Toast errorToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "There was an error setting up the AutoPilot. Please try again.", ToastLength.Long);
				errorToast.SetGravity(GravityFlags.Center, 0, 0);
				errorToast.Show();
			}

			return false;
		}

		/// <summary>
		/// Checks in a fixed order. A save pending from before authorization goes straight to the
		/// editor. Otherwise a non-empty list shows the tag cloud. Otherwise an empty list shows
		/// the intro slide or the editor, depending on hasSeenSlide.
		/// </summary>
		public void AddAutopilot()
		{
			LinearLayout webview = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.webviewLayout);

			LinearLayout autopilotslide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotSlide);
			LinearLayout settingsslide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.settingsslide);
			LinearLayout tagCloudSlide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudSlide);
			LinearLayout connectslide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.connectslide);

			LinearLayout phrasetopsection = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudTopSectionLayout);

			LinearLayout phrasepickcontainer = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudTagCloudLayout);

			RelativeLayout tagCloudTopBarLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.tagCloudTopBarLayout);

			Android.Widget.TextView tagCloudTagCloudTitle = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.TextView>(Resource.Id.tagCloudTagCloudTitle);

			// Passing false reuses the cached list when one exists, so no request is made after
			// the first load.
			GetAutopilot(false);


			Android.Content.Context context = Android.App.Application.Context;
			Android.Content.ISharedPreferences mPrefs = context.GetSharedPreferences("CaldeNor.Prefs", Android.Content.FileCreationMode.Private);

			isAccountSubscribed = mPrefs.GetBoolean("isAccountSubscribed", false);
			isAccountTrial = mPrefs.GetBoolean("isAccountTrial", false);
			// hasSeenSlide defaults to true, so the intro slide appears only when a stored false
			// exists.
			hasSeenSlide = mPrefs.GetBoolean("hasSeenSlide", true);

			MondoAndroidHelper.LogDebug("Autopilot AddAutopilot: " + hasSeenSlide + " - " + autopilotList.Length);

			LinearLayout autopilotSlide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotSlide);



			string savedBeforeAuthorize = mPrefs.GetString("autopilotSaveBeforeAuthorize", "");
			// Any non-empty saved value takes priority over the list and the slide.
			if (savedBeforeAuthorize != "")
			{
				phrasepickcontainer.Visibility = Android.Views.ViewStates.Gone;
				phrasetopsection.Visibility = Android.Views.ViewStates.Gone;
				tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Gone;
				tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;
				autopilotSlide.Visibility = Android.Views.ViewStates.Gone;

				EditAutopilot("0");
				return;

			}


			if (autopilotList.Length != 0)
			{
				phrasepickcontainer.Visibility = Android.Views.ViewStates.Visible;
				phrasetopsection.Visibility = Android.Views.ViewStates.Visible;
				tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Visible;


				// hide title when not filtering
				if (mAlvoRoCloud.cur_filter == -1)
				{
					// The title shows only while a filter is active, that is, when cur_filter is
					// not -1.
					tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;
				}
				else
				{
					tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Visible;
				}

			mAlvoRoCloud.DrawTagCloud(4);


		}
		else
		{
			// With no autopilots, a user who has not seen the intro slide gets it, with the
			// webview and connect slide hidden. Everyone else goes straight to the editor for a
			// new entry.
			if (hasSeenSlide == false)
			{
				phrasepickcontainer.Visibility = Android.Views.ViewStates.Gone;
				phrasetopsection.Visibility = Android.Views.ViewStates.Gone;
				tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Gone;
				tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;

				webview.Visibility = Android.Views.ViewStates.Gone;
				autopilotslide.Visibility = Android.Views.ViewStates.Visible;
				settingsslide.Visibility = Android.Views.ViewStates.Visible;
				tagCloudSlide.Visibility = Android.Views.ViewStates.Visible;
				connectslide.Visibility = Android.Views.ViewStates.Gone;
				autopilotSlide.Visibility = Android.Views.ViewStates.Visible;
				ShowSlide();
			}
			else
			{
				phrasepickcontainer.Visibility = Android.Views.ViewStates.Gone;
				phrasetopsection.Visibility = Android.Views.ViewStates.Gone;
				tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Gone;
				tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;
				autopilotSlide.Visibility = Android.Views.ViewStates.Gone;

				EditAutopilot("0");
			}

		}
	}


		/// <summary>
		/// Hides the intro slide, records hasSeenSlide when the checkbox is ticked, then shows the
		/// tag cloud if entries exist or the editor if none do.
		/// </summary>
		public void ClearAutopilotSlide()
		{
			CheckBox dontShow = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.dontShow);

			LinearLayout autopilotSlide = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotSlide);
			autopilotSlide.Visibility = Android.Views.ViewStates.Gone;

			// remember that we've seen this slide
			if (dontShow.Checked)
			{
				MondoAndroidHelper.LogDebug("Autopilot ClearAutopilotSlide dontshow is checked ");

				Android.Content.Context context = Android.App.Application.Context;
				Android.Content.ISharedPreferences mPrefs = context.GetSharedPreferences("CaldeNor.Prefs", Android.Content.FileCreationMode.Private);
				Android.Content.ISharedPreferencesEditor mEdit = mPrefs.Edit();

				mEdit.PutBoolean("hasSeenSlide", true);
				// Commit writes synchronously and returns a success flag, which is not checked
				// here.
				mEdit.Commit();
			}

			// This mirrors the branch in AddAutopilot, but here the title is always hidden,
			// whatever the filter.
			if (autopilotList.Length != 0)
			{
				mAlvoRoCloud.tagCloudTagCloudLayout.Visibility = Android.Views.ViewStates.Visible;
				mAlvoRoCloud.tagCloudTopSectionLayout.Visibility = Android.Views.ViewStates.Visible;

				Android.Widget.RelativeLayout tagCloudTopBarLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.tagCloudTopBarLayout);
				Android.Widget.TextView tagCloudTagCloudTitle = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.TextView>(Resource.Id.tagCloudTagCloudTitle);
				tagCloudTopBarLayout.Visibility = Android.Views.ViewStates.Visible;
				tagCloudTagCloudTitle.Visibility = Android.Views.ViewStates.Gone;

				mAlvoRoCloud.DrawTagCloud(4);

			}
			else
			{
				EditAutopilot("0");
			}
		}

		/// <summary>
		/// Stops the UI timeout so the slide stays on screen, loads the intro page into its webview
		/// with JavaScript enabled, and wires the yes button to ClearAutopilotSlide.
		/// </summary>
		public void ShowSlide()
		{
			mAlvoRoCloud.mWebViewClientGui.UITimeoutTimerStop();

			Android.Webkit.WebView webview = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Webkit.WebView>(Resource.Id.autopilotSlideWebView);
			webview.Settings.JavaScriptEnabled = true;
			webview.LoadUrl("https://www.player.example/autopilot.html");





			Android.Widget.Button yesButton = mAlvoRoCloud.mPlayerActivity.FindViewById<Android.Widget.Button>(Resource.Id.addAutopilotYesButton);
			yesButton.Typeface = mContext.main_bold_font;

			MondoAndroidHelper.LogDebug("Autopilot ShowSlide ");

			yesButton.Click += (sender, e) =>
			{
				ClearAutopilotSlide();
			};
		}

	}
}
