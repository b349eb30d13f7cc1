/*
 * Loads one autopilot record into the editor screen and keeps the screen's chip lists (keywords,
 * excluded domains, WP categories) and its hashtag settings in step with fields shared across the
 * partial class. EditAutopilot picks where the record comes from: a JSON copy saved to shared
 * preferences before an authorization step, an existing entry in autopilotList, or a blank record
 * from ResetCurrentAutopilot. It then fills schedule_entries, keywords, domains, categories and
 * hashtags and redraws every section. ShowServiceFields shows or hides panels for the service
 * chosen in the spinner. Adding or removing a keyword also adds or removes the hashtags.search
 * entry at the same index, so the two lists stay the same length and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using ElbeRel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Android.Net;
using static Android.Webkit.WebSettings;

namespace ElbeRel
{
    partial class Autopilot
    {
        /// <summary>
        /// JSON-shaped autopilot record used both for the editor's current state and for the copy
        /// saved to preferences. Every value is a string, including on/off values such as
        /// feed_video_only and email_0 to email_6, which the editor treats as on only when they
        /// equal "1".
        /// </summary>
        public class AutopilotEntry
        {
            public string autopilot_id { get; set; }
            public string title { get; set; }
            /// <summary>
            /// Each element's day and hour are copied into schedule_entries as a two-item int array
            /// when the record is opened.
            /// </summary>
            public AutopilotSchedule[] schedule { get; set; }
            /// <summary>
            /// Service id held as text; it is matched against service_id.ToString(), so the blank
            /// default "0" matches no service and leaves the placeholder selected.
            /// </summary>
            public string service { get; set; }
            /// <summary>
            /// Pipe-separated list that EditAutopilot splits into keywords, dropping empty pieces.
            /// </summary>
            public string search_terms { get; set; }
            /// <summary>
            /// Pipe-separated list split into domains the same way as search_terms.
            /// </summary>
            public string excluded_domains { get; set; }
            public string campaign { get; set; }
            public string feed { get; set; }
            public string feed_video_only { get; set; }
            public string buffer_company { get; set; }
            public string buffer_initiative { get; set; }
            public string buffer_profiles { get; set; }
            public string spredfast_account { get; set; }
            public string spredfast_company { get; set; }
            public string spredfast_initiative { get; set; }
            public string spredfast_service { get; set; }
            /// <summary>
            /// Address text shown in the email field; email_0 to email_6 below drive seven
            /// checkboxes, checked only for the exact value "1".
            /// </summary>
            public string email { get; set; }
            public string email_0 { get; set; }
            public string email_1 { get; set; }
            public string email_2 { get; set; }
            public string email_3 { get; set; }
            public string email_4 { get; set; }
            public string email_5 { get; set; }
            public string email_6 { get; set; }
            /// <summary>
            /// JSON of an AutopilotHashtags object; an empty string means default hashtag settings.
            /// </summary>
            public string hashtags_string { get; set; }
            /// <summary>
            /// JSON array text of objects with name and term_id, parsed into the shared categories
            /// JArray rather than kept on the record.
            /// </summary>
            public string categories { get; set; }
            /// <summary>
            /// Compared with user_id values from wp_fields.user_list to select the WP user picker
            /// entry.
            /// </summary>
            public string user { get; set; }
        };

        /// <summary>
        /// A non-empty preference copy wins over autopilot_id; otherwise "0" opens a blank record
        /// and any other id copies the matching autopilotList entry. InitializeAutopilotScreen runs
        /// before any view is filled, and all shared lists are set before the Draw calls at the
        /// end, which read them.
        /// </summary>
        public void EditAutopilot(string autopilot_id)
        {
            mAlvoRoCloud.mWebViewClientGui.UITimeoutTimerStop();
            mAlvoRoCloud.FetchServices();
            CheckScreenName();
            MondoAndroidHelper.LogDebug("Autopilot EditAutopilot " + autopilot_id);

            InitializeAutopilotScreen();

            // The key autopilotSaveBeforeAuthorize holds a serialized AutopilotEntry; an empty or
            // absent value means there is nothing to restore.
            ISharedPreferences sharedPrefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            ISharedPreferencesEditor editor = sharedPrefs.Edit();
            String autopilot_string = sharedPrefs.GetString("autopilotSaveBeforeAuthorize", "");
            MondoAndroidHelper.LogDebug("Autopilot autopilot_string " + autopilot_string);

            if (autopilot_string != "")
            {
                // The stored copy is cleared and committed before it is used, so it is restored
                // only once; the next call falls through to the id-based branches.
                editor.PutString("autopilotSaveBeforeAuthorize", "");
                editor.Commit();
                AutopilotEntry loaded = new AutopilotEntry();
                loaded = JsonConvert.DeserializeObject<AutopilotEntry>(autopilot_string);

                // Service "1" and service "11" each start their own key fetch on the web view
                // client; other services fetch nothing here.
                if (loaded.service == "1")
                {
                    mAlvoRoCloud.mWebViewClientGui.GetBufferKey();
                }
                else if (loaded.service == "11")
                {
                    mAlvoRoCloud.mWebViewClientGui.GetSpredfastKey();
                }

                // Rebuilt from the record's schedule, e.g. entries {day 2, hour 9} and {day 5,
                // hour 18} become [[2,9],[5,18]].
                schedule_entries = new List<int[]>();
                for (int i = 0; i < loaded.schedule.Length; i++)
                {
                    schedule_entries.Add(new int[] { loaded.schedule[i].day, loaded.schedule[i].hour });
                }
                current_autopilot = loaded;

                Spinner mService = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotService);
                // Spinner position 0 is a placeholder, so services[i] sits at position i + 1. If
                // no service id matches, the selection is left unchanged.
                for (int i = 0; i < mAlvoRoCloud.bulkSubmitSettings.services.Length; i++)
                {
                    if(mAlvoRoCloud.bulkSubmitSettings.services[i].service_id.ToString() == current_autopilot.service)
                    {
                        mService.SetSelection(i + 1);
                    }
                }
                // Called only after the spinner selection is set, because ShowServiceFields reads
                // SelectedItemPosition to decide which panels to show.
                ShowServiceFields();
            }
            else if (autopilot_id != "0")
            {
                // Copies each field from the list entry that autopilotIndex maps this id to,
                // building a new record rather than editing the list entry in place.
                AutopilotEntry loaded = new AutopilotEntry();
                loaded.autopilot_id = autopilot_id;
                loaded.title = autopilotList[autopilotIndex[autopilot_id]].title;
                loaded.schedule = autopilotList[autopilotIndex[autopilot_id]].schedule;
                loaded.service = autopilotList[autopilotIndex[autopilot_id]].service;
                loaded.search_terms = autopilotList[autopilotIndex[autopilot_id]].search_terms;
                loaded.excluded_domains = autopilotList[autopilotIndex[autopilot_id]].excluded_domains;
                loaded.schedule = autopilotList[autopilotIndex[autopilot_id]].schedule;
                loaded.campaign = autopilotList[autopilotIndex[autopilot_id]].campaign;
                loaded.feed = autopilotList[autopilotIndex[autopilot_id]].feed;
                loaded.feed_video_only = autopilotList[autopilotIndex[autopilot_id]].feed_video_only;
                loaded.buffer_company = autopilotList[autopilotIndex[autopilot_id]].buffer_company;
                loaded.buffer_initiative = autopilotList[autopilotIndex[autopilot_id]].buffer_initiative;
                loaded.buffer_profiles = autopilotList[autopilotIndex[autopilot_id]].buffer_profiles;
                loaded.spredfast_account = autopilotList[autopilotIndex[autopilot_id]].spredfast_account;
                loaded.spredfast_company = autopilotList[autopilotIndex[autopilot_id]].spredfast_company;
                loaded.spredfast_initiative = autopilotList[autopilotIndex[autopilot_id]].spredfast_initiative;
                loaded.spredfast_service = autopilotList[autopilotIndex[autopilot_id]].spredfast_service;
                loaded.email = autopilotList[autopilotIndex[autopilot_id]].email;
                loaded.email_0 = autopilotList[autopilotIndex[autopilot_id]].email_0;
                loaded.email_1 = autopilotList[autopilotIndex[autopilot_id]].email_1;
                loaded.email_2 = autopilotList[autopilotIndex[autopilot_id]].email_2;
                loaded.email_3 = autopilotList[autopilotIndex[autopilot_id]].email_3;
                loaded.email_4 = autopilotList[autopilotIndex[autopilot_id]].email_4;
                loaded.email_5 = autopilotList[autopilotIndex[autopilot_id]].email_5;
                loaded.email_6 = autopilotList[autopilotIndex[autopilot_id]].email_6;
                loaded.hashtags_string = autopilotList[autopilotIndex[autopilot_id]].hashtags_string;

                // The record's categories stays null; the parsed list lives only in the shared
                // categories field, which the drawing and editing methods use.
                loaded.categories = null;
                loaded.user = autopilotList[autopilotIndex[autopilot_id]].user;

                // An empty categories string gives an empty list, since JArray.Parse would throw
                // on an empty string.
                if (autopilotList[autopilotIndex[autopilot_id]].categories != "")
                {
                    categories = JArray.Parse(autopilotList[autopilotIndex[autopilot_id]].categories);
                }
                else
                {
                    categories = new JArray();
                }

                schedule_entries = new List<int[]>();
                for (int i = 0; i < loaded.schedule.Length; i++)
                {
                    schedule_entries.Add(new int[] { loaded.schedule[i].day, loaded.schedule[i].hour });
                }
                current_autopilot = loaded;

                Spinner mService = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotService);
                for (int i = 0; i < mAlvoRoCloud.bulkSubmitSettings.services.Length; i++)
                {
                    if (mAlvoRoCloud.bulkSubmitSettings.services[i].service_id.ToString() == current_autopilot.service)
                    {
                        mService.SetSelection(i + 1);
                    }
                }
                ShowServiceFields();
            }
            else
            {
                // A new autopilot starts with empty keyword, domain and category lists and the
                // service spinner on its placeholder. ResetCurrentAutopilot sets hashtags to null,
                // and the code below rebuilds it because the blank hashtags_string is "".
                keywords = new List<string>();
                domains = new List<string>();
                categories = new JArray();

                ResetCurrentAutopilot();
                Spinner mService = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotService);
                mService.SetSelection(0);
            }

            // Runs in all three branches. When wp_fields is loaded, the picker goes to its
            // placeholder first and then to user_list[i] at position i + 1 when its user_id
            // matches, so an unmatched user leaves the placeholder selected.
            Spinner mUser = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotWPUserPicker);
            if(mAlvoRoCloud.bulkSubmitSettings.wp_fields != null)
            {
                mUser.SetSelection(0);
                for (int i = 0; i < mAlvoRoCloud.bulkSubmitSettings.wp_fields.user_list.Length; i++)
                {
                    if (mAlvoRoCloud.bulkSubmitSettings.wp_fields.user_list[i].user_id == current_autopilot.user)
                    {
                        mUser.SetSelection(i + 1);
                    }
                }
            }

            // Malformed hashtag JSON is logged and replaced with default settings, so the editor
            // still opens.
            if (current_autopilot.hashtags_string != "")
            {
                MondoAndroidHelper.LogDebug("Hashtags: " + current_autopilot.hashtags_string);
                try
                {
                    hashtags = JsonConvert.DeserializeObject<AutopilotHashtags>(current_autopilot.hashtags_string);
                }
                catch (Exception ex)
                {
                    MondoAndroidHelper.LogException("Hashtag String malformed: " + current_autopilot.hashtags_string, ex);
                    hashtags = new AutopilotHashtags();
                }
            }else
            {
                hashtags = new AutopilotHashtags();
            }
            // Null arrays become empty ones so later ToList and Length calls need no null checks,
            // and variableHashtags_count is raised to at least 1, e.g. 0 becomes 1.
            if (hashtags.fixedHashtags == null)
            {
                hashtags.fixedHashtags = new string[] { };
            }
            if (hashtags.variableHashtags == null)
            {
                hashtags.variableHashtags = new string[] { };
            }
            if (hashtags.variableHashtags_count < 1)
            {
                hashtags.variableHashtags_count = 1;
            }        
            if(hashtags.search == null)
            {
                hashtags.search = new AutopilotHashtagEntries[] { };
            }
            // Split keeps the order and drops empty pieces, e.g. "cats||dogs|" gives
            // ["cats","dogs"].
            keywords = new List<string>(current_autopilot.search_terms.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            domains = new List<string>(current_autopilot.excluded_domains.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            // Pads hashtags.search with blank entries until there is one per keyword, e.g. 3
            // keywords and 1 search entry append two entries with count 1. A longer search array
            // is left as it is.
            while (hashtags.search.Length < keywords.Count)
            {
                List<AutopilotHashtagEntries> searchList = hashtags.search.ToList();
                AutopilotHashtagEntries entry = new AutopilotHashtagEntries();
                entry.fixedHashtags = new string[] { };
                entry.variableHashtags = new string[] { };
                entry.variableHashtags_count = 1;
                searchList.Add(entry);
                hashtags.search = searchList.ToArray();
            }
            MondoAndroidHelper.LogDebug("Autopilot hasthags " + JsonConvert.SerializeObject(hashtags));

            LinearLayout mUTMSettings = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotHashtagsLayout);
            // The hashtag settings layout is visible only when active is exactly 1.
            if (hashtags.active == 1)
            {
                mUTMSettings.Visibility = ViewStates.Visible;
            }
            else
            {
                mUTMSettings.Visibility = ViewStates.Gone;
            }
            
            EditText autopilotTitle = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotTitle);
            Button autopilotDelete = mAlvoRoCloud.mPlayerActivity.FindViewById<Button>(Resource.Id.autopilotDeleteButton);
            autopilotTitle.Text = current_autopilot.title;
            // The delete button is made visible in every branch, including for a new record.
            autopilotDelete.Visibility = ViewStates.Visible;

            EditText mAutopilotEmail = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotEmail);
            mAutopilotEmail.Text = current_autopilot.email;

            CheckBox mautopilot_email_0 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_0);
            CheckBox mautopilot_email_1 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_1);
            CheckBox mautopilot_email_2 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_2);
            CheckBox mautopilot_email_3 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_3);
            CheckBox mautopilot_email_4 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_4);
            CheckBox mautopilot_email_5 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_5);
            CheckBox mautopilot_email_6 = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_6);
            // Only the exact string "1" checks a box; "0", an empty string or null leave it
            // unchecked.
            mautopilot_email_0.Checked = (current_autopilot.email_0 == "1");
            mautopilot_email_1.Checked = (current_autopilot.email_1 == "1");
            mautopilot_email_2.Checked = (current_autopilot.email_2 == "1");
            mautopilot_email_3.Checked = (current_autopilot.email_3 == "1");
            mautopilot_email_4.Checked = (current_autopilot.email_4 == "1");
            mautopilot_email_5.Checked = (current_autopilot.email_5 == "1");
            mautopilot_email_6.Checked = (current_autopilot.email_6 == "1");

            // Each redraw reads the shared fields set above, so these calls have to come after
            // keywords, domains, categories, schedule_entries and hashtags are all in place.
            DrawTopicList();
            DrawAllKeywords();
            DrawAllDomains();
            DrawAllCategories();
            DrawAllSchedules();
            DrawAllHashtags();
            ShowAutopilotSubmission();
        }

        /// <summary>
        /// service_index is the spinner position minus 1, so the placeholder gives -1 and panels
        /// tied to a service are hidden. Reading wp_fields and services here depends on
        /// FetchServices having filled bulkSubmitSettings.
        /// </summary>
        private void ShowServiceFields()
        {
            mAlvoRoCloud.FetchServices();

            Spinner mService = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotService);
            int service_index = mService.SelectedItemPosition - 1;
            // Choosing service 15 before wp_fields is loaded puts the spinner back on the
            // placeholder, opens the WP slide and returns without changing any panel.
            if(service_index != -1 && mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id == 15 && mAlvoRoCloud.bulkSubmitSettings.wp_fields == null)
            {
                mService.SetSelection(0);
                mAlvoRoCloud.ShowWPSlide();
                return;
            }

            LinearLayout wordpress_settings = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_wordpress_settings);
            LinearLayout public_default_settings = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_public_default_settings);
            LinearLayout post_types_settings = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_post_types_settings);
            LinearLayout buffer_source_pool = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_buffer_source_pool);
            LinearLayout add_to_feed_settings = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.auto_pilot_post_to_feed_email);
            int service_flags = 0;
            // service_flags stays 0 for the placeholder or a position beyond the services array,
            // which hides every panel that depends on a flag bit.
            if (service_index >= 0 && service_index < mAlvoRoCloud.bulkSubmitSettings.services.Length)
            {
                service_flags = mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_flags;
            }
            MondoAndroidHelper.LogDebug("Autopilot ShowServiceFields " + service_index + " - " + (service_flags & 32));
            // The WP settings panel is shown only for service id 15.
            if (service_index >= 0 && mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id == 15)
            {
                wordpress_settings.Visibility = ViewStates.Visible;
            }else
            {
                wordpress_settings.Visibility = ViewStates.Gone;
            }

            // Bit 32 controls the public default panel and bit 2 the post types panel, each on its
            // own, e.g. flags 34 (32 + 2) show both and flags 2 show only post types.
            if ((service_flags & 32) > 0)
            {
                public_default_settings.Visibility = ViewStates.Visible;
            }
            else
            {
                public_default_settings.Visibility = ViewStates.Gone;
            }

            if ((service_flags & 2) > 0)
            {
                post_types_settings.Visibility = ViewStates.Visible;
            }
            else
            {
                post_types_settings.Visibility = ViewStates.Gone;
            }

            // The add-to-feed panel needs bit 32 clear, a real service selected, and a service id
            // other than 1, 11 and 15; the placeholder hides it.
            if ((service_flags & 32) == 0 && service_index >= 0 && mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id != 1 && mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id != 11 && mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id != 15)
            {
                add_to_feed_settings.Visibility = ViewStates.Visible;
            }
            else
            {
                add_to_feed_settings.Visibility = ViewStates.Gone;
            }

            // Services 1 and 11 share the source pool panel, and each fills it with its own
            // profile list.
            if (service_index >= 0 && (mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id == 1 || mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id == 11))
            {
                buffer_source_pool.Visibility = ViewStates.Visible;
                if (mAlvoRoCloud.bulkSubmitSettings.services[service_index].service_id == 1)
                {
                    DrawBufferProfiles();
                }else
                {
                    DrawSpredfastProfiles();
                }
            }
            else
            {
                buffer_source_pool.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Builds a blank record with "" or "0" in every string that other code splits or compares,
        /// so those calls meet no null; categories and user are left null. hashtags becomes null,
        /// so callers have to rebuild it before keywords can be added, as EditAutopilot does.
        /// </summary>
        public void ResetCurrentAutopilot()
        {
            AutopilotEntry newAutopilot = new AutopilotEntry();
            newAutopilot.autopilot_id = "0";
            newAutopilot.title = "";
            newAutopilot.schedule = new AutopilotSchedule[] { };
            newAutopilot.service = "0";
            newAutopilot.search_terms = "";
            newAutopilot.excluded_domains = "";
            newAutopilot.campaign = "";
            newAutopilot.feed = "";
            newAutopilot.feed_video_only = "0";
            newAutopilot.buffer_company = "";
            newAutopilot.buffer_initiative = "";
            newAutopilot.buffer_profiles = "";
            newAutopilot.spredfast_account = "";
            newAutopilot.spredfast_company = "";
            newAutopilot.spredfast_initiative = "";
            newAutopilot.spredfast_service = "";
            newAutopilot.email = "";
            newAutopilot.email_0 = "0";
            newAutopilot.email_1 = "0";
            newAutopilot.email_2 = "0";
            newAutopilot.email_3 = "0";
            newAutopilot.email_4 = "0";
            newAutopilot.email_5 = "0";
            newAutopilot.email_6 = "0";
            newAutopilot.hashtags_string = "";

            hashtags = null;
            schedule_entries = new List<int[]>();
            current_autopilot = newAutopilot;
        }
        /// <summary>
        /// Rebuilds the topic list from all_topics, skipping blank keys and the key "0". Each topic
        /// shows its URL-decoded title and uses only its first URL-decoded search term, and every
        /// topic starts unselected with "+" whatever keywords already holds.
        /// </summary>
        public void DrawTopicList()
        {
            LinearLayout row = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_topic_list);
            row.RemoveAllViews();

            foreach (string topic in mAlvoRoCloud.mAlertsHelper.all_topics.Keys)
            {
                if (topic.Trim() == "" || topic == "0")
                {
                    continue;
                }
                MondoAlertsHelper.AlertEntry alert = mAlvoRoCloud.mAlertsHelper.all_topics[topic];
                AddTopic(System.Web.HttpUtility.UrlDecode(alert.alert_title), System.Web.HttpUtility.UrlDecode(alert.search_terms[0]), false);
            }
        }

        /// <summary>
        /// The ViewHolder tag carries the topic's search term, so the click handler reads it from
        /// the clicked view instead of the loop variable.
        /// </summary>
        private void AddTopic(string name, string search_terms, bool is_selected)
        {
            MondoAndroidHelper.LogDebug("MondoAlertsHelper AddTopic adding  " + search_terms);
            LinearLayout topicRow = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_topic_list);

            LinearLayout listItem = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.topicitem, null) as LinearLayout;
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            TextView check_text = listItem.FindViewById<TextView>(Resource.Id.topicItem_x);
            TextView topic = listItem.FindViewById<TextView>(Resource.Id.topicItem_text);
            topic.Text = name.ToUpper();
            topic.Typeface = mContext.main_font;
            if (is_selected)
            {
                check_text.Text = "×";
            }
            else
            {
                check_text.Text = "+";
            }

            MondoAlertsHelper.ViewHolder holder = new MondoAlertsHelper.ViewHolder();
            holder.search_terms = search_terms;
            listItem.SetTag(Resource.Id.view_holder, holder);
            listItem.Clickable = true;
            listItem.Click += delegate (object sender, EventArgs e)
            {
                View targetView = sender as View;
                MondoAlertsHelper.ViewHolder h = (MondoAlertsHelper.ViewHolder)targetView.GetTag(Resource.Id.view_holder);
                MondoAndroidHelper.LogDebug("MondoAutopilot AddTopic click  " + h.search_terms);
                TextView theX = targetView.FindViewById<TextView>(Resource.Id.topicItem_x);
                // A click toggles the topic: a term already in keywords is removed and shows "+";
                // otherwise it shows "×" only when AddKeyword accepts it, so a blank term or an
                // eleventh keyword leaves "+".
                if (keywords.Contains(h.search_terms))
                {
                    RemoveKeywordItem(h.search_terms);
                    theX.Text = "+";
                }
                else
                {
                    if (AddKeyword(h.search_terms))
                    {
                        theX.Text = "×";
                    }
                }
                DrawAllKeywords();
            };
            topicRow.AddView(listItem, layoutParams);
            topicRow.RequestLayout();
        }

        /// <summary>
        /// Clears the keyword area and redraws one chip per non-blank keyword. It also rebuilds the
        /// hashtag search picker, where position 0 is the prompt, 1 is "All Posts", and later
        /// positions follow the non-blank keywords in order, e.g. ["cats","dogs"] gives four
        /// entries.
        /// </summary>
        public void DrawAllKeywords()
        {
            if (current_autopilot == null) { return; }

            Spinner spinnerCustom = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotHashtagSearchPicker);
            List<string> tabHeadings = new List<string>();
            tabHeadings.Add("Select Search Term...");
            tabHeadings.Add("All Posts");
            LinearLayout outerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.keyword_list);
            outerLayout.RemoveAllViews();

            // Starts with one empty row, because AddKeywordItem always adds to the last child of
            // keyword_list.
            AddKeywordRow();

            for (int i = 0; i < keywords.Count; i++)
            {
                if (keywords[i].Trim() != "")
                {
                    tabHeadings.Add("Search '" + keywords[i].Trim() + "'");
                    AddKeywordItem(keywords[i]);
                }
            }
            var adapter = new ArrayAdapter(mContext, Resource.Layout.spinner_item, tabHeadings);
            adapter.SetDropDownViewResource(Resource.Layout.spinner_item);
            spinnerCustom.Prompt = "Select search term...";
            spinnerCustom.Adapter = adapter;
        }

        /// <summary>
        /// Appends an empty LinearLayout, horizontal by default, as the last child of keyword_list;
        /// AddKeywordItem treats that last child as the current row.
        /// </summary>
        private void AddKeywordRow()
        {
            LinearLayout keywordRow = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.keyword_list);
            LinearLayout keywordLayout = new LinearLayout(mContext);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            keywordRow.AddView(keywordLayout, layoutParams);
            keywordLayout.RequestLayout();
        }
        /// <summary>
        /// The chip's tag holds the keyword text itself, so a click removes that keyword through
        /// RemoveKeywordItem, which redraws the list.
        /// </summary>
        private void AddKeywordItem(string keyword)
        {
            MondoAndroidHelper.LogDebug("Autopilot AddKeywordItem adding " + keyword);
            LinearLayout outerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.keyword_list);
            LinearLayout innerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.keyword_hidden_container);

            LinearLayout listItem = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.keyword_item, null) as LinearLayout;
            LinearLayout.LayoutParams newLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            TextView mSource = listItem.FindViewById<TextView>(Resource.Id.keyword_text);
            mSource.Typeface = mContext.main_bold_font;
            mSource.Text = keyword.ToUpper();
            ViewHolder holder = new ViewHolder();
            holder.autopilot_id = keyword;
            listItem.SetTag(Resource.Id.view_holder, holder);
            listItem.Clickable = true;
            listItem.Click += delegate (object sender, EventArgs e)
            {

                View targetView = sender as View;
                ViewHolder h = (ViewHolder)targetView.GetTag(Resource.Id.view_holder);

                RemoveKeywordItem(h.autopilot_id);
                MondoAndroidHelper.LogDebug("Autopilot remove topic keyword");

            };

            // The last child is the row being filled; it is measured so MeasuredWidth reflects the
            // chips it already holds.
            LinearLayout keywordRow = (LinearLayout)outerLayout.GetChildAt(outerLayout.ChildCount - 1);
            keywordRow.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            listItem.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            innerLayout.Measure(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            // Usable width is overall_width less 40 dp in pixels, e.g. 1080 px at density 2.625
            // gives 1080 - 105 = 975.
            int maxRowWidth = mAlvoRoCloud.overall_width - (int)Math.Round(40 * Android.App.Application.Context.Resources.DisplayMetrics.Density);
            MondoAndroidHelper.LogDebug("Autopilot keywordRow width: " + keywordRow.MeasuredWidth + " object width: " + listItem.MeasuredWidth + " screen: " + maxRowWidth);
            // If the chip would overflow the row, a new row is started, e.g. a row of 900 plus a
            // chip of 120 gives 1020 > 975, so the chip goes on a new line. A chip wider than the
            // limit still goes alone into a fresh row.
            if (keywordRow.MeasuredWidth + listItem.MeasuredWidth > maxRowWidth)
            {
                AddKeywordRow();
                keywordRow = (LinearLayout)outerLayout.GetChildAt(outerLayout.ChildCount - 1);
                keywordRow.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            }
            keywordRow.AddView(listItem, newLayoutParams);
            keywordRow.RequestLayout();

        }
        /// <summary>
        /// A blank text, or a list that already holds 10 keywords, returns false and leaves the
        /// entry field untouched. A duplicate is not added again but still returns true, so the
        /// field is cleared and the keyboard hidden. Needs hashtags to be non-null.
        /// </summary>
        private bool AddKeyword(string text)
        {
            EditText keyword = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotKeywordEntry);
            if (text.Trim() == "")
            {
                return false;
            }
            if (keywords.Count >= 10)
            {
                return false;
            }
            if (!keywords.Contains(text))
            {
                keywords.Add(text);
                // Each new keyword gets a blank hashtag search entry appended at the same index,
                // keeping keywords and hashtags.search aligned.
                AutopilotHashtagEntries newEntry = new AutopilotHashtagEntries();
                newEntry.fixedHashtags = new string[] { };
                newEntry.variableHashtags = new string[] { };
                newEntry.variableHashtags_count = 1;
                List<AutopilotHashtagEntries> searchList = hashtags.search.ToList();
                searchList.Add(newEntry);
                hashtags.search = searchList.ToArray();
            }
            DrawAllKeywords();
            keyword.Text = "";
            InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(keyword.WindowToken, HideSoftInputFlags.None);
            return true;
        }
        /// <summary>
        /// Expects the keyword to be in keywords and affects only its first occurrence. The search
        /// entry is removed first, because IndexOf needs the keyword still in the list to find the
        /// matching index.
        /// </summary>
        public void RemoveKeywordItem(string keyword)
        {
            List<AutopilotHashtagEntries> searchList = hashtags.search.ToList();
            searchList.RemoveAt(keywords.IndexOf(keyword));
            keywords.Remove(keyword);
            hashtags.search = searchList.ToArray();
            DrawAllKeywords();
            DrawAllHashtags();
        }

        /// <summary>
        /// Rebuilds the category chips from the shared categories JArray, skipping entries whose
        /// name is the empty string.
        /// </summary>
        public void DrawAllCategories()
        {
            if (current_autopilot == null) { return; }

            LinearLayout outerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_categories_list);
            outerLayout.RemoveAllViews();

            AddCategoriesRow();

            for (int i = 0; i < categories.Count; i++)
            {
                if ((string)categories[i]["name"] != "")
                {
                    AddCategoriesItem(categories[i]);
                }
            }
        }

        /// <summary>
        /// Same role as AddKeywordRow: the new empty row becomes the last child, which
        /// AddCategoriesItem fills.
        /// </summary>
        private void AddCategoriesRow()
        {
            LinearLayout domainRow = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_categories_list);
            LinearLayout domainLayout = new LinearLayout(mContext);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            domainRow.AddView(domainLayout, layoutParams);
            domainLayout.RequestLayout();
        }
        /// <summary>
        /// Reuses the keyword chip layout, but the name is shown as stored rather than upper-cased,
        /// and the tag holds term_id, so removal matches by term_id.
        /// </summary>
        private void AddCategoriesItem(JToken category)
        {
            MondoAndroidHelper.LogDebug("Autopilot AddCategoriesItem adding  " + category);
            LinearLayout outerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_categories_list);
            LinearLayout innerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.keyword_hidden_container);

            LinearLayout listItem = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.keyword_item, null) as LinearLayout;
            LinearLayout.LayoutParams newLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            TextView mSource = listItem.FindViewById<TextView>(Resource.Id.keyword_text);
            mSource.Typeface = mContext.main_bold_font;
            mSource.Text = (string)category["name"];
            ViewHolder holder = new ViewHolder();
            holder.autopilot_id = (string)category["term_id"];
            listItem.SetTag(Resource.Id.view_holder, holder);
            listItem.Clickable = true;
            listItem.Click += delegate (object sender, EventArgs e)
            {

                View targetView = sender as View;
                ViewHolder h = (ViewHolder)targetView.GetTag(Resource.Id.view_holder);

                RemoveCategoriesItem(h.autopilot_id);
                MondoAndroidHelper.LogDebug("Autopilot remove category");

            };

            // Uses the same wrap rule as AddKeywordItem: overall_width less 40 dp, with a new row
            // when the current row plus the chip would exceed it.
            LinearLayout domainRow = (LinearLayout)outerLayout.GetChildAt(outerLayout.ChildCount - 1);
            domainRow.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            listItem.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            innerLayout.Measure(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            int maxRowWidth = mAlvoRoCloud.overall_width - (int)Math.Round(40 * Android.App.Application.Context.Resources.DisplayMetrics.Density);
            MondoAndroidHelper.LogDebug("Autopilot domainRow width: " + domainRow.MeasuredWidth + " object width: " + listItem.MeasuredWidth + " screen: " + maxRowWidth);
            if (domainRow.MeasuredWidth + listItem.MeasuredWidth > maxRowWidth)
            {
                AddCategoriesRow();
                domainRow = (LinearLayout)outerLayout.GetChildAt(outerLayout.ChildCount - 1);
                domainRow.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            }
            domainRow.AddView(listItem, newLayoutParams);
            domainRow.RequestLayout();
        }
        /// <summary>
        /// Spinner position 0 is the placeholder, so category_list is read at position - 1. The
        /// placeholder or a blank name returns false. A name already present is not added again
        /// but still returns true.
        /// </summary>
        private bool AddCategories()
        {
            Spinner mSpinner = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotWPCategoryPicker);
            if (mSpinner.SelectedItemPosition < 1)
            {
                return false;
            }
            AlvoRoCloud.WpCategory selectedCategory = mAlvoRoCloud.bulkSubmitSettings.wp_fields.category_list[mSpinner.SelectedItemPosition-1];
            string name = selectedCategory.name;
            if (name.Trim() == "")
            {
                return false;
            }
            bool found = false;
            // Duplicates are found by name alone, so a second category with the same name but a
            // different term_id is not added.
            for (int i = 0; i < categories.Count; i++)
            {
                if ((string)categories[i]["name"] == name)
                {
                    found = true;
                }
            }
            if (!found)
            {
                // Stored with exactly name and term_id, the two keys that drawing and removal read
                // back.
                JObject newObject = new JObject();
                newObject["name"] = selectedCategory.name;
                newObject["term_id"] = selectedCategory.term_id;
                categories.Add(newObject);
            }
            DrawAllCategories();
            return true;
        }
        /// <summary>
        /// Walks backward so removing an element does not skip the one after it; every entry with
        /// the given term_id is removed, not just the first.
        /// </summary>
        public void RemoveCategoriesItem(string category_id)
        {
            for (int i = categories.Count - 1; i >= 0; i--)
            {
                if ((string)categories[i]["term_id"] == category_id)
                {
                    categories.Remove(categories[i]);
                }
            }
            DrawAllCategories();
        }


        /// <summary>
        /// Rebuilds the excluded-domain chips from domains, skipping blank entries, starting from
        /// one empty row that AddDomainItem fills.
        /// </summary>
        public void DrawAllDomains()
        {
            if (current_autopilot == null) { return; }

            LinearLayout outerLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotDomainsLayout);
            outerLayout.RemoveAllViews();

            AddDomainRow();

            for (int i = 0; i < domains.Count; i++)
            {
                if (domains[i].Trim() != "")
                {
                    AddDomainItem(domains[i]);
                }
            }
        }
        /// <summary>
        /// Same role as AddKeywordRow for the domains layout: the new empty row becomes the last
        /// child that the next domain chip is added to.
        /// </summary>
        private void AddDomainRow()
        {
            LinearLayout domainRow = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotDomainsLayout);
            LinearLayout domainLayout = new LinearLayout(mContext);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            domainRow.AddView(domainLayout, layoutParams);
            domainLayout.RequestLayout();
        }
    }
}
