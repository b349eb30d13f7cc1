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
using System.Json;
using Flurl.Http;
using Flurl.Http.Configuration;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using static ElbeRel.TelritroAlertsHelper;
using System.Web.Script.Serialization;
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
        public TelritroAlertsHelper mAlertsHelper;
        private System.Timers.Timer mTimerUISetupTimeout;
        private bool interface_timeout = false;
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
        /// One layout per row of the tag cloud. Set to null by EraseTagCloud, so code using it
        /// after an erase must expect null.
        /// </summary>
        public LinearLayout[] scroll_rows = null;
        public int row_count = 3;
        public FlowLayout vertical_scroll_container = null;
        private TextView tagCloudSearchBox = null;
        private List<string> favourites;
        private int post_approved_order = 1000;
        private int post_approved_count = 0;
        private bool show_approved = false;
        public Hashtable posts = new Hashtable();
        public string current_post_id = "";

        private LinearLayout tagCloudEditPage = null;
        private LinearLayout tagCloudEditLayout = null;
        private EditText tagCloudEditEntry = null;
        private ImageView tagCloudEditOverlay = null;
        private LinearLayout tagCloudEditEditLayout = null;
        private TextView tagCloudEditEntryCounter = null;

        private LinearLayout tagCloudEditHashtagList = null;
        private ScrollView tagCloudEditHashtagScroll = null;

        private List<string> newHashtags = new List<string>();
        private List<string> allHashtags = new List<string>();

        public BulkSubmitsettings bulkSubmitSettings = null;
        private Autopilot mAutopilot = null;
        private JArray categories = new JArray();
        private JArray excluded_domains = new JArray();


        public int overall_width = 0;
        public int overall_height = 0;
        private int selected_day;
        private string bulk_submit_url = "https://www.media-host.example/cgi-bin/bulk_submit_dogfood.cgi";
        private string[] day_of_week = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        /// <summary>
        /// One slot per day, in the same order as day_of_week. Index 0 is Sunday, which matches the
        /// numbering of System.DayOfWeek.
        /// </summary>
        private int[] selected_schedule_days = { 0, 0, 0, 0, 0, 0, 0 };

        private string[] schedule_entry_hours;
        private string[] schedule_entry_minutes;
        private bool editting_feed = false;
        private bool editting_project = false;
        private int current_schedule_day = 0;
        private int current_schedule_item = 0;
        /// <summary>
        /// Each separator array is passed to string splitting. Comma separates records, CR or LF
        /// separates lines, pipe separates items within a record, and a space separates hashtags.
        /// </summary>
        private Char[] record_separators = { ',' };
        private Char[] line_separators = { '\n', '\r' };
        public Char[] item_separators = { '|' };
        private Char[] hashtag_separators = { ' ' };
        private int show_search_popup_setting = 0;

        private bool editting_campaign = false;


        public List<string> feed_titles = new List<string>();

        private List<string> project_titles = new List<string>();
        private List<string> project_start_dates = new List<string>();
        /// <summary>
        /// DateTime.Now is already local time, so ToLocalTime leaves the value unchanged.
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
        public int cur_filter = -1;

        /// <summary>
        /// Parallel to buffer_profile_ids: the flag at index i selects the profile id at index i,
        /// so both lists must be added to and removed from together.
        /// </summary>
        public List<bool> buffer_profile_select = new List<bool>();
        public List<string> buffer_profile_ids = new List<string>();

        /// <summary>
        /// Parallel to spredfast_profile_ids by index, in the same way as the Buffer lists above.
        /// </summary>
        public List<bool> spredfast_profile_select = new List<bool>();
        public List<string> spredfast_profile_ids = new List<string>();
        public List<SpredfastCompany> spredfast_companies = new List<SpredfastCompany>();
        public List<SpredfastInitiative> spredfast_initiatives = new List<SpredfastInitiative>();
        public List<int> spredfast_intitiative_indexes = new List<int>();
        public List<SpredfastAccount> spredfast_accounts = new List<SpredfastAccount>();
        public string spredfast_company_id = "";
        public string spredfast_initiative_id = "";

        private bool DoDrawTagCloud_flag = false;

        /// <summary>
        /// -1 means no delete is waiting for confirmation. The type and the position are meant to
        /// be set together.
        /// </summary>
        private int confirm_delete_type = -1;
        private int confirm_delete_position = -1;
        private bool drawing_profiles = false;
        private bool sending_share = false;

        public AlvoRoCloud()
        {
            TelritroAndroidHelper.LogDebug("AlvoRoCloud instanced");
        }

        /// <summary>
        /// Drops the references to the scroll views, the object layout and the rows, then empties
        /// the shared container. The container itself stays, so the cloud can be drawn into it
        /// again.
        /// </summary>
        public void EraseTagCloud()
        {
            TelritroAndroidHelper.LogDebug("AlvoRoCloud erased");
            tagCloudScrollView = null;
            tagCloudScrollViewVertical = null;
            tagCloudObjectLayout = null;
            scroll_rows = null;
            // Needs tagCloudScrollContainer to be set already. If it is null, this line throws
            // NullReferenceException after the fields above have already been cleared.
            tagCloudScrollContainer.RemoveAllViews();
            // Asks for a layout pass so the empty container is shown straight away.
            tagCloudScrollContainer.RequestLayout();

        }

        /// <summary>
        /// Closing is passed on to the GUI controls object, so mWebViewClientGui must be assigned
        /// before this is called.
        /// </summary>
        public void CloseTagCloud()
        {
            mWebViewClientGui.CloseUI();

        }

    }
}
