/*
 * Drives the tag cloud screen's search flow and the options screen's excluded-domain list. A
 * search starts in show_search_popup, which may stop at a popup whose dismissal
 * (hide_search_popup) then calls DoSearch. GetSearchTerms keeps the single search box and the
 * advanced fields in step. DoSearch closes the cloud, refetches options and hands the terms to
 * mWebViewClientGui. FetchOptions loads the account options into mContext.OptionDetails and
 * redraws the excluded domains. Adding and removing a domain rewrites the pipe-joined
 * excluded_domains string, saves it and rebuilds the list; OpenTagCloud and DrawTagCloud show the
 * cloud and record the current filter.
 */
using System;
using System.Net.Http;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using System.Collections.Generic;
using Flurl;
using Flurl.Http;
using Java.Lang;
using Java.Util;

using com.alvoro.caldenor;

using CaldeNor;
using SysIO = System.IO;

using Android.Net;
using PCLStorage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRel
{
    partial class AlvoRoCloud : ObservableHorizontalScrollView.OnScrollListener, ObservableVerticalScrollView.OnScrollListener
    {

        private void show_search_popup()
        {
            // The UI timeout is paused while the popup may be on screen; hide_search_popup
            // restarts it through SetTimerUITimeout.
            mWebViewClientGui.UITimeoutTimerStop();

            InputMethodManager imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
            // The keyboard is dismissed first so the popup, or the results if no popup is shown,
            // are not covered by the soft input.
            imm.HideSoftInputFromWindow(tagCloudEditEntry.WindowToken, HideSoftInputFlags.None);


            LinearLayout container_layout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_container_layout);
            tagCloudTagCloudLayout.Visibility = ViewStates.Gone;
            container_layout.Visibility = ViewStates.Gone;
            tagCloudTopSectionLayout.Visibility = ViewStates.Gone;
            RelativeLayout search_bar = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.search_bar_layout);
            TextView whats_on = mPlayerActivity.FindViewById<TextView>(Resource.Id.whats_on);
            search_bar.Visibility = ViewStates.Gone;
            whats_on.Visibility = ViewStates.Gone;


            // Reading the terms also syncs the advanced fields and the main box, so the term count
            // below sees the same text the search will use.
            string search_terms = GetSearchTerms();


            LinearLayout search_popup_bar = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.search_popup_layout);
            TextView search_popup_title = mPlayerActivity.FindViewById<TextView>(Resource.Id.search_popup_title);
            TextView search_popup_explanation = mPlayerActivity.FindViewById<TextView>(Resource.Id.search_popup_explanation);
            TextView search_popup_examples = mPlayerActivity.FindViewById<TextView>(Resource.Id.search_popup_examples);
            TextView search_popup_detailed = mPlayerActivity .FindViewById<TextView>(Resource.Id.search_popup_detailed);
            CheckBox search_popup_checkbox = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.search_popup_checkbox);

                search_popup_bar.Visibility = ViewStates.Gone;
            // show_search_popup_setting decides when the popup shows: 0 shows it on every search,
            // 1 or 2 only for more than two terms, and 3 or higher never. hide_search_popup stores
            // 1 or 3 when the checkbox is ticked.
            if (this.show_search_popup_setting < 3)
            {
                search_popup_checkbox.Checked = false;

                // Terms are counted by splitting on single spaces, so two spaces in a row add an
                // empty entry to the count. For "red  green" the count is 3, which makes it a
                // complex search.
                string[] terms = search_terms.Split(' ');
                if (terms.Length > 2)
                {
                    search_popup_title.Text = "Complex Search Term";
                    search_popup_detailed.Visibility = ViewStates.Visible;
                }
                else
                {
                    search_popup_detailed.Visibility = ViewStates.Gone;
                }
                // With setting 0 this title replaces "Complex Search Term" set just above, but
                // search_popup_detailed stays visible when there are more than two terms.
                if (this.show_search_popup_setting == 0)
                {
                    search_popup_title.Text = "CaldeNor in Learning Mode";
                    search_popup_explanation.Visibility = ViewStates.Visible;
                    search_popup_examples.Visibility = ViewStates.Visible;
                }
                else
                {
                    search_popup_explanation.Visibility = ViewStates.Gone;
                    search_popup_examples.Visibility = ViewStates.Gone;
                }
                // Example: with setting 1, "cats dogs" (2 terms) searches at once, while "cats
                // dogs birds" (3 terms) shows the popup and waits for hide_search_popup.
                if ( this.show_search_popup_setting == 0 || terms.Length > 2)
                {
                    search_popup_bar.Visibility = ViewStates.Visible;
                }
                else
                {
                    search_popup_bar.Visibility = ViewStates.Gone;
                    DoSearch();
                }
            }
            else
            {
                search_popup_bar.Visibility = ViewStates.Gone;
                DoSearch();
            }
        }

        private void hide_search_popup()
        {
            // The timer is restarted before the empty check, so it runs again even when no search
            // follows.
            SetTimerUITimeout();

            string search_terms = GetSearchTerms();
            // With nothing to search for, the popup choice is neither saved nor acted on and
            // DoSearch is not called.
            if (search_terms.Trim() == "")
            {
                return;
            }

            if (mPlayerActivity.FindViewById<CheckBox>(Resource.Id.search_popup_checkbox).Checked)
            {
                // A ticked checkbox after a short search stores 1 (popup only for complex searches
                // later). After a search of more than two terms it stores 3, and show_search_popup
                // then skips the popup entirely.
                this.show_search_popup_setting = 1;

                string[] terms = search_terms.Split(' ');
                if( terms.Length > 2)
                {
                    this.show_search_popup_setting = 3;
                }

                //store setting
                var prefs = Application.Context.GetSharedPreferences("CaldeNor.Prefs", Android.Content.FileCreationMode.Private);
                var prefEditor = prefs.Edit();

                // Stored under "showSearchPopup" in "CaldeNor.Prefs" so the choice survives
                // restarts; Commit writes synchronously on the UI thread.
                prefEditor.PutInt("showSearchPopup", this.show_search_popup_setting);

                // Commit writes before returning, so the setting is on disk before the search
                // starts.
                prefEditor.Commit();
            }
            DoSearch();
        }

        /// <summary>
        /// Returns the trimmed main search text and, as a side effect, rewrites whichever input was
        /// not in use, so both views show the same query afterwards.
        /// </summary>
        private string GetSearchTerms()
        {
            LinearLayout advanced_layout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_advanced_layout);
            EditText textbox = mPlayerActivity.FindViewById<EditText>(Resource.Id.tagCloudSearchBox);
            EditText all_string = mPlayerActivity.FindViewById<EditText>(Resource.Id.tag_cloud_search_all);
            EditText hashtag_string = mPlayerActivity.FindViewById<EditText>(Resource.Id.tag_cloud_search_hashtags);
            EditText quote_string = mPlayerActivity.FindViewById<EditText>(Resource.Id.tag_cloud_search_quotes);
            EditText any_string = mPlayerActivity.FindViewById<EditText>(Resource.Id.tag_cloud_search_any);
            EditText none_string = mPlayerActivity.FindViewById<EditText>(Resource.Id.tag_cloud_search_none);

            // While the advanced panel is visible its five fields are the source: the main box is
            // overwritten with the string EasySearch builds from them.
            if (advanced_layout.Visibility == ViewStates.Visible)
            {
                //build a searchstring
                EasySearch search = new EasySearch();
                search.All = all_string.Text;
                search.Hashtag = hashtag_string.Text;
                search.Quoted = quote_string.Text;
                search.Any = any_string.Text;
                search.None = none_string.Text;
                textbox.Text = search.ToSearchString();
            }
            else
            {
                //construct the Easy Search from the searchstring
                EasySearch easy = EasySearch.FromSearchString(textbox.Text);

                if (easy != null)
                {
                    all_string.Text = easy.All;
                    hashtag_string.Text = easy.Hashtag;
                    quote_string.Text = easy.Quoted;
                    any_string.Text = easy.Any;
                    none_string.Text = easy.None;
                }
            }

            return textbox.Text.Trim();
        }

        /// <summary>
        /// Runs the search itself and is the only path here into mWebViewClientGui.DoSearch; it is
        /// called from both popup methods.
        /// </summary>
        private void DoSearch()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud search button clicked  ");

            string search_terms = GetSearchTerms();
                // GetSearchTerms already trims, so a box holding only spaces also stops here
                // before the tag cloud is closed.
                if (search_terms == "")
                {
                    return;
                }




                CloseTagCloud();

                // The alert id is reset to "0" so the results come from this manual search.
                mAlertsHelper.mAlertId = "0";

                //------add this search to history
                UpdateHistory(search_terms);
                mWebViewClientGui.updateUITimeout(tagCloudLayout);

                // The hashtags checkbox is sent as the sort argument and the global checkbox as
                // the include argument, each as 1 when ticked and 0 otherwise.
                int hide = 0;
                int exact = 0;
                if (mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tag_cloud_hashtags_checkbox).Checked)
                {
                    hide = 1;
                }
                if (mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tag_cloud_global_checkbox).Checked)
                {
                    exact = 1;
                }

                // Options are forced to reload before the search call, so the excluded domains
                // just saved on the server are in mContext.OptionDetails when the search runs.
                FetchOptions(true);
                mWebViewClientGui.DoSearch(search_terms, "0", manual : true, sort: hide, include: exact);
           
        }

        void SetTimerUITimeout()
        {
            mWebViewClientGui.UITimeoutTimerStart();
        }

        public void CloseChangeEmail()
        {
            LinearLayout change_email_box = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_change_email_box);
            LinearLayout matte_layout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_change_email_matte_layout);

            // Sets the current screen to options; OpenTagCloud calls this and then sets the screen
            // to tagcloud itself afterwards.
            mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.options;

            change_email_box.Visibility = ViewStates.Visible;
            matte_layout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Loads options from the server when none are cached or when force is true, and then
        /// redraws the excluded domains. A response of "1" or "" returns before that redraw. A
        /// thrown exception is only logged and the redraw still runs with whatever OptionDetails
        /// holds.
        /// </summary>
        public void FetchOptions(bool force)
        {
            if (mContext.OptionDetails == null || force)
            {
                try
                {
                    // The account is identified by the registration key alone; the logged copy of
                    // the post below replaces it with a placeholder.
                    string post = "id=" + mContext.RegistrationKey + "&get_options=1";

                    MondoHTTPRequest httprequest = new MondoHTTPRequest();

                    string response = httprequest.SendHTTPPost("https://www.media-service.example/cgi-bin/account.cgi", post);

                    MondoAndroidHelper.LogDebug("Post:id=<hidden>&get_options=1");
                    if (!response.Equals("1") && !response.Equals(""))
                    {
                        MondoAndroidHelper.LogDebug("Response:" + response);

                        // The response is parsed as a JSON array and only its first element is
                        // read; each flag is an integer read with a cast, where 1 means on.
                        JArray options = JsonConvert.DeserializeObject<JArray>(response);
                        MondoOptionDetails details = mContext.OptionDetails;

                        // The fields are written into one copy of the options, which is then saved.
                        details.VideoPlayingOnlyDuringWifi = (int) options[0]["playOnlyDuringWifi"] == 1;
                        // This flag is set true when playDuringRoaming is 0, unlike the other
                        // flags, which need 1.
                        details.VideoPlayingDuringRoaming = (int)options[0]["playDuringRoaming"] == 0;
                        details.OnlyPostVideosWithThumbnails = (int)options[0]["onlyPostVideosWithThumbnails"] == 1;
                        details.PushNotificationAllowed = (int)options[0]["android_notification"] == 1;
                        details.EmailNotificationAllowed = (int)options[0]["email_flag"] == 1;

                        // Cleared first so that a missing or JSON-null excluded_domains leaves an
                        // empty list instead of the previously loaded one.
                        details.excluded_domains = "";
                        if( options[0]["excluded_domains"] != null && (string)options[0]["excluded_domains"] != null )
                        {
                            MondoAndroidHelper.LogDebug("excluded_domains: " + (string)options[0]["excluded_domains"] );
                            details.excluded_domains = (string)options[0]["excluded_domains"];
                        }

                        MondoAndroidHelper.LogDebug("Options: " + JsonConvert.SerializeObject(mContext.OptionDetails));
                        // Stored with false here, while SaveOptions passes true; the logs either
                        // side record the options before and after the store.
                        mContext.SetOptDetails(details, false);
                        MondoAndroidHelper.LogDebug("Options: " + JsonConvert.SerializeObject(mContext.OptionDetails));
                    }
                    else
                    {
                        MondoAndroidHelper.LogDebug("Bad Response:" + response);
                        return;
                    }
                }
                catch (System.Exception e)
                {
                    MondoAndroidHelper.LogException("AlvoRoCloud FetchOptions", e);
                }
            }
            DrawExcludedDomains();
            return;
        }

        public void SaveOptions()
        {
            try
            {
                // Re-stores the current OptionDetails with true as the second argument; failures
                // are logged and not rethrown to the caller.
                mContext.SetOptDetails(mContext.OptionDetails, true);
            }
            catch (System.Exception e)
            {
                MondoAndroidHelper.LogException("AlvoRoCloud SaveOptions", e);
            }
        } //SaveOptions

        /// <summary>
        /// Rebuilds the excluded-domain chips from scratch: all children are removed, one empty row
        /// is added, and each domain is appended to that last row.
        /// </summary>
        public void DrawExcludedDomains()
        {
            HorizontalScrollView results_list = mPlayerActivity.FindViewById<HorizontalScrollView>(Resource.Id.options_exclude_results_list);
            LinearLayout layout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_exclude_domains_layout);
            layout.RemoveAllViews();
            AddExcludeDomainsRow();

            MondoAndroidHelper.LogDebug("Options: " + JsonConvert.SerializeObject(mContext.OptionDetails));

            // An empty or null list hides the scroller; a null value splits as an empty one
            // below.
            if (mContext.OptionDetails.excluded_domains == null || mContext.OptionDetails.excluded_domains == "")
            {
                results_list.Visibility = ViewStates.Gone;
            }
            else
            {
                results_list.Visibility = ViewStates.Visible;
            }

            // Example: "a.com|b.com" gives two chips. Empty pieces from a leading or doubled "|"
            // are skipped by the trim check.
            string[] domains = (mContext.OptionDetails.excluded_domains ?? "").Split("|");
            for (int i=0; i<domains.Length; i++)
            {
                if (domains[i].Trim() != "")
                {
                    AddExcludeDomainsItem(domains[i]);
                }
            }
            
        }

        /// <summary>
        /// Adds an empty LinearLayout to the domains layout; AddExcludeDomainsItem always appends
        /// to the last child, so this row must exist before any item is added.
        /// </summary>
        void AddExcludeDomainsRow()
        {
            LinearLayout domainsLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_exclude_domains_layout);

            LinearLayout row = new LinearLayout(mContext);
            LinearLayout.LayoutParams row_params = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            domainsLayout.AddView(row, row_params);
            row.RequestLayout();
        }

        /// <summary>
        /// Builds one tappable chip for a domain; tapping it removes that domain from the options.
        /// </summary>
        void AddExcludeDomainsItem(string domain)
        {
            MondoAndroidHelper.LogDebug("AddExcludeDomainsItem adding  " + domain);

            LinearLayout domainsLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.options_exclude_domains_layout);

            var scroll_container = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_scroll_container);
            scroll_container.Clickable = true;
            // The shared container keeps one Click handler: the one attached before is removed.
            scroll_container.Click -= scrollContainerClick;
            // The handler only refreshes the UI timeout, so taps on the container keep the screen
            // from timing out.
            scrollContainerClick = (object sender, EventArgs e) => {
                mWebViewClientGui.updateUITimeout(tagCloudLayout);
            };
            scroll_container.Click += scrollContainerClick;

            LinearLayout domain_item = (LinearLayout)mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.searchterm, null, false);

            LinearLayout.LayoutParams item_params = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            TextView search_terms_textview = domain_item.FindViewById<TextView>(Resource.Id.search_terms_textview);
            search_terms_textview.Typeface = mContext.main_bold_font;
            search_terms_textview.Text = domain;
            // The domain is stored in a tag on the chip, keyed by the text view's id, so the click
            // handler reads it from the sender and needs no captured variable.
            var tag = new ViewHolder();
            tag.search_terms = domain;
            domain_item.SetTag(Resource.Id.search_terms_textview, tag);

            domain_item.Clickable = true;
            domain_item.Click += (object sender, EventArgs e) => {
                ViewHolder mytag = (ViewHolder)(sender as View).GetTag(Resource.Id.search_terms_textview);
                RemoveExcludedDomainItem(mytag.search_terms);
                MondoAndroidHelper.LogDebug("remove domain");
            };

            // The last child is the row added by AddExcludeDomainsRow in DrawExcludedDomains.
            LinearLayout domainRow = (LinearLayout)domainsLayout.GetChildAt(domainsLayout.ChildCount - 1);

            domainRow.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            domain_item.Measure(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            scroll_container.Measure(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            int screenWidth = overall_width - (int)System.Math.Round(40 * Application.Context.Resources.DisplayMetrics.Density);

            MondoAndroidHelper.LogDebug("domainRow width: " + domainRow.MeasuredWidth + " object width: " + domain_item.MeasuredWidth + " screen: " + screenWidth);

            domainRow.AddView(domain_item, item_params);

            domainRow.RequestLayout();

        }

        /// <summary>
        /// Adds the entry text, lowercased, to excluded_domains and returns false when it is
        /// already listed, leaving the entry text in place. Otherwise it returns true right away,
        /// and saving and redrawing are queued on the UI thread.
        /// </summary>
        bool AddExcludedDomain()
        {
            EditText editvalue = mPlayerActivity.FindViewById<EditText>(Resource.Id.options_excluded_domain_entry);

            MondoOptionDetails details = mContext.OptionDetails;
            // An empty excluded_domains splits into one "" entry, which the Remove below drops
            // before joining.
            List<string> domains = details.excluded_domains.Split("|").ToList();

            if (domains.Contains(editvalue.Text.ToLower()))
            {
                return false;
            }
            else
            {
                domains.Add(editvalue.Text.ToLower());
                // Example: "" plus "A.com" becomes ["", "a.com"], then ["a.com"], and is stored as
                // "a.com"; adding "b.com" next gives "a.com|b.com". List.Remove drops only the
                // first empty entry.
                domains.Remove("");
                details.excluded_domains = string.Join("|", domains);

                editvalue.Text = "";
                    mPlayerActivity.RunOnUiThread(() =>
                    {
                        mContext.SetOptDetails(details, true);

                        DrawExcludedDomains();
                        SaveOptions();

                        MondoAndroidHelper.LogDebug("AlvoRoCloud.AddExcludedDomain " + mContext.OptionDetails.excluded_domains);

                    });
                    return (true);
            }
        }

        /// <summary>
        /// Called from a chip's click handler with the exact stored text, so the match is
        /// case-sensitive against the split list.
        /// </summary>
        public void RemoveExcludedDomainItem(string domain)
        {
            EditText editvalue = mPlayerActivity.FindViewById<EditText>(Resource.Id.options_excluded_domain_entry);

            MondoOptionDetails details = mContext.OptionDetails;

            List<string> domains = details.excluded_domains.Split("|").ToList();
            // Example: removing "a.com" from "a.com|b.com" leaves "b.com". A domain that is not
            // listed leaves the string unchanged, but it is still saved and redrawn.
            if (domains.Contains(domain))
            {
                domains.Remove(domain);
            }
            details.excluded_domains = string.Join("|", domains);

            // The entry box is cleared here as well, so a half-typed domain is discarded when a
            // chip is removed.
            editvalue.Text = "";
            mPlayerActivity.RunOnUiThread(() =>
            {
                mContext.SetOptDetails(details, true);
                DrawExcludedDomains();
                SaveOptions();

                MondoAndroidHelper.LogDebug("AlvoRoCloud.RemoveExcludedDomainItem " + mContext.OptionDetails.excluded_domains);

            });
        }

        public void OpenTagCloud(WebViewClientGuiControls guicontrol, View view, int state)
        {
            // Setup comes first because the tag cloud fields used below are set by
            // initializeTagCloud.
            initializeTagCloud(guicontrol, view);

            // Resets the change-email box; its screen setting is replaced by tagcloud near the end
            // of this method.
            CloseChangeEmail();

            mWebViewClientGui.ResizeScreenElements(mPlayerActivity);
            mWebViewClientGui.updateUITimeout(tagCloudLayout);

            LinearLayout content = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.video_content_layout);
            LinearLayout play_list = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.playlist_scroll_container);

            content.Visibility = ViewStates.Gone;
            tagCloudEditPage.Visibility = ViewStates.Gone;
            tagCloudLayout.Visibility = ViewStates.Visible;

            tagCloudTagCloudLayout.Visibility = ViewStates.Visible;
            
            tagCloudTopSectionLayout.Visibility = ViewStates.Visible;
                RelativeLayout search_bar = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.search_bar_layout);
                TextView whats_on = mPlayerActivity.FindViewById<TextView>(Resource.Id.whats_on);
                search_bar.Visibility = ViewStates.Visible;
            // cur_filter still holds the last drawn filter here, because DrawTagCloud(-1) at the
            // end is what resets it. With -1 the "what's on" label stays hidden.
            if (this.cur_filter == -1)
            {
                whats_on.Visibility = ViewStates.Gone;
            }
            else
            {
                whats_on.Visibility = ViewStates.Visible;
            }
            play_list.Visibility = ViewStates.Gone;

            tagCloudScrollContainer.Visibility = ViewStates.Visible;


            // SHOW and GONE both start the timeout and keep the cloud visible, differing in
            // background colour and in GONE switching orientation to sensor. Any other state stops
            // the timeout and hides the cloud, search bar and labels.
            if (state == ObservableVerticalScrollView.State.SHOW)
            {
                mWebViewClientGui.UITimeoutTimerStart();

                tagCloudTagCloudLayout.Visibility = ViewStates.Visible;

                tagCloudLayout.SetBackgroundColor(Color.ParseColor("#FF39B2AE"));
            }
            else if (state == ObservableVerticalScrollView.State.GONE)
            {
                mWebViewClientGui.UITimeoutTimerStart();

                tagCloudTagCloudLayout.Visibility = ViewStates.Visible;

                tagCloudLayout.SetBackgroundColor(Color.ParseColor("#66000000"));

                mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Landscape_variable, ScreenOrientation.Sensor);
            }
            else
            {
                mWebViewClientGui.UITimeoutTimerStop();
                tagCloudTopSectionLayout.Visibility = ViewStates.Gone;

                tagCloudTagCloudLayout.Visibility = ViewStates.Gone;
                search_bar.Visibility = ViewStates.Gone;
                whats_on.Visibility = ViewStates.Gone;
                play_list.Visibility = ViewStates.Gone;
                tagCloudLayout.SetBackgroundColor(Color.ParseColor("#FF39B2AE"));
                mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Landscape_variable, ScreenOrientation.Sensor);
            }

            tagCloudSearchBox.Text = "";

            // The favourites list is rebuilt from the stored string on each opening, with empty
            // lines dropped.
            favourites = new List<string>(mContext.FavouritesString.Split(line_separators, StringSplitOptions.RemoveEmptyEntries));

            MondoAccountHelper accounthelper = new MondoAccountHelper();

            // Options are reloaded on every opening so the excluded-domain list drawn on the
            // options screen matches the server.
            FetchOptions(true);

            mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.tagcloud;
            DrawTagCloud(-1);
        }

        public void RedrawTagCloud()
        {
            // Redraws with the filter last given to DrawTagCloud.
            DrawTagCloud(cur_filter);
        }
        public void DrawTagCloud(int filter)
        {
            // The filter is recorded at once on the calling thread, while the drawing runs later
            // on the UI thread, so cur_filter can change before the draw happens.
            this.cur_filter = filter;
            mPlayerActivity.RunOnUiThread(() =>
            {
                DoDrawTagCloud(filter);
            });
        }

    }
}
