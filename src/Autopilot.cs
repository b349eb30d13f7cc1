/*
 * Holds the state behind the autopilot features: the parent object passed to the constructor, the
 * keyword, domain, category and schedule collections, markers for a pending delete, and editing
 * flags. The constructor only stores the parent, so every other field starts at its declared value
 * or its type's default.
 */
using System;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Util;
using Android.Preferences;
using Android.App;
using Android.Text;
using Android.Text.Style;
using Android.Text.Method;
using Android.Runtime;
using Android.Webkit;
using Android.Media;
using Android.Database;
using Android.Provider;
using Java.Net;
using Android.Net;
using Android.Content.PM;
using Android.Hardware;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Android.Text.Format;
using Android.Net.Wifi;
using Android.Views.InputMethods;
using Android.Graphics.Drawables.Shapes;

namespace ElbeRel
{
    partial class Autopilot
    { 

        /// <summary>
        /// Cast of the application context fails at construction unless the running application is
        /// a CaldeNorApp.
        /// </summary>
        private CaldeNorApp mContext = (CaldeNorApp)Android.App.Application.Context;
        private AlvoRoCloud mAlvoRoCloud;

        /// <summary>
        /// Seven weekday names with Sunday at index 0 and Saturday at index 6, so an index from 0
        /// to 6 maps directly to a name; for example, 3 gives "Wed".
        /// </summary>
        private string[] day_string = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        const string autopilotListCGIUrl = "https://api.mediafeeds.example/cgi-bin/autopilot.cgi"; // without "?action=..."

        private Dictionary<string, int> autopilotIndex = new Dictionary<string, int>();

        public AutopilotEntry[] autopilotList;
        private bool initialized;
        public event EventHandler OnAutopilotFinished;

        private List<string> keywords = new List<string>();
        private List<string> domains = new List<string>();
        private JArray categories = new JArray();
        /// <summary>
        /// Each schedule row is an int array; the list starts empty rather than null.
        /// </summary>
        private List<int[]> schedule_entries = new List<int[]>();

        /// <summary>
        /// Both confirm_delete fields start at -1, which can never be a zero-based list position.
        /// </summary>
        private int confirm_delete_type = -1;
        private int confirm_delete_position = -1;

        private bool isAccountSubscribed;
        private bool isAccountTrial;

        private bool hasSeenSlide;

        private AutopilotEntry current_autopilot;

        private AutopilotHashtags hashtags;
        private AutopilotHashtagEntries temp_hashtags;
        private int temp_hashtag_id;

        private bool editing_feed = false;
        private bool editing_campaign = false;

        private bool drawing_profiles = false;
        private bool spredfast_pickers_wired = false;

        public Autopilot(AlvoRoCloud parent)
        {
            // Only the parent is stored here; autopilotList has no initializer, so it stays null
            // until something assigns it.
            mAlvoRoCloud = parent;
        }
    }
}
