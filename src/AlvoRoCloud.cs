/*
 * Keeps the state and wiring of the tag cloud screen: the views it finds in the player activity,
 * the lists behind the feed, project, campaign and schedule pickers, and the posts held in a
 * Hashtable with an approved flag. initializeTagCloud must run before the other methods, since
 * they read the activity and views it stores. Its first run also reads preferences, creates the
 * alerts helper and the autopilot, and attaches the click handlers; the helpers' finish events
 * reopen the cloud through the GUI controls and redraw it with a filter number. FetchServices
 * posts the registration key to the server and turns the JSON reply into BulkSubmitsettings, and
 * SaveSubmitFields posts fields[0] back to the same address. Scroll events from both scroll views
 * only reset the UI timeout.
 */
using System;

using Android.Graphics;
using System.Collections.Generic;
using System.Collections;
using Android.Widget;
using Android.Views;
using Android.App;
using Apmem;
using Android.Content;
using Android.Util;
using com.alvoro.caldenor;
using Android.OS;
using Android.Text;
using Java.Security;
using Java.Security.Cert;
using Javax.Net.Ssl;
using Java.IO;
using Android.Text.Format;
using Android.Graphics.Drawables;
using Android.Support.V4.Graphics.Drawable;
using static ElbeRel.WebViewClientGuiControls;
using Flurl.Http;
using Flurl.Http.Configuration;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using static ElbeRel.MondoAlertsHelper;
using System.Timers;
using Java.Lang;

namespace ElbeRel
{
    partial class AlvoRoCloud : ObservableHorizontalScrollView.OnScrollListener, ObservableVerticalScrollView.OnScrollListener
    {
        /// <summary>
        /// Runs at construction and casts the application context, so the application object must
        /// be an CaldeNorApp or creating this class throws InvalidCastException.
        /// </summary>
        CaldeNorApp mContext = (CaldeNorApp)Android.App.Application.Context;
        /// <summary>
        /// Created on the first initializeTagCloud call; its OnTopicsFinished handler reopens the
        /// cloud and draws filter 3, the number the alerts tab button also passes.
        /// </summary>
        public MondoAlertsHelper mAlertsHelper;
        private System.Timers.Timer mTimerUISetupTimeout;
        private bool interface_timeout = false;
        /// <summary>
        /// Every FindViewById goes through this activity, and it survives between opens because
        /// initializeTagCloud replaces it only when given a view whose Context is an Activity.
        /// </summary>
        public Activity mPlayerActivity;

        private LinearLayout carouselLayout = null;
        private FrameLayout tagCloudLayout = null;
        public LinearLayout tagCloudTopSectionLayout = null;
        public LinearLayout tagCloudTagCloudLayout = null;
        public WebViewClientGuiControls mWebViewClientGui = null;
        public LinearLayout tagCloudScrollContainer = null;
        private LinearLayout tagCloudObjectLayout = null;
        private ObservableHorizontalScrollView tagCloudScrollView = null;
        private List<TagCloudEntry> tag_items = new List<TagCloudEntry>();
        public ObservableVerticalScrollView tagCloudScrollViewVertical = null;
        /// <summary>
        /// Set back to null by EraseTagCloud together with both scroll views, so code that reads
        /// these after an erase sees null until they are built again.
        /// </summary>
        public LinearLayout[] scroll_rows = null;
        public int row_count = 3;
        public FlowLayout vertical_scroll_container = null;
        private TextView tagCloudSearchBox = null;
        private List<string> favourites;
        private int post_approved_order = 1000;
        private int post_approved_count = 0;
        private bool show_approved = false;
        /// <summary>
        /// Holds Post values under string ids; CleanTweets casts every value to Post, so storing
        /// any other type here would make it throw InvalidCastException.
        /// </summary>
        public Hashtable posts = new Hashtable();
        /// <summary>
        /// An empty string means no post is current, and CleanTweets puts it back to empty.
        /// </summary>
        public string current_post_id = "";

        private LinearLayout tagCloudEditPage = null;
        private LinearLayout tagCloudEditLayout = null;
        private EditText tagCloudEditEntry = null;
        private ImageView tagCloudEditOverlay = null;
        /// <summary>
        /// The Click handlers OpenEditScreen and AddExcludeDomainsItem attached last, removed
        /// before they attach new ones.
        /// </summary>
        private EventHandler tagCloudEditOverlayClick = null;
        private EventHandler tagCloudEditPageClick = null;
        private EventHandler scrollContainerClick = null;
        private LinearLayout tagCloudEditEditLayout = null;
        private TextView tagCloudEditEntryCounter = null;

        private LinearLayout tagCloudEditHashtagList = null;
        private ScrollView tagCloudEditHashtagScroll = null;

        private List<string> newHashtags = new List<string>();
        private List<string> allHashtags = new List<string>();

        /// <summary>
        /// Null until FetchServices first runs and never null afterwards, but fields can still be
        /// empty, in which case SaveSubmitFields throws on fields[0] inside its try and only logs
        /// it.
        /// </summary>
        public BulkSubmitsettings bulkSubmitSettings = null;
        /// <summary>
        /// Also serves as the first-run marker: once it is set, initializeTagCloud returns right
        /// after finding the views.
        /// </summary>
        private Autopilot mAutopilot = null;
        private JArray categories = new JArray();
        private JArray excluded_domains = new JArray();


        public int overall_width = 0;
        public int overall_height = 0;
        private int selected_day;
        /// <summary>
        /// FetchServices and SaveSubmitFields both post here; the form field get_services or
        /// save_fields tells the two requests apart.
        /// </summary>
        private string bulk_submit_url = "https://www.media-host.example/cgi-bin/bulk_submit_dogfood.cgi";
        /// <summary>
        /// Index 0 is Sunday through 6 for Saturday, the same numbering as System.DayOfWeek, so
        /// (int)date.DayOfWeek indexes it directly; selected_schedule_days uses the same seven
        /// slots and starts all zero.
        /// </summary>
        private string[] day_of_week = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        private int[] selected_schedule_days = { 0, 0, 0, 0, 0, 0, 0 };

        private string[] schedule_entry_hours;
        private string[] schedule_entry_minutes;
        private bool editting_feed = false;
        private bool editting_project = false;
        private int current_schedule_day = 0;
        private int current_schedule_item = 0;
        private Char[] record_separators = { ',' };
        /// <summary>
        /// With both '\n' and '\r' as separators, a "\r\n" pair split by string.Split yields an
        /// empty piece between them unless empty entries are removed.
        /// </summary>
        private Char[] line_separators = { '\n', '\r' };
        public Char[] item_separators = { '|' };
        private Char[] hashtag_separators = { ' ' };
        /// <summary>
        /// Read from the showSearchPopup preference on the first initializeTagCloud call, 0 when
        /// the key is missing.
        /// </summary>
        private int show_search_popup_setting = 0;

        private bool editting_campaign = false;


        public List<string> feed_titles = new List<string>();

        private List<string> project_titles = new List<string>();
        private List<string> project_start_dates = new List<string>();
        /// <summary>
        /// Fixed when the object is created; DateTime.Now already has local kind, so ToLocalTime
        /// returns the same time.
        /// </summary>
        private DateTime current_start_date = DateTime.Now.ToLocalTime();

        public List<string> campaign_titles = new List<string>();
        private List<string> schedule_titles = new List<string>();

        private List<Schedules> schedules_list = new List<Schedules>();
        private List<string> current_schedule_start_date = new List<string>();
        private Schedules current_schedule = null;
        private List<int> current_schedule_hours = new List<int>();
        private List<int> current_schedule_minutes = new List<int>();
        private bool schedule_option_selected = false;
        public bool is_landscape = false;
        public bool option_schedule_checked = false;
        private int padding = 0;
        public int vertical_padding = 0;
        /// <summary>
        /// Starts at -1, outside the 0 to 4 range the five tab buttons pass to DrawTagCloud.
        /// </summary>
        public int cur_filter = -1;

        public List<bool> buffer_profile_select = new List<bool>();
        public List<string> buffer_profile_ids = new List<string>();

        public List<bool> spredfast_profile_select = new List<bool>();
        public List<string> spredfast_profile_ids = new List<string>();
        public List<SpredfastCompany> spredfast_companies = new List<SpredfastCompany>();
        public List<SpredfastInitiative> spredfast_initiatives = new List<SpredfastInitiative>();
        public List<int> spredfast_intitiative_indexes = new List<int>();
        public List<SpredfastAccount> spredfast_accounts = new List<SpredfastAccount>();
        public string spredfast_company_id = "";
        public string spredfast_initiative_id = "";

        private bool DoDrawTagCloud_flag = false;

        private int confirm_delete_type = -1;
        private int confirm_delete_position = -1;
        private bool drawing_profiles = false;
        private bool sending_share = false;

        /// <summary>
        /// Field initializers, including the cast of the application context, run before this body,
        /// so a failed cast throws before the log line.
        /// </summary>
        public AlvoRoCloud()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud instanced");
        }

        /// <summary>
        /// Drops the scroll views and rows and empties the container, so the next draw has to build
        /// them anew; tagCloudScrollContainer itself is kept and must have been set by
        /// initializeTagCloud.
        /// </summary>
        public void EraseTagCloud()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud erased");
            tagCloudScrollView = null;
            tagCloudScrollViewVertical = null;
            tagCloudObjectLayout = null;
            scroll_rows = null;
            tagCloudScrollContainer.RemoveAllViews();
            // Asks for a new layout pass so the emptied container is measured again.
            tagCloudScrollContainer.RequestLayout();

        }

        public void CloseTagCloud()
        {
            mWebViewClientGui.CloseUI();

        }

        /// <summary>
        /// Runs on every open: finds the views the fields hold. The first run also creates the
        /// autopilot and alerts helpers and wires the controls, so opening again stacks nothing.
        /// </summary>
        public void initializeTagCloud(WebViewClientGuiControls guicontrol, View view)
        {
            // Replaced on every call, so later callbacks such as the timeout updates go to the
            // latest controls object.
            mWebViewClientGui = guicontrol;
            // view is null when coming back from another screen; the activity found before is kept.
            if (view != null && view.Context is Activity)
            {
                mPlayerActivity = (Activity)view.Context;
            }
            // These lookups repeat on every call, so the fields point at the views of the activity
            // just stored even when the early return below is taken.
            tagCloudLayout = mPlayerActivity.FindViewById<FrameLayout>(Resource.Id.tagCloudLayout);
            carouselLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.carouselLayout);
            tagCloudTopSectionLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudTopSectionLayout);
            tagCloudTagCloudLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudTagCloudLayout);
            tagCloudScrollContainer = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_scroll_container);
            tagCloudSearchBox = mPlayerActivity.FindViewById<TextView>(Resource.Id.tagCloudSearchBox);
            tagCloudEditPage = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudEditPage);
            tagCloudEditLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudEditLayout);
            tagCloudEditEntry = mPlayerActivity.FindViewById<EditText>(Resource.Id.tagCloudEditEntry);
            tagCloudEditOverlay = mPlayerActivity.FindViewById<ImageView>(Resource.Id.tagCloudEditOverlay);
            tagCloudEditEditLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudEditEditLayout);
            tagCloudEditEntryCounter = mPlayerActivity.FindViewById<TextView>(Resource.Id.tagCloudEditEntryCounter);
            if (mAutopilot != null)
            {
                return;
            }

            // Missing keys fall back to 0 and false, so a fresh install starts with the popup
            // setting 0 and the schedule option unchecked.
            var prefs = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            show_search_popup_setting = prefs.GetInt("showSearchPopup", 0);
            option_schedule_checked = prefs.GetBoolean("option_schedule_checked", false);
            LoadSaveApprovedPosts();

            mAlertsHelper = new MondoAlertsHelper(mPlayerActivity, false);
            mAlertsHelper.OnTopicsFinished += (sender, e) =>
            {
                mWebViewClientGui.OpenTagCloud(null, mWebViewClientGui.UiState);
                DrawTagCloud(3);
            };
            // The autopilot receives this object, so it can reach the public fields and lists
            // here.
            mAutopilot = new Autopilot(this);
            // A blank autopilot lets the shared feed, campaign and profile methods run before the
            // autopilot editor was ever opened.
            mAutopilot.ResetCurrentAutopilot();
            mAutopilot.OnAutopilotFinished += (sender, e) =>
            {
                // Hides the autopilot's outer layout before reopening the cloud with the current
                // UiState and drawing filter 4, the number the autopilots tab passes.
                mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.linearlayoutAutopilotOuter).Visibility = ViewStates.Gone;
                mWebViewClientGui.OpenTagCloud(null, mWebViewClientGui.UiState);
                DrawTagCloud(4);
            };

            int[] tabs = { Resource.Id.tagCloudTrending, Resource.Id.tagCloudFavorites, Resource.Id.tagCloudHomeHistory, Resource.Id.tagCloudAlertsButton, Resource.Id.tagCloudAutopilots };
            for (int i = 0; i < tabs.Length; i++)
            {
                // A copy per iteration is needed because the lambda captures a variable: capturing
                // i itself would share the single loop variable, and every tab would pass 5, its
                // value after the loop ends.
                int filter = i;
                mPlayerActivity.FindViewById<Button>(tabs[i]).Click += (sender, e) => { DrawTagCloud(filter); };
            }
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudSearchButton).Click += (sender, e) => { show_search_popup(); };
            // The search button and the search box's editor action both open the same popup.
            mPlayerActivity.FindViewById<EditText>(Resource.Id.tagCloudSearchBox).EditorAction += (sender, e) => { show_search_popup(); };
            mPlayerActivity.FindViewById<Button>(Resource.Id.search_popup_button).Click += (sender, e) => { hide_search_popup(); };
            // The undo button passes true and the normal search button false to the same toggle.
            mPlayerActivity.FindViewById<Button>(Resource.Id.easy_search_undo).Click += (sender, e) => { toggleEasySearch(true); };
            mPlayerActivity.FindViewById<Button>(Resource.Id.normal_search).Click += (sender, e) => { toggleEasySearch(false); };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudExcludeDomainButton).Click += (sender, e) => { AddExcludedDomain(); };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudOptionClearHistoryButton).Click += (sender, e) =>
            {
                // Updates this screen's history state first, then has the GUI controls clear the
                // stored history.
                UpdateHistoryClear();
                mWebViewClientGui.ClearHistory();
            };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudOptionChangeEmailButton).Click += (sender, e) =>
            {
                // Records the change-email screen as current before swapping the options box for
                // the matte layout that holds the entry form.
                mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.changeemail;
                mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_change_email_box).Visibility = ViewStates.Gone;
                mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_change_email_matte_layout).Visibility = ViewStates.Visible;
            };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudOptionChangeEmailSubmitButton).Click += (sender, e) =>
            {
                // The typed address is trimmed before it is sent, and the form closes right after
                // the call returns.
                mWebViewClientGui.ChangeEmailAddress(mPlayerActivity.FindViewById<EditText>(Resource.Id.tagCloudOptionChangeEmailText).Text.Trim());
                CloseChangeEmail();
            };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudSubmitUrlSend).Click += (sender, e) =>
            {
                // The URL text is trimmed of surrounding spaces before SubmitURL gets it.
                SubmitURL(mPlayerActivity.FindViewById<EditText>(Resource.Id.tagCloudSubmitUrlText).Text.Trim());
            };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudEditSubmitButton).Click += (sender, e) =>
            {
                // FetchServices completes before ShowEditPostSubmission(1) runs, so the form reads
                // the settings just fetched and bulkSubmitSettings is not null.
                FetchServices();
                ShowEditPostSubmission(1);
            };
            mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudEditAproveButton).Click += (sender, e) => { ReopenEditScreen(true); };
            // With several entries the form shows only the header with the current choice; a tap
            // opens the list in its place, as the autopilot's current feed does.
            int[,] pickers = { { Resource.Id.submitFeedHeader, Resource.Id.submitFeedList }, { Resource.Id.submitProjectHeader, Resource.Id.submitProjectList },
                { Resource.Id.submitCampaignHeader, Resource.Id.submitCampaignList }, { Resource.Id.submitScheduleListHeader, Resource.Id.submitScheduleList } };
            // GetLength(0) is the number of header and list pairs, 4 here; header and list are
            // declared inside the loop body, so each Click lambda keeps its own pair.
            for (int i = 0; i < pickers.GetLength(0); i++)
            {
                LinearLayout header = mPlayerActivity.FindViewById<LinearLayout>(pickers[i, 0]);
                LinearLayout list = mPlayerActivity.FindViewById<LinearLayout>(pickers[i, 1]);
                // LinearLayout is not clickable by default, so without this the header would not
                // react to taps.
                header.Clickable = true;
                header.Click += (sender, e) =>
                {
                    list.Visibility = ViewStates.Visible;
                    header.Visibility = ViewStates.Gone;
                };
            }
        }

        public void OnScrollChanged(ObservableHorizontalScrollView view)
        {
            // Either scroll direction only pushes back the UI timeout for the tag cloud layout;
            // the two overloads do the same thing.
            mWebViewClientGui.updateUITimeout(tagCloudLayout);
        }

        public void OnScrollChanged(ObservableVerticalScrollView view)
        {
            mWebViewClientGui.updateUITimeout(tagCloudLayout);
        }

        /// <summary>
        /// Reads the submission services and the saved fields from the server. bulkSubmitSettings
        /// is never left null, so callers can read its arrays.
        /// </summary>
        public void FetchServices()
        {
            try
            {
                MondoHTTPRequest mhttp = new MondoHTTPRequest();
                string response = mhttp.SendHTTPPost(bulk_submit_url, "id=" + mContext.RegistrationKey + "&get_services=1");
                MondoAndroidHelper.LogDebug("FetchServices Response:" + response);
                // An empty reply or the text "1" leaves the earlier settings in place; any other
                // reply goes to the JSON parser, and a parse failure lands in the catch below.
                if (!string.IsNullOrEmpty(response) && response != "1")
                {
                    bulkSubmitSettings = JsonConvert.DeserializeObject<BulkSubmitsettings>(response);
                }
            }
            catch (System.Exception e)
            {
                MondoAndroidHelper.LogException("AlvoRoCloud FetchServices", e);
            }
            // Also reached after an exception, so even a failed request leaves empty arrays
            // instead of null.
            if (bulkSubmitSettings == null)
            {
                bulkSubmitSettings = new BulkSubmitsettings();
            }
        }

        /// <summary>
        /// Sends the chosen feeds, projects, campaigns and schedules (fields[0]) to the server.
        /// </summary>
        public void SaveSubmitFields()
        {
            try
            {
                // Only fields[0] is serialized, and URL-encoding the JSON keeps characters such as
                // & and = from breaking the form body.
                string post = "id=" + mContext.RegistrationKey + "&save_fields=" + System.Web.HttpUtility.UrlEncode(JsonConvert.SerializeObject(bulkSubmitSettings.fields[0]));
                MondoHTTPRequest mhttp = new MondoHTTPRequest();
                // The server's reply is only logged; nothing checks whether the save succeeded.
                MondoAndroidHelper.LogDebug("SaveSubmitFields Response:" + mhttp.SendHTTPPost(bulk_submit_url, post));
            }
            catch (System.Exception e)
            {
                MondoAndroidHelper.LogException("AlvoRoCloud SaveSubmitFields", e);
            }
        }

        public void ShowWPSlide()
        {
            // A long toast centered on screen; it only informs and changes no state.
            Toast toast = Toast.MakeText(mPlayerActivity, "Connect your WordPress site to CaldeNor before choosing WordPress", ToastLength.Long);
            toast.SetGravity(GravityFlags.Center, 0, 0);
            toast.Show();
        }

        /// <summary>
        /// A new search starts a new queue, so posts that were not approved are dropped.
        /// </summary>
        public void CleanTweets()
        {
            // The keys are copied into an ArrayList first because removing entries while
            // enumerating Hashtable.Keys directly throws InvalidOperationException.
            foreach (string key in new ArrayList(posts.Keys))
            {
                if (!((Post)posts[key]).approved)
                {
                    posts.Remove(key);
                }
            }
            current_post_id = "";
        }

        public void RedrawTopicKeywords()
        {
            // The autopilot exists only after the first initializeTagCloud call, so before that
            // this does nothing.
            if (mAutopilot != null) mAutopilot.DrawAllKeywords();
        }

        public class TagCloudEntry
        {
            public float score;
            public double age;
            public string search_terms;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so an instance can be held where Android expects a Java
        /// object, such as a view's Tag.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public string search_terms;
            public string alert_id;
        }

        /// <summary>
        /// Values of the posts table; approved decides whether CleanTweets keeps an entry.
        /// </summary>
        public class Post
        {
            public string alert_id { get; set; }
            public string search_terms { get; set; }
            public string media_id { get; set; }
            public string message { get; set; }
            public string url { get; set; }
            public bool approved { get; set; }
            public int id { get; set; }
            public int approved_order { get; set; }
            public List<string> hashtags { get; set; }
            public List<string> existing_hashtags { get; set; }
        }

        /// <summary>
        /// The arrays start empty, so when the server's JSON leaves out fields or services they
        /// stay empty rather than null; wp_fields has no default and stays null when absent.
        /// </summary>
        public class BulkSubmitsettings
        {
            public Fields[] fields = new Fields[0];
            public Service[] services = new Service[0];
            public WpFields wp_fields;
        }

        public class Service
        {
            public int service_id;
            public string service_name;
            public int service_flags;
        }

        public class Fields
        {
            public string feeds;
            public int default_feed;
            public int default_feed_filter;
            public string projects;
            public string project_start_dates;
            public int default_project;
            public string campaigns;
            public int default_campaign;
            public string schedules;
            public int default_schedule;
            public string schedule_entries;
            public int default_service;
        }

        public class WpFields
        {
            public WpUser[] user_list;
            public WpCategory[] category_list;
        }

        public class WpUser
        {
            public string user_id;
            public string name;
        }

        public class WpCategory
        {
            public string name;
            public string term_id;
        }

        public class Schedules
        {
        }

        public class SpredfastCompany
        {
            public string id;
            public string name;
            public string environment;
        }

        public class SpredfastInitiative
        {
            public string id;
            public string company_id;
            public string company_environment;
            public string name;
        }

        public class SpredfastAccount
        {
            public string id;
            public string company_id;
            public string initiative_id;
            public string name;
            public string service;
            public string accountType;
        }

    }
}
