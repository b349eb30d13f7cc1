/*
 * Manages a user's search alerts (topics). It loads them from a server and a shared-preferences
 * cache, lets the user edit one topic's title, keyword combinations, delivery hours and email/push
 * switches on the activity's views, and sends saves and deletes back as HTTP GET requests.
 * Construction fetches and parses the stored alerts and starts a background download of suggested
 * keywords. EditAlert then puts the chosen topic into current_topic and calls InitializeScreen,
 * which attaches the view handlers once and redraws the keyword, schedule and suggestion lists.
 * The keywords list is the working copy of the topic's search terms, copied into current_topic
 * whenever DrawAllKeywords runs, and a successful save or delete, or a cancel, hides the form and
 * raises OnTopicsFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;
using Android.Media;
using Android.Graphics;
using Newtonsoft.Json;
using Android.Net;
using Android.Graphics.Drawables;
using System.Threading.Tasks;


namespace ElbeRel
{
	/// <summary>
	/// Holds state for one activity: the parent activity supplies every view looked up by id, and
	/// the application object supplies fonts, the registration key and the email/push option
	/// defaults.
	/// </summary>
	public class MondoAlertsHelper
	{
		/// <summary>
		/// Raised after a successful create, save or delete and after cancel; it is invoked without
		/// a null check, so a handler must be attached before those buttons are used.
		/// </summary>
		public event EventHandler OnTopicsFinished;

 		private Android.App.Activity mPlayerActivity;
		private CaldeNorApp app;
		public string mAlertId = "0";
		/// <summary>
		/// Alerts keyed by the server's alert id; rebuilt by FetchAlerts and ParseAlerts, and
		/// updated by SaveCurrentAlert and DeleteCurrentAlert.
		/// </summary>
		public Dictionary<string, AlertEntry> all_topics;
		/// <summary>
		/// The alert being edited; an unsaved one has alert_id "0". Most handlers and drawing
		/// methods dereference it, so it must be set before they run; InitializeScreen sets a blank
		/// one if it is still null.
		/// </summary>
		private AlertEntry current_topic;
		/// <summary>
		/// Registration mode shows the create button instead of save/delete/cancel, skips the
		/// billing check and requires exactly three keywords, since max_keyword_count stays 3 in
		/// this mode.
		/// </summary>
		private bool from_registration = true;
		/// <summary>
		/// Maps alert id to a List&lt;string&gt; of hashtags; ParseAlerts fills it and SaveHashtags
		/// writes it out, with key "0" holding the default tags.
		/// </summary>
		public Hashtable hashtags = new Hashtable ();

		/// <summary>
		/// Current state of the email and push switches; a tap copies the new value into
		/// current_topic, and EditAlert loads both from the edited alert.
		/// </summary>
		public bool defaultAllowEmail;
		public bool defaultAllowNotification;
		/// <summary>
		/// Set at the end of the first InitializeScreen so view handlers are attached once; += on
		/// Click would otherwise stack another handler on every call.
		/// </summary>
		private bool initialized = false;
		private bool isAccountSubscribed = false;
		private bool isAccountTrial = false;

		/// <summary>
		/// Working list of keyword combinations for current_topic; DrawAllKeywords copies it into
		/// current_topic.search_terms.
		/// </summary>
		private List<string> keywords = new List<string> ();
		/// <summary>
		/// Raw response of the suggestions request, one URL-encoded keyword combination per line;
		/// stays empty until that request returns text.
		/// </summary>
		public string suggested_topics = "";
		public char[] line_separators = new char[] {'\n', '\r'};
		private char[] term_separators = new char[] {'|'};
		/// <summary>
		/// Upper bound for both keyword combinations and schedules per topic: 3 by default, raised
		/// to 10 in InitializeScreen for a subscribed account outside registration, and not lowered
		/// again.
		/// </summary>
		private int max_keyword_count = 3;
		/// <summary>
		/// Shape of an alert as serialized to JSON for the server and as read back from the cached
		/// alerts string; property names are the JSON keys.
		/// </summary>
		public class AlertEntry
		{
			public string alert_id { get; set; }
			public string alert_title { get; set; }
			public string[] search_terms { get; set; }
			public string[] hashtags { get; set; }
			public AlertSchedule[] schedules { get; set; }
			public bool allow_email { get; set; }
			public bool allow_notification { get; set; }
			public bool clean { get; set; }
		}
		/// <summary>
		/// One delivery time: hour is the position chosen in the hours spinner, timezone the device
		/// zone id, and offset the zone's raw offset in seconds.
		/// </summary>
		public class AlertSchedule
		{
			public int hour { get; set; }
			public string timezone { get; set; }
			public int offset { get; set; }
		}
		/// <summary>
		/// Carries the unformatted keyword on a view's tag; it derives from Java.Lang.Object
		/// because Android view tags take Java objects.
		/// </summary>
		public class ViewHolder : Java.Lang.Object
		{
			public string search_terms { get; set; }
		}

		/// <summary>
		/// FetchAlerts runs on the calling thread and blocks on its request, so all_topics and
		/// hashtags are ready when the constructor returns; GetSuggestedTopics returns at its first
		/// await, so suggestions may arrive after the first draw.
		/// </summary>
		public MondoAlertsHelper (Activity parent, bool from_reg)
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper initializing " + from_reg.ToString ());

			app = (CaldeNorApp)Application.Context;
			mPlayerActivity = parent;

			from_registration = from_reg;

			FetchAlerts ();

			GetSuggestedTopics ();


		}

		//DATA INITIALIZATION AND GETTERS

		public void InitializeScreen ()
		{
 			// Shows the topic form and redraws it from current state on every call; the block
 			// guarded by initialized sets fonts and attaches handlers only on the first call.
 			MondoAndroidHelper.LogDebug ("MondoAlertsHelper initializing 1");

			LinearLayout topicEntryInner = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicEntryInner);
			topicEntryInner.Visibility = ViewStates.Visible;

			LinearLayout introLayout = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.introLayout);
			if (introLayout != null) {
		        introLayout.Visibility = ViewStates.Gone;
			}

			if (!initialized) {

			LinearLayout loginEntryForm = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.loginEntryForm);
			LinearLayout loginConfirmForm = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.loginConfirmForm);

			TextView topicEntryIntro = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicEntryIntro);
			topicEntryIntro.Typeface = app.main_font ;

			EditText topicTitleEntry = mPlayerActivity.FindViewById<EditText> (Resource.Id.topicTitleEntry);
			topicTitleEntry.Typeface = app.main_font ;
			// Focusing either entry field clears a validation message that is showing.
			topicTitleEntry.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
				if(e.HasFocus){
					TopicError = string.Empty;
				}
			};

			TextView topicContentTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicContentTitle);
			topicContentTitle.Typeface = app.main_bold_font ;

			TextView topicContentSubTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicContentSubTitle);
			topicContentSubTitle.Typeface = app.main_bold_font ;

			TextView topicRecommendButtonText = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicRecommendButtonText);
			topicRecommendButtonText.Typeface = app.main_font ;


			LinearLayout topicRecommendButton = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicRecommendButton);
			topicRecommendButton.Clickable = true;
			// The suggestions button and the back button both call OpenTopicList, which toggles
			// between the suggestion picker and the entry form.
			topicRecommendButton.Click += delegate {
				InputMethodManager imm = (InputMethodManager) mPlayerActivity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(topicRecommendButton.WindowToken, 0);
				OpenTopicList ();
			};


			Button topicsKeywordBackButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicsKeywordBackButton);
			topicsKeywordBackButton.Typeface = app.main_font ;
			topicsKeywordBackButton.Click += delegate {
				InputMethodManager imm = (InputMethodManager) mPlayerActivity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(topicsKeywordBackButton.WindowToken, 0);
				OpenTopicList ();
			};


			EditText topicKeywordEntry = mPlayerActivity.FindViewById<EditText> (Resource.Id.topicKeywordEntry);
			topicKeywordEntry.Typeface = app.main_bold_font ;
			topicKeywordEntry.FocusChange += (object sender, View.FocusChangeEventArgs e) => {
				if(e.HasFocus){
					TopicError = string.Empty;
				}
			};

			TextView topicKeywordEntryButton = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicKeywordEntryButton);
			topicKeywordEntryButton.Typeface = app.main_font ;
			topicKeywordEntryButton.Clickable = true;
			// Adds the typed text as a keyword; AddKeyword ignores blank input and clears the
			// field afterwards.
			topicKeywordEntryButton.Click += delegate {
				InputMethodManager imm = (InputMethodManager) mPlayerActivity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(topicKeywordEntryButton.WindowToken, 0);
				AddKeyword(topicKeywordEntry.Text);
			};




			TextView topicScheduleTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicScheduleTitle);
			topicScheduleTitle.Typeface = app.main_bold_font ;

			TextView topicStationTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicStationTitle);
			topicStationTitle.Typeface = app.main_bold_font ;

			TextView topicEmailNotificationTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicEmailNotificationTitle);
			topicEmailNotificationTitle.Typeface = app.main_bold_font ;

			TextView topicMobileNotificationTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicMobileNotificationTitle);
			topicMobileNotificationTitle.Typeface = app.main_bold_font ;



			Button topicCreateButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicCreateButton);
			topicCreateButton.Typeface = app.main_bold_font ;

			Button topicSaveButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicSaveButton);
			topicSaveButton.Typeface = app.main_bold_font ;

			Button topicDeleteButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicDeleteButton);
			topicDeleteButton.Typeface = app.main_bold_font ;

			Button topicCancelButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicCancelButton);
			topicCancelButton.Typeface = app.main_bold_font ;

			LinearLayout topicConfirmDelete = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicConfirmDelete);
			topicConfirmDelete.Visibility = ViewStates.Gone;

			LinearLayout topicEntryForm = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicEntryForm);
			topicEntryForm.Visibility = ViewStates.Visible;

			TextView topicConfirmDeleteTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicConfirmDeleteTitle);
			topicConfirmDeleteTitle.Typeface = app.main_bold_font ;

			TextView topicConfirmDeleteSubTitle = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicConfirmDeleteSubTitle);
			topicConfirmDeleteSubTitle.Typeface = app.main_bold_font ;

			Button topicConfirmDeleteButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicConfirmDeleteButton);
			topicConfirmDeleteButton.Typeface = app.main_bold_font ;

			Button topicConfirmCancelButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicConfirmCancelButton);
			topicConfirmCancelButton.Typeface = app.main_bold_font ;

 			LinearLayout topicButtons = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicButtons);
 			// Registration shows only the create button and the login confirmation form; otherwise
 			// the save/delete/cancel row and the content title show. from_registration is fixed at
 			// construction, so this choice is made once.
 			if (from_registration) {
				
 				topicCreateButton.Visibility = ViewStates.Visible;
				topicButtons.Visibility = ViewStates.Gone;

				loginEntryForm.Visibility = ViewStates.Gone;
				loginConfirmForm.Visibility = ViewStates.Visible;
				topicContentTitle.Visibility = ViewStates.Gone;

			} else {

				topicCreateButton.Visibility = ViewStates.Gone;
				topicButtons.Visibility = ViewStates.Visible;

				loginEntryForm.Visibility = ViewStates.Gone;
				loginConfirmForm.Visibility = ViewStates.Gone;
				topicContentTitle.Visibility = ViewStates.Visible;

			}


			LinearLayout topicEmailButton = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicEmailButton);
			ImageView topicEmailButtonImage = mPlayerActivity.FindViewById<ImageView> (Resource.Id.topicEmailButtonImage);
			topicEmailButton.Clickable = true;
			// Each switch tap flips the default flag, swaps the on/off image and mirrors the value
			// into current_topic, so the next save sends it.
			topicEmailButton.Click += delegate {
				InputMethodManager imm = (InputMethodManager) mPlayerActivity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(topicEmailButton.WindowToken, 0);
				if (defaultAllowEmail) {
					topicEmailButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_off);
					defaultAllowEmail = false;
				} else {
					topicEmailButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_on);
					defaultAllowEmail = true;
				}
				current_topic.allow_email = defaultAllowEmail;
			};

			LinearLayout topicNotificationButton = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicNotificationButton);
			ImageView topicNotificationButtonImage = mPlayerActivity.FindViewById<ImageView> (Resource.Id.topicNotificationButtonImage);
			topicNotificationButton.Clickable = true;
			topicNotificationButton.Click += delegate {
				InputMethodManager imm = (InputMethodManager) mPlayerActivity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(topicNotificationButton.WindowToken, 0);
				if (defaultAllowNotification) {
					topicNotificationButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_off);
					defaultAllowNotification = false;
				} else {
					topicNotificationButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_on);
					defaultAllowNotification = true;
				}
				current_topic.allow_notification = defaultAllowNotification;
			};



  			topicCreateButton.Clickable = true;
			// Create and save share one path: SaveCurrentAlert validates and sends, and only on
			// true is the form hidden and OnTopicsFinished raised; on false the form stays open.
			topicCreateButton.Click += delegate {
				if(SaveCurrentAlert ()){
					topicEntryInner.Visibility = ViewStates.Gone;
					OnTopicsFinished (this, null);
				}
			};
				
  			topicSaveButton.Clickable = true;
			topicSaveButton.Click += delegate {
				if(SaveCurrentAlert ()){
					topicEntryInner.Visibility = ViewStates.Gone;
					OnTopicsFinished (this, null);
				}
 			};

 			topicDeleteButton.Clickable = true;
			topicDeleteButton.Click += delegate {
				// Deleting is offered only while more than one alert exists, so a tap with a
				// single alert does nothing.
				if (all_topics.Count > 1) {
					topicConfirmDelete.Visibility = ViewStates.Visible;
					topicEntryForm.Visibility = ViewStates.Gone;
				}
			};

 			topicConfirmDeleteButton.Clickable = true;
			topicConfirmDeleteButton.Click += delegate {
				// A failed delete leaves the confirmation panel open; success restores the form
				// panels for the next opening, hides the whole screen and raises OnTopicsFinished.
				if (!DeleteCurrentAlert ())
					return;
				topicEntryForm.Visibility = ViewStates.Visible;
				topicConfirmDelete.Visibility = ViewStates.Gone;
				topicEntryInner.Visibility = ViewStates.Gone;
				OnTopicsFinished (this, null);
			};

 			topicCancelButton.Clickable = true;
			topicCancelButton.Click += delegate {
				topicEntryInner.Visibility = ViewStates.Gone;
				OnTopicsFinished (this, null);
			};

 			topicConfirmCancelButton.Clickable = true;
			// Cancelling the confirmation returns to the entry form without sending any request.
			topicConfirmCancelButton.Click += delegate {
				topicEntryForm.Visibility = ViewStates.Visible;
				topicConfirmDelete.Visibility = ViewStates.Gone;
				topicEntryForm.Visibility = ViewStates.Visible;
			};

		}
			// From here on the method runs on every call, including repeated EditAlert calls.
			topicEntryInner.Visibility = ViewStates.Visible;

			if (current_topic == null) {
				ResetCurrentAlert ();
			}


			// Subscription flags are reread from preferences each time, so a purchase made since
			// the last call takes effect here; a subscribed account outside registration gets 10
			// keywords and schedules.
			var prefs = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
			isAccountSubscribed = prefs.GetBoolean("isAccountSubscribed",false);
			isAccountTrial = prefs.GetBoolean("isAccountTrial",false);

			if (isAccountSubscribed && !from_registration) {
				max_keyword_count = 10;
			}

			// Redraws all views from current_topic and keywords; the schedule draw reads
			// current_topic.schedules, which is why current_topic is ensured above.
			SetEmailAndNotificationButtons ();

			DrawAllKeywords ();
			DrawAllSchedules ();
			DrawTopicList ();

			initialized = true;
		}


		/// <summary>
		/// Downloads suggested keyword lines on a worker thread; only a non-empty response replaces
		/// suggested_topics, and errors are logged and dropped. Being async void, callers cannot
		/// wait for it, and it does not redraw the list itself, so the text shows at the next
		/// DrawTopicList.
		/// </summary>
		private async void GetSuggestedTopics ()
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper GetSuggestedTopics");
			try {
 				await Task.Run (() => {
					string url = "https://www.videotopics.example/cgi-bin/search.cgi?topics=1";
					MondoHTTPRequest request = new MondoHTTPRequest ();

					string result = request.SendHTTPGet (url);

					MondoAndroidHelper.LogDebug ("URL:" + url);
					MondoAndroidHelper.LogDebug ("Repsonse:" + result);

					if (!string.IsNullOrEmpty (result)) {
						suggested_topics = result;
					}

					return true;
				});
			} catch (System.Exception e) {
				MondoAndroidHelper.LogException ("MondoAlertsHelper.GetSuggestedTopics", e);
			}


		}

		/// <summary>
		/// Makes a blank unsaved alert (id "0") with empty arrays and the app's email/push options,
		/// then AddSchedule gives it one schedule at hour 8 in the device zone. The keywords list
		/// and the default switch flags are left as they are.
		/// </summary>
		public void ResetCurrentAlert ()
		{
			AlertEntry newAlert = new AlertEntry ();
			newAlert.alert_id = "0";
			newAlert.alert_title = "";
			newAlert.schedules = new AlertSchedule[0];
			newAlert.hashtags = new String[0];
			newAlert.search_terms = new String[0];
			newAlert.allow_email = app.OptionDetails.EmailNotificationAllowed ;
			newAlert.allow_notification = app.OptionDetails.PushNotificationAllowed ;

			current_topic = newAlert;
			AddSchedule ();
		}

		/// <summary>
		/// Loads the alert with the given id into current_topic and keywords, or starts a blank one
		/// for "0", fills the title field, shows delete only for a stored alert, then calls
		/// InitializeScreen. An id other than "0" must exist in all_topics, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public void EditAlert (string alert_id)
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper EditAlert " + alert_id);


			if (alert_id != "0") {
				// A new entry is built so title and switch edits leave the stored one alone until
				// saving; the arrays are shared references though, so in-place edits to schedule
				// objects, such as a spinner hour change, also reach all_topics.
				AlertEntry editedTopic = new AlertEntry ();
				editedTopic.alert_id = alert_id;
				editedTopic.alert_title = all_topics [alert_id].alert_title;
				editedTopic.schedules = all_topics [alert_id].schedules;
				editedTopic.hashtags = all_topics [alert_id].hashtags;
				editedTopic.search_terms = all_topics [alert_id].search_terms;
				editedTopic.allow_email = all_topics [alert_id].allow_email;
				defaultAllowEmail = editedTopic.allow_email;
				editedTopic.allow_notification = all_topics [alert_id].allow_notification;
				defaultAllowNotification = editedTopic.allow_notification;

				keywords = new List<string> (editedTopic.search_terms);
				current_topic = editedTopic;
			} else {
				keywords = new List<string> ();
				ResetCurrentAlert ();
			}

			EditText topicTitleEntry = mPlayerActivity.FindViewById<EditText> (Resource.Id.topicTitleEntry);

			Button topicDeleteButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicDeleteButton);
			if (alert_id != "0") {
				topicTitleEntry.Text = all_topics [alert_id].alert_title;
				topicDeleteButton.Visibility = ViewStates.Visible;
				for (int i = 0; i < all_topics [alert_id].search_terms.Count (); i++) {
					if (!keywords.Contains (all_topics [alert_id].search_terms [i])) {
						keywords.Add (all_topics [alert_id].search_terms [i]);
					}
				}
			} else {
				// A new alert during registration gets a preset title, so the title check in
				// SaveCurrentAlert passes without typing.
				if (from_registration) {
					topicTitleEntry.Text = "Your Video Content Suggestions";
				} else {
					topicTitleEntry.Text = "";
				}
				topicDeleteButton.Visibility = ViewStates.Gone;
			}

			InitializeScreen ();
		}


		/// <summary>
		/// Write-only message slot: blank text hides the error view, any other text shows it; if
		/// the layout has no error view, the value is dropped.
		/// </summary>
		private string TopicError {
			set {
				TextView topicError = mPlayerActivity.FindViewById<TextView> (Resource.Id.topicError);
     			if (topicError != null) {
					topicError.Text = value;
					if (string.IsNullOrWhiteSpace (value)) {
						topicError.Visibility = ViewStates.Gone;
					} else {
						topicError.Visibility = ViewStates.Visible;
					}
 				}
			}
		}


		/// <summary>
		/// Validates, then sends current_topic as URL-encoded JSON in a GET query with the
		/// registration key, returning true only when the server answers with an id. On success the
		/// entry is stored under that id and current_topic is reset; validation failures set
		/// TopicError, request errors are logged, and both return false.
		/// </summary>
		public bool SaveCurrentAlert ()
		{
			// Creating a new alert outside registration needs a subscription or a trial; otherwise
			// billing opens, which requires the parent to be a PlayerActivity. Edits to stored
			// alerts skip this check.
			if (!from_registration && !isAccountSubscribed && !isAccountTrial && current_topic.alert_id == "0") {
				((PlayerActivity) mPlayerActivity).OpenBilling(); 
				return false;
			}

			int keywords_count = keywords.Count();

			// Registration needs 3 to max_keyword_count, which stays 3 there, so exactly 3: with 2
			// keywords the "at least 3" message shows, with 4 the "maximum of 3" one. Outside
			// registration the range is 1 to max_keyword_count (3, or 10 when subscribed).
			if (from_registration) {
				if (keywords_count < 3 || keywords_count > max_keyword_count) {
					if (keywords_count > max_keyword_count) {
						TopicError = "Select a maximum of " + max_keyword_count + " keyword combinations to continue." ;
					} else {
						TopicError = "Select at least 3 keyword combinations to continue." ;
					}
					return false;
				}

			} else {
				if (keywords_count <= 0 || keywords_count > max_keyword_count) {
					if (keywords_count > max_keyword_count) {
						TopicError = "Select a maximum of " + max_keyword_count + " keyword combinations for this topic." ;
					} else {
						TopicError = "Select at least 1 keyword combination for this topic." ;
					}
					return false;
				}

 			}

			EditText topicTitleEntry = mPlayerActivity.FindViewById<EditText> (Resource.Id.topicTitleEntry);
			// Whitespace-only titles are rejected, but the untrimmed text is what gets saved.
			if (topicTitleEntry.Text.Trim () == "") {
				TopicError = "Enter a title for this topic" ;
				return false;
			}


			try {

				current_topic.alert_title = topicTitleEntry.Text;

				string url = "https://www.videotopics.example/cgi-bin/search_notification.cgi";
				// current_topic.search_terms already holds the keywords, copied there by the last
				// DrawAllKeywords.
				url += "?id=" + app.RegistrationKey + "&alert=" + HttpUtility.UrlEncode (Newtonsoft.Json.JsonConvert.SerializeObject (current_topic));
				MondoHTTPRequest request = new MondoHTTPRequest ();
				string result = request.SendHTTPGet (url);

				MondoAndroidHelper.LogDebug ("URL:" + url);
				MondoAndroidHelper.LogDebug ("Repsonse:" + result);

				// Any non-empty reply other than "1" is taken as the alert id; an empty reply or
				// "1" is treated as failure and returns false.
				if (!string.IsNullOrEmpty (result) && result != "1") {
					current_topic.alert_id = result;
					all_topics [result] = current_topic;
					ResetCurrentAlert ();
					return true;
				}
			} catch (System.Exception e) {
				MondoAndroidHelper.LogException ("MondoAlertsHelper.SaveCurrentAlert", e);
			}

			return false;

		}

		/// <summary>
		/// Removes current_topic: an unsaved alert is only reset locally and reported as success; a
		/// stored one is removed on the server by id and, when the reply is non-empty and not "1",
		/// from all_topics before resetting.
		/// </summary>
		public bool DeleteCurrentAlert ()
		{
			if (current_topic.alert_id == "0") {
				ResetCurrentAlert ();
				return true;
			}

			try {
				string url = "https://www.videotopics.example/cgi-bin/search_notification.cgi";
				url += "?id=" + app.RegistrationKey + "&remove_alert=" + current_topic.alert_id;
				MondoHTTPRequest request = new MondoHTTPRequest ();
				string result = request.SendHTTPGet (url);

				MondoAndroidHelper.LogDebug ("URL:" + url);
				MondoAndroidHelper.LogDebug ("Repsonse:" + result);

				if (!string.IsNullOrEmpty (result) && result != "1") {
					all_topics.Remove (current_topic.alert_id);
					ResetCurrentAlert ();
					return true;
				}


				return false;
			} catch (System.Exception e) {
				MondoAndroidHelper.LogException ("MondoAlertsHelper.SaveCurrentAlert", e);
			}

			return false;
		}

		/// <summary>
		/// Replaces all_topics with an empty map, then, when a registration key exists, requests
		/// the user's alerts and caches a usable reply in preferences before ParseAlerts reads that
		/// cache. Without a key it returns before parsing, leaving all_topics empty and hashtags
		/// untouched.
		/// </summary>
		public void FetchAlerts ()
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper FetchAlerts ");

			all_topics = new Dictionary<string, AlertEntry> ();

			if (app.RegistrationKey == "") {
				return;
			}


			try {
				string url = "https://www.videotopics.example/cgi-bin/search_notification.cgi";
				url += "?id=" + app.RegistrationKey + "&fetch_alerts=1";
				MondoHTTPRequest request = new MondoHTTPRequest ();
				string result = request.SendHTTPGet (url);

				MondoAndroidHelper.LogDebug ("URL:" + url);
				MondoAndroidHelper.LogDebug ("Repsonse:" + result);

				// A reply starting with "<" is markup rather than the alert JSON, so it is not
				// cached and the previously cached alerts are parsed instead.
				if (!string.IsNullOrEmpty (result) && !result.Trim ().StartsWith ("<")) {
					Android.Content.ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences ("CaldeNor.Prefs", FileCreationMode.Private).Edit ();
					editor.PutString ("alerts", result);
					editor.Commit ();
				}
			
			} catch (System.Exception e) {
				MondoAndroidHelper.LogException ("MondoAlertsHelper.FetchAlerts", e);
			}

			// Runs even after a failed request, so the last cached alerts stay usable offline.
			ParseAlerts ();

		}


		/// <summary>
		/// Rebuilds all_topics from the cached JSON object keyed by alert id, and hashtags with one
		/// list per alert. An empty or null JSON result leaves an empty map; a parse error clears
		/// the existing map. Without a registration key, all_topics is not touched here.
		/// </summary>
		public void ParseAlerts ()
		{
			Android.Content.ISharedPreferences prefs = Application.Context.GetSharedPreferences ("CaldeNor.Prefs", FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit ();
 
			string alerts = prefs.GetString ("alerts", "");
			string default_hashtags = prefs.GetString ("default_hashtags", "");
			string default_hashtags_setting = prefs.GetString ("hashtags", "");

			MondoAndroidHelper.LogDebug ("MondoAlertsHelper ParseAlerts " + alerts);


			if (app.RegistrationKey != "") {
				var settings = new Newtonsoft.Json.JsonSerializerSettings ();
			
				try {
					all_topics = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, AlertEntry>> (alerts, settings);
					if (all_topics == null) {
						all_topics = new Dictionary<string, AlertEntry> ();
					}
				} catch (System.Exception e) {
					MondoAndroidHelper.LogException ("MondoAlertsHelper.ParseAlerts", e);
					all_topics.Clear();
				}
			}

			MondoAndroidHelper.LogDebug ("MondoAlertsHelper ParseAlerts all_topics " + Newtonsoft.Json.JsonConvert.SerializeObject (all_topics));

			hashtags = new Hashtable ();
			// Each alert's hashtags array is copied into a new list, so later edits to hashtags do
			// not change the AlertEntry arrays.
			foreach (KeyValuePair<string,AlertEntry> entry in all_topics) {
				MondoAndroidHelper.LogDebug ("MondoAlertsHelper ParseAlerts " + entry.Key);
				hashtags [entry.Key] = new List<string> (all_topics [entry.Key].hashtags);
			}

		}


		/// <summary>
		/// Writes hashtags to preferences in a line format and, when upload is true, posts the same
		/// two strings. Each alert other than "0" becomes its id and tags, each followed by "|";
		/// the "0" entry's tags go to the default string and its line holds only "0|". Example:
		/// {"12": [news, "", sport], "0": [tech]} gives lines "12|news|sport|" and "0|", and
		/// defaults "tech|"; line order follows Hashtable enumeration, which is not defined.
		/// </summary>
		public void SaveHashtags (bool upload)
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper SaveHashtags ");

			List<String> hash_tags;
			Hashtable defaults = new Hashtable ();

			StringBuilder tagsBuilder = new StringBuilder ("");
			StringBuilder defaultBuilder = new StringBuilder ("");

			// Keys are copied to a list first because the loop writes back into hashtags.
			foreach (string alert_id in hashtags.Keys.Cast<string> ().ToList ()) {
				MondoAndroidHelper.LogDebug ("MondoAlertsHelper SaveHashtags alert_id" + alert_id);
				hash_tags = (List<string>)hashtags [alert_id];
				tagsBuilder.Append (alert_id + "|");
				for (int i = 0; i < hash_tags.Count; i++) {
					// Empty tags are skipped, so they add no extra "|" to the output.
					if (hash_tags [i] != "") { 
						if (alert_id != "0") { 
							tagsBuilder.Append (hash_tags [i]);
							tagsBuilder.Append ("|");
						} else {
							defaults [hash_tags [i]] = 1;
							defaultBuilder.Append (hash_tags [i]);
							defaultBuilder.Append ("|");
						}
					}
				}	
				hashtags [alert_id] = hash_tags;
				tagsBuilder.Append ("\n");
			}

			MondoAndroidHelper.LogDebug ("MondoAlertsHelper SaveHashtags default " + defaultBuilder.ToString ());
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper SaveHashtags alerts " + tagsBuilder.ToString ());


			Android.Content.ISharedPreferences prefs = Application.Context.GetSharedPreferences ("CaldeNor.Prefs", FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit ();
			editor.PutString ("default_hashtags", defaultBuilder.ToString ());
			editor.PutString ("hashtags", tagsBuilder.ToString ());
			editor.Commit ();


			if (upload) {
				try {
					string url = "https://www.videotopics.example/cgi-bin/search_notification.cgi";
					// Both strings are URL-encoded into the form body; the reply is only logged,
					// and exceptions are logged and dropped.
					string strParams = "id=" + app.RegistrationKey + "&hashtags_string=" + HttpUtility.UrlEncode (tagsBuilder.ToString ()) + "&default_hashtags=" + HttpUtility.UrlEncode (defaultBuilder.ToString ());
					MondoHTTPRequest request = new MondoHTTPRequest ();
					string result = request.SendHTTPPost (url, strParams);

					MondoAndroidHelper.LogDebug ("URL:" + url);
					MondoAndroidHelper.LogDebug ("Parameters:" + strParams);
					MondoAndroidHelper.LogDebug ("Repsonse:" + result);
				} catch (System.Exception e) {
					MondoAndroidHelper.LogException ("MondoAlertsHelper.FetchAlerts", e);
				}
			}

			MondoAndroidHelper.LogDebug ("MondoAlertsHelper SaveHashtags done");

		}



		/// <summary>
		/// Toggles between the suggestion picker and the entry form based on the picker's current
		/// visibility; opening the picker also clears the error message.
		/// </summary>
		public void  OpenTopicList ()
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper OpenTopicList");
			LinearLayout topicEntryForm = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicEntryForm);
			LinearLayout topicTopicsForm = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicTopicsForm);
			if (topicTopicsForm.Visibility == ViewStates.Gone) {
				MondoAndroidHelper.LogDebug ("MondoAlertsHelper OpenTopicList open picker");
				topicTopicsForm.Visibility = ViewStates.Visible;
				topicEntryForm.Visibility = ViewStates.Gone;
				TopicError = string.Empty;
			} else {
				MondoAndroidHelper.LogDebug ("MondoAlertsHelper OpenTopicList close picker");
				topicTopicsForm.Visibility = ViewStates.Gone;
				topicEntryForm.Visibility = ViewStates.Visible;
			}
		}


		/// <summary>
		/// Sets both switch images from the default flags; the flags, not current_topic, decide
		/// what is shown.
		/// </summary>
		public void SetEmailAndNotificationButtons ()
		{
			ImageView topicEmailButtonImage = mPlayerActivity.FindViewById<ImageView> (Resource.Id.topicEmailButtonImage);
			ImageView topicNotificationButtonImage = mPlayerActivity.FindViewById<ImageView> (Resource.Id.topicNotificationButtonImage);

			if (defaultAllowEmail) {
				topicEmailButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_on);
			} else {
				topicEmailButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_off);
			}
			if (defaultAllowNotification) {
				topicNotificationButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_on);
			} else {
				topicNotificationButtonImage.SetImageResource (Resource.Drawable.user_setting_switch_off);
			}
		}




		/// TOPICS AND KEYWORDS

		public void DrawTopicList ()
		{
			// Rebuilds the suggestion list from scratch on each call, merging suggestions with the
			// chosen keywords so chosen ones appear even when not suggested.
			LinearLayout topicList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicList);
			topicList.RemoveAllViews ();

			// Suggestions come URL-encoded; keywords hold the decoded form, so both are compared decoded.
			List<string> allKeywords = new List<string> (suggested_topics.Split (line_separators).Select (s => HttpUtility.UrlDecode (s)));
 			// Sorting puts equal strings next to each other, so comparing with the last shown
 			// entry removes duplicates; blank lines, such as the empty item between "\r" and "\n",
 			// are skipped. Example: lines "b", "a", "" plus keyword "a" sort to "", "a", "a", "b"
 			// and draw a and b, with a marked.
 			allKeywords.AddRange (keywords);
			allKeywords.Sort ();
			string last_keyword = "";
			for (int i = 0; i < allKeywords.Count; i++) {
				if (allKeywords [i].Trim ().Length > 0 && allKeywords [i] != last_keyword) {
					last_keyword = allKeywords [i];
					bool selected = false;
					if (keywords.Contains (allKeywords [i])) {
						selected = true;
					}
					AddTopic (allKeywords [i], selected);
				}
			}
			allKeywords.Sort ();
		}


		/// <summary>
		/// Adds one suggestion row; the title is upper-cased for display, so the original text is
		/// kept on the view tag and used on click. The mark shows × for a chosen keyword and +
		/// otherwise, and a click toggles the keyword.
		/// </summary>
		private void AddTopic (string search_terms, bool is_selected)
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper AddTopic adding  " + search_terms);

			LinearLayout topicList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicList);

			LinearLayout view = mPlayerActivity.LayoutInflater.Inflate (Resource.Layout.topic_list_item, null, false) as LinearLayout;

			var layoutParams = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

			TextView topicListItemTitle = view.FindViewById<TextView> (Resource.Id.topicListItemTitle);
			TextView topicListPlusMinus = view.FindViewById<TextView> (Resource.Id.topicListPlusMinus);
			topicListItemTitle.Text = search_terms.ToUpper ();
			topicListItemTitle.Typeface = app.main_font;

			if (is_selected) {
				topicListPlusMinus.Text = "×";
			} else {
				topicListPlusMinus.Text = "+";
			}

			ViewHolder holder = new ViewHolder ();
			holder.search_terms = search_terms;
			view.SetTag (Resource.Id.listview_item_title, holder);


			view.Clickable = true;
			view.Click += delegate(object sender, EventArgs e) {
				View clickedView = sender as View;
				ViewHolder clickedHolder = (ViewHolder)clickedView.GetTag (Resource.Id.listview_item_title);
				MondoAndroidHelper.LogDebug ("MondoAlertsHelper AddTopic click  " + clickedHolder.search_terms);
				TextView clickedTopicListPlusMinus = clickedView.FindViewById<TextView> (Resource.Id.topicListPlusMinus);
				// Both branches end in a full DrawTopicList that replaces this row, so the mark
				// set here shows only until then.
				if (keywords.Contains (clickedHolder.search_terms)) {
					RemoveKeywordItem (clickedHolder.search_terms);
					clickedTopicListPlusMinus.Text = "+";
				} else {
					if(AddKeyword (clickedHolder.search_terms)){
						clickedTopicListPlusMinus.Text = "×";
					}
				}

			};

			topicList.AddView (view, layoutParams);
			topicList.RequestLayout ();

		}

		/// <summary>
		/// Adds non-blank text once (exact, case-sensitive match), clears the error and the entry
		/// field, redraws both lists and hides the keyboard. It does not enforce max_keyword_count;
		/// that limit is checked on save. Returns false only for blank text.
		/// </summary>
		private bool AddKeyword (string text)
		{
			EditText topicKeywordEntry = mPlayerActivity.FindViewById<EditText> (Resource.Id.topicKeywordEntry);
			if (text.Trim () == "") {
				return false;
			}
			TopicError = string.Empty;

			if (!keywords.Contains (text)) {
				keywords.Add (text);
			}

			DrawAllKeywords ();
			DrawTopicList ();

			topicKeywordEntry.Text = "";

			InputMethodManager imm = (InputMethodManager) mPlayerActivity.GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(topicKeywordEntry.WindowToken, 0);
			return true;
		}

		/// <summary>
		/// Rebuilds the chosen-keyword chips row by row, sets the create button's look, and copies
		/// keywords into current_topic.search_terms; does nothing while current_topic is null.
		/// </summary>
		public void DrawAllKeywords ()
		{
			if (current_topic == null) {
				return;
			}

			LinearLayout topicKeywordList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicKeywordList);
			topicKeywordList.RemoveAllViews ();

			// Starts with one empty row because AddKeywordItem appends to the last child of the
			// list.
			AddKeywordRow ();

			for (int currentPos = 0; currentPos < keywords.Count (); currentPos++) {
				AddKeywordItem (keywords [currentPos]);
 			}

			Button topicCreateButton = mPlayerActivity.FindViewById<Button> (Resource.Id.topicCreateButton);

			// The create button looks active at exactly max_keyword_count keywords during
			// registration (3) and at one or more otherwise; this only changes its look, not
			// whether it can be tapped.
			if((from_registration && keywords.Count() == max_keyword_count) || (!from_registration && keywords.Count() > 0) ) { 
				topicCreateButton.SetBackgroundResource(Resource.Drawable.control_blue_selector);
				topicCreateButton.SetTextColor(Android.Graphics.Color.ParseColor("#ffffffff"));
			}else{
				topicCreateButton.SetBackgroundResource(Resource.Drawable.control_empty_selector);
				topicCreateButton.SetTextColor(Android.Graphics.Color.ParseColor("#65cdc4"));
			}	


			// Save current topic
			if (keywords != null) {
				// Keeps the alert's terms in step with keywords; SaveCurrentAlert relies on this
				// copy.
				current_topic.search_terms = keywords.ToArray ();
			}

		}			
			
		/// <summary>
		/// Appends an empty row; a new LinearLayout lays out its children horizontally by default,
		/// so chips line up across the row.
		/// </summary>
		private void AddKeywordRow ()
		{
			LinearLayout topicKeywordList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicKeywordList);
			LinearLayout topicKeywordListRow = new LinearLayout (app);

			var rowLayoutParams = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			topicKeywordList.AddView (topicKeywordListRow, rowLayoutParams);
 			topicKeywordListRow.RequestLayout ();
		}

		/// <summary>
		/// Adds a chip that removes its keyword when tapped, wrapping like flowing text: if the
		/// last row's measured width plus the chip's width exceeds the form width, a new row is
		/// started. Example: a 280-wide row and a 120-wide chip in a 360-wide form go to a new row.
		/// </summary>
		private void AddKeywordItem (string keyword)
		{
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper AddKeywordItem adding  " + keyword);

 			LinearLayout topicKeywordList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicKeywordList);
			LinearLayout topicKeywordListForm = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicKeywordListForm);
			LinearLayout view = mPlayerActivity.LayoutInflater.Inflate (Resource.Layout.topic_entry_topickeyword, null, false) as LinearLayout;

			var layoutParams = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

 			TextView topicKeywordTitle = view.FindViewById<TextView> (Resource.Id.topicKeywordTitle);
			topicKeywordTitle.Typeface = app.main_bold_font;
			topicKeywordTitle.Text = keyword.ToUpper();

			ViewHolder holder = new ViewHolder ();
			holder.search_terms = keyword;
			view.SetTag (Resource.Id.listview_item_title, holder);

			TextView topicKeywordRemoveButton = view.FindViewById<TextView> (Resource.Id.topicKeywordRemoveButton);
			topicKeywordRemoveButton.Typeface = app.main_font;

			view.Clickable = true;
			view.Click += delegate(object sender, EventArgs e) {
				View clickedView = sender as View;
				ViewHolder clickedHolder = (ViewHolder)clickedView.GetTag (Resource.Id.listview_item_title);
				RemoveKeywordItem (clickedHolder.search_terms);
				MondoAndroidHelper.LogDebug ("MondoAlertsHelper remove topic keyword");

			};
 			LinearLayout keywordRow = (LinearLayout) topicKeywordList.GetChildAt (topicKeywordList.ChildCount - 1);
			keywordRow.Measure (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			view.Measure (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			topicKeywordListForm.Measure (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper keywordRow width: " + keywordRow.MeasuredWidth + " object width: " + view.MeasuredWidth + " screen: " + topicKeywordListForm.MeasuredWidth);
			if (keywordRow.MeasuredWidth + view.MeasuredWidth > topicKeywordListForm.MeasuredWidth) {
				AddKeywordRow ();
				keywordRow = (LinearLayout) topicKeywordList.GetChildAt (topicKeywordList.ChildCount - 1);
				keywordRow.Measure (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			}
			

			keywordRow.AddView (view, layoutParams);
			keywordRow.RequestLayout ();

		}

		/// <summary>
		/// Removes the first exact match, if any, and redraws both lists, which also updates
		/// current_topic.search_terms.
		/// </summary>
		public void RemoveKeywordItem (string keyword)
		{
			keywords.Remove (keyword);
			DrawAllKeywords ();
			DrawTopicList ();
		}




		//SCHEDULES

		private void AddSchedule ()
		{
			// Appends a schedule at hour 8 in the device time zone, keeping at most
			// max_keyword_count schedules, then redraws; the array is rebuilt through a list
			// because arrays cannot grow.
			if (current_topic.schedules.Count () >= max_keyword_count) {
				return;
			}

			AlertSchedule aNewSchedule = new AlertSchedule ();
			aNewSchedule.hour = 8;
			aNewSchedule.timezone = Java.Util.TimeZone.Default.ID;
			// RawOffset is in milliseconds and excludes daylight saving; dividing by 1000 gives
			// seconds, so 3600000 for one hour ahead becomes 3600.
			aNewSchedule.offset = Convert.ToInt32 (Math.Round ((Java.Util.TimeZone.Default.RawOffset / 1000.0f)));

			var schedules = new List<AlertSchedule> ();

			for (int i = 0; i < current_topic.schedules.Count (); i++) {
				schedules.Add (current_topic.schedules [i]);
			}

			schedules.Add (aNewSchedule);
			current_topic.schedules = schedules.ToArray ();

			DrawAllSchedules ();
		}


		private void DrawAllSchedules ()
		{
			// Clears both containers and redraws every schedule with its index, marking the last
			// one so it can get the add link.
			LinearLayout topicSchedulesList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicScheduleList);
			topicSchedulesList.RemoveAllViews ();

			LinearLayout topicStationList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicStationList);
			topicStationList.RemoveAllViews ();

			for (int currentPos = 0; currentPos < current_topic.schedules.Count (); currentPos++) {
				AddScheduleItem (current_topic.schedules [currentPos], currentPos, currentPos == current_topic.schedules.Count () - 1);
			}
		}


		private void AddScheduleItem (AlertSchedule item, int counter, bool last)
		{
			// Builds one schedule row; indices and tags are reset on each redraw, so handlers
			// refer to current array positions. Rows 0 and 1 go into the schedule list and later
			// rows into the station list.
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper Adding schedule item " + item.hour + " - " + item.timezone + " - " + counter);

			LinearLayout topicSchedulesList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicScheduleList);
			LinearLayout topicStationList = mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.topicStationList);
			LinearLayout view = mPlayerActivity.LayoutInflater.Inflate (Resource.Layout.topic_entry_topicschedule, topicSchedulesList, false) as LinearLayout;

			var layoutParams = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

			TextView topicScheduleAndText = view.FindViewById<TextView> (Resource.Id.topicScheduleAndText);
			topicScheduleAndText.Typeface = app.main_font;

			Spinner topicScheduleHour = view.FindViewById<Spinner> (Resource.Id.topicScheduleHour);
			topicScheduleHour.SetTag (Resource.Id.listview_item_title, counter);

			ArrayAdapter hours_adapter = ArrayAdapter.CreateFromResource (app, Resource.Array.hours_array, Resource.Layout.spinner_item_white);
			hours_adapter.SetDropDownViewResource(Resource.Layout.spinner_item_white);
			topicScheduleHour.Adapter = hours_adapter;
			// The spinner position is the hour itself: hour 8 selects item 8, and a selection
			// stores e.Position back into that schedule.
			topicScheduleHour.SetSelection (item.hour);
			topicScheduleHour.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
				var position = (int)topicScheduleHour.GetTag (Resource.Id.listview_item_title);
				current_topic.schedules [position].hour = e.Position;
			};

			view.SetTag (Resource.Id.listview_item_title, counter);
			ImageButton topicScheduleDelete = view.FindViewById<ImageButton> (Resource.Id.topicScheduleDelete);
			topicScheduleAndText.SetTag(Resource.Id.listview_item_title, counter);
			topicScheduleDelete.SetTag (Resource.Id.listview_item_title, counter);

			// The last row offers "and" to add another schedule, except at index 2, where it shows
			// delete instead; every other row shows delete. Example: with three schedules, rows 0,
			// 1 and the last row 2 all show delete.
			if (last && counter != 2) {
				topicScheduleDelete.Visibility = ViewStates.Gone;
				topicScheduleAndText.Visibility = ViewStates.Visible;
				topicScheduleAndText.Clickable = true;
				topicScheduleAndText.Click += (object sender, EventArgs e) => {
					AddSchedule ();
				};
			} else {
				topicScheduleDelete.Visibility = ViewStates.Visible;
				topicScheduleAndText.Visibility = ViewStates.Gone;
				topicScheduleDelete.Clickable = true;
				topicScheduleDelete.Click += (object sender, EventArgs e) => {
					var position = (int)topicScheduleDelete.GetTag (Resource.Id.listview_item_title);
					RemoveSchedule (position);
				};
			}

			if (counter < 2) {
				topicSchedulesList.AddView (view, layoutParams);
			} else {
				topicStationList.AddView (view, layoutParams);
			}
		}

		private void RemoveSchedule (int counter)
		{
			// Removes the schedule at the given index by copying the others into a new array, then
			// redraws so later rows get shifted indices. A sole schedule is drawn with the add
			// link and no delete, so this path always leaves at least one.
			MondoAndroidHelper.LogDebug ("MondoAlertsHelper Removing schedule item " + counter + " - " + current_topic.schedules [counter].timezone);

			var schedules = new List<AlertSchedule> ();

			for (int i = 0; i < current_topic.schedules.Count (); i++) {
				if (i != counter) {
					schedules.Add (current_topic.schedules [i]);
				}
			}

			current_topic.schedules = schedules.ToArray ();

			DrawAllSchedules ();
		}


	}

}
