/*
 * Drives the bulk edit screens of the player, where posts built from the media list are edited,
 * approved, saved and listed. Posts live in the shared posts table, keyed by media id.
 * OpenEditScreen rebuilds the list in either the unapproved or the approved view. OpenEditPanel
 * opens a single-post editor for the playing media, and SavePostEditChanges writes its text back
 * to the post named by current_post_id. Approved posts are written to shared preferences as JSON
 * and read back by LoadSaveApprovedPosts, and ShowEditQueueCount keeps the submit counts in step;
 * helpers also switch the easy search form, favourites, search history and URL suggestions.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using System.Net.Sockets;
using System.Text;
using System;
using Android.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Linq;
using System.Threading.Tasks;
using Android.Views.InputMethods;
using com.alvoro.caldenor;
using Android.Gms.Analytics;
using Com.Google.Android.Gms.Analytics.Identifier;
using Newtonsoft.Json.Bson;
using PCLStorage;
using Path = System.IO.Path;
using File = Java.IO.File;
using Uri = Android.Net.Uri;
using Environment = Android.OS.Environment;

namespace ElbeRel
{
    partial class AlvoRoCloud : ObservableHorizontalScrollView.OnScrollListener, ObservableVerticalScrollView.OnScrollListener
    {

        /// <summary>
        /// Switches between the single search field and the five-field easy search form and carries
        /// the query across. True parses the main field into the five fields; false rebuilds the
        /// main field from them. Each view's buttons are shown with it and the other view's buttons
        /// are hidden.
        /// </summary>
        public void toggleEasySearch(bool state)
        {
            var searchbox = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.search_searchbox);
            var easysearch = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.easy_searchbox);

            var setadv = mPlayerActivity.FindViewById<Button>(Resource.Id.easy_search_enable);
            var undoadv = mPlayerActivity.FindViewById<Button>(Resource.Id.easy_search_undo);

            var setnormal = mPlayerActivity.FindViewById<Button>(Resource.Id.normal_search);
            var setsearch = mPlayerActivity.FindViewById<Button>(Resource.Id.search);

            var maintext = mPlayerActivity.FindViewById<EditText>(Resource.Id.search_textfield);

            var alltext = mPlayerActivity.FindViewById<EditText>(Resource.Id.search_textfield1);
            var qttext = mPlayerActivity.FindViewById<EditText>(Resource.Id.search_textfield3);
            var htext = mPlayerActivity.FindViewById<EditText>(Resource.Id.search_textfield2);
            var antext = mPlayerActivity.FindViewById<EditText>(Resource.Id.search_textfield4);
            var notext = mPlayerActivity.FindViewById<EditText>(Resource.Id.search_textfield5);

            if (state)
            {
                // When this returns null, the five fields keep whatever text they already held.
                var search_term = CaldeNor.EasySearch.FromSearchString(maintext.Text);
                if (search_term != null)
                {
                    alltext.Text = search_term.All;
                    htext.Text = search_term.Hashtag;
                    qttext.Text = search_term.Quoted;
                    antext.Text = search_term.Any;
                    notext.Text = search_term.None;
                }

                easysearch.Visibility = ViewStates.Visible;
                setadv.Visibility = ViewStates.Visible;
                setnormal.Visibility = ViewStates.Visible;

                searchbox.Visibility = ViewStates.Gone;
                setsearch.Visibility = ViewStates.Gone;
                undoadv.Visibility = ViewStates.Gone;
            }
            else
            {
                // The query is rebuilt from all five fields, so whatever the easy form holds
                // replaces the main field's text.
                var search_term = new CaldeNor.EasySearch();
                search_term.All = alltext.Text;
                search_term.Hashtag = htext.Text;
                search_term.Quoted = qttext.Text;
                search_term.Any = antext.Text;
                search_term.None = notext.Text;

                maintext.Text = search_term.ToSearchString();

                easysearch.Visibility = ViewStates.Gone;
                setadv.Visibility = ViewStates.Gone;
                setnormal.Visibility = ViewStates.Gone;

                searchbox.Visibility = ViewStates.Visible;
                setsearch.Visibility = ViewStates.Visible;
                undoadv.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Adds the search terms to favourites if they are absent, or removes them if present,
        /// matching by exact, case-sensitive equality, and sets the star icon to match. The whole
        /// list is then written to the config and pushed through SetFavourites.
        /// </summary>
        public async Task ToggleFavourite(string search_terms, ImageButton button)
        {
            int index = favourites.FindIndex(s => s.Equals(search_terms));
            if (index == -1)
            {
                favourites.Add(search_terms);
                button.SetImageResource(Resource.Drawable.star16);
            }
            else
            {
                favourites.RemoveAt(index);
                button.SetImageResource(Resource.Drawable.star16w);
            }

            // Favourites are stored as one string with a newline after each entry; empty or
            // whitespace-only entries are left out, so cats, a blank and dogs give cats and dogs,
            // each followed by a newline.
            var sb = new StringBuilder();
            favourites.ForEach(name =>
            {
                if (name.Trim().Length > 0)
                    sb.Append(name).Append("\n");
            });
            mContext.FavouritesString = sb.ToString();
            mContext.SaveConfig();

            await mContext.SetFavourites();
        }

        /// <summary>
        /// Records the search in the tag cloud history, but only while no alert is active, that is
        /// while mAlertId is "0".
        /// </summary>
        private void UpdateHistory(string search_terms)
        {
            if (mAlertsHelper.mAlertId != "0")
                return;

            // Terms are lower-cased and stripped of double quotes before matching, so Cats "Fun"
            // and cats fun share one entry.
            search_terms = search_terms.ToLower().Replace("\"", "");

            // Whole seconds since the Unix epoch, stored as the entry's age.
            int epoch = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

            int tag_index = tag_items.FindIndex(item => item.search_terms.Equals(search_terms, StringComparison.Ordinal));

            // A new term starts with score 10; a repeated term only has its age refreshed, and its
            // score stays as it was.
            if (tag_index == -1)
            {
                var entry = new TagCloudEntry();
                entry.score = 10;
                entry.age = epoch;
                entry.search_terms = search_terms;
                tag_items.Add(entry);
            }
            else
            {
                tag_items[tag_index].age = epoch;
            }
        }

        /// <summary>
        /// Sets the age of every history entry to 0 without removing any entry or changing any
        /// score.
        /// </summary>
        private void UpdateHistoryClear()
        {
            for (var i = 0; i < tag_items.Count; i++)
            {
                tag_items[i].age = 0;
            }
        }

        /// <summary>
        /// Posts a suggested URL together with the registration key and reports the outcome in a
        /// toast. A non-empty reply counts as success and an empty reply shows nothing. Any
        /// exception shows the error toast and is logged.
        /// </summary>
        public void SubmitURL(string suggested_url)
        {
            try
            {
                string url = "https://www.mediasuggest.example/cgi-bin/suggest_url.cgi";
                // The suggested URL is URL-encoded so that its own & and = characters don't split
                // the form fields.
                string postdata = "id=" + mContext.RegistrationKey + "&url="+ System.Web.HttpUtility.UrlEncode(suggested_url);

                MondoHTTPRequest mondoHTTPRequest = new MondoHTTPRequest();
                string jsonValue = mondoHTTPRequest.SendHTTPPost(url, postdata);
                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Response:" + jsonValue);
                if (!string.IsNullOrEmpty(jsonValue))
                {
                    Toast ToastMessage = Toast.MakeText(mPlayerActivity, "URL Submitted Successfully", ToastLength.Long);
                    ToastMessage.SetGravity(GravityFlags.Center, 0, 0);
                    ToastMessage.Show();
                }
            } catch (Exception e) {
                Toast ToastMessage = Toast.MakeText(mPlayerActivity, "There Was an Error Submitting This URL, Please Try Again Later", ToastLength.Long);
                ToastMessage.SetGravity(GravityFlags.Center, 0, 0);
                ToastMessage.Show();
                MondoAndroidHelper.LogException("AlvoRoCloud.SubmitURL", e);

            }
        }

        /// <summary>
        /// Writes every approved post to shared preferences as one JSON array under approved_posts;
        /// unapproved posts are not written. LoadSaveApprovedPosts reads the same preferences file
        /// and key.
        /// </summary>
        private void SaveApprovedPosts()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud SaveApprovedPosts");
            var editor = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).Edit();

            // save all approved posts
            var list = new List<Post>();
            foreach (DictionaryEntry keyvalue in posts)
            {
                var post = (Post)keyvalue.Value;
                if (post.approved)
                {
                    list.Add(post);
                }
            }
            MondoAndroidHelper.LogDebug("SaveApprovedPosts: "+ list.Count);

            var jsonSettings = new JsonSerializerSettings();
            // Reference loops are skipped instead of making serialisation throw.
            jsonSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            editor.PutString("approved_posts", JsonConvert.SerializeObject(list, jsonSettings ));

            // Commit writes synchronously, so the array is stored before the method returns.
            editor.Commit();
        }

        /// <summary>
        /// Puts the approved posts saved by SaveApprovedPosts back into posts, keyed by media id. A
        /// loaded post replaces any entry already held under the same id.
        /// </summary>
        public void LoadSaveApprovedPosts()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud LoadSaveApprovedPosts ");
            string stringvalue = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("approved_posts", "");
            List<Post> list = JsonConvert.DeserializeObject<List<Post>>(stringvalue);
            // A null result leaves posts untouched.
            if (list == null)
                return;
            MondoAndroidHelper.LogDebug("LoadSaveApprovedPosts: " + list.Count);
            foreach (var post in list)
            {

                posts[post.media_id] = post;
            }
        }

        /// <summary>
        /// Recomputes the counts on the submit bar. post_approved_count is the number of approved
        /// posts, and the queue count is the number of selected media items that are not yet
        /// approved. The submit bar is shown only in the approved view and only when at least one
        /// post is approved.
        /// </summary>
        public void ShowEditQueueCount()
        {
            int video_count = 0;
            // post_approved_count is a field, reset here so that OpenEditScreenApproved can read
            // the fresh total after calling this method.
            post_approved_count = 0;

            // get a list of the media id's that are being played
            List<String> current_queue = new List<String>();
            for (int i = 0; i < mContext.mMediaList.MediaCount; i++)
            {
                if (!mContext.mMediaList.MediaItems[i].Deselected)
                {
                    current_queue.Add(mContext.mMediaList.MediaItems[i].ID);
                    video_count++;
                }
            }

            // For example, 5 media items with 1 deselected give 4; with 3 approved posts, 2 of
            // them in the queue, the queue count becomes 2 and the approved count 3.
            foreach (DictionaryEntry keyvalue in posts)
            {
                var post = (Post)keyvalue.Value;
                if (post.approved)
                {
                    post_approved_count++;
                    if (current_queue.Contains(post.media_id))
                    {
                        video_count--;
                    }
                    
                }
            }
            var submit_button = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_edit_submit);
            if (post_approved_count>0 && show_approved)
                submit_button.Visibility = ViewStates.Visible;
            else
                submit_button.Visibility = ViewStates.Gone;
            // The counts are written on every call, even while the bar is hidden.
            mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_submit_count).Text = video_count.ToString();
            mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_submit_approved_count).Text = post_approved_count.ToString();
            mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_submit_comment).Text = "Submit " + post_approved_count.ToString() + " Videos?";
        }

        /// <summary>
        /// Opens the single-post editor for the playing media on top of the bulk edit screen. It
        /// first rebuilds that screen, then hides the list parts and shows the edit overlay with
        /// the delete button hidden, which sends the overlay's click handler to its save-and-close
        /// branch. The post is created if it is missing, and current_post_id is pointed at it so
        /// that SavePostEditChanges writes the editor's text back to it.
        /// </summary>
        public void OpenEditPanel() 
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud OpenEditPanel ");
            if (mContext.GetCurrentPlayingMedia() == null)
            {
                return; // cannot edit if we arnt connected to a media item
            }

            // ReopenEditScreen also installs the overlay click handler and clears current_post_id
            // before this method sets it again.
            ReopenEditScreen(false); // close current edit panel, saving any changes since this is a hidden edit

            // get the panels we need to hide
            var easysearch = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.easy_searchbox);
            var searchbox = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.search_searchbox);
            var videoOverlay = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.search_player_overlay);
            var searchresults = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.search_player_search_results);
            var notificationToggle = mPlayerActivity.FindViewById<FrameLayout>(Resource.Id.notification_toggle_bg);
            var approvedToggle = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_edit_bulk_submit);
            var submitButton = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_edit_submit);
            var deleteButton = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudEditDelete);

            var previewTV = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_preview_tv);

            tagCloudLayout.Visibility = ViewStates.Visible;
            tagCloudLayout.SetBackgroundColor(Color.ParseColor("#00000000"));
            previewTV.Visibility = ViewStates.Gone;
            tagCloudTopSectionLayout.Visibility = ViewStates.Gone;
            
            // Top search panel
            var searchSocial = mPlayerActivity.FindViewById<TextView>(Resource.Id.networks_button);
            var titleLayout = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.title_layout);

            searchSocial.Visibility = ViewStates.Gone;
            titleLayout.Visibility = ViewStates.Gone;

            // bottom search carousel
            var moreSuggestions = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.notification_suggetions);

            moreSuggestions.Visibility = ViewStates.Gone;

            tagCloudTagCloudLayout.Visibility = ViewStates.Gone;
            easysearch.Visibility = ViewStates.Gone;
            searchbox.Visibility = ViewStates.Gone;

            tagCloudEditPage.Visibility = ViewStates.Visible;
            tagCloudEditPage.SetBackgroundColor(Color.ParseColor("#00000000"));

            videoOverlay.Visibility = ViewStates.Gone;
            searchresults.Visibility = ViewStates.Gone;
            notificationToggle.Visibility = ViewStates.Visible;
            approvedToggle.Visibility = ViewStates.Gone;
            submitButton.Visibility = ViewStates.Gone;

            tagCloudEditOverlay.Visibility = ViewStates.Visible;
            tagCloudEditEditLayout.Visibility = ViewStates.Visible;
            tagCloudEditEditLayout.SetBackgroundColor(Color.ParseColor("#ffaaaaaa"));
            deleteButton.Visibility = ViewStates.Gone;

            var current = mContext.GetCurrentPlayingMedia();
            // An id that posts doesn't hold yields null here, and the branch below creates the
            // post.
            var post = (Post)posts[current.ID];
            if (post == null)
            {
                // add this as a new post and save
                var index = mContext.PlayIndex;
                // The fields come from the media item at PlayIndex, and the post is stored under
                // that item's ID.
                var newpost = new Post
                {
                    alert_id = mAlertsHelper.mAlertId,
                    search_terms = mWebViewClientGui.mCurrentSearchTerm,
                    approved = false,
                    hashtags = new List<string>(),
                    id = index,
                    media_id = mContext.mMediaList.MediaItems[index].ID
                };

                // Anchor tags are stripped from the title while their text is kept, so <a
                // href=x>#cats</a> clip becomes #cats clip.
                var message = System.Text.RegularExpressions.Regex.Replace(
                    mContext.mMediaList.MediaItems[index].Title, "<a .*?>", string.Empty
                ).Replace("</a>", "");

                newpost.message = message;
                newpost.url = mContext.mMediaList.MediaItems[index].MediaURL;
                // Each #word in the message is collected with its leading #, so #cats clip #fun
                // gives #cats and #fun.
                newpost.existing_hashtags = Regex.Matches(message, @"(#\w+)")
                                    .Cast<Match>()
                                    .Select(m => m.Groups[1].Value)
                                    .ToList();

                posts[mContext.mMediaList.MediaItems[index].ID] = newpost;
                post = (Post)posts[mContext.mMediaList.MediaItems[index].ID];
            }
            // SavePostEditChanges uses this id to find the post being edited.
            current_post_id = post.media_id;

            tagCloudEditEntry.Text = post.message;

            var current_url = mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_bulk_url);
            current_url.Text = current.MediaURL;

            // Counts remaining characters against a limit of 120, using the post's message shown
            // in the editor. For example, a 130-character message shows -10 in red.
            var char_len = 120 - post.message.Length;
            tagCloudEditEntryCounter.Text = char_len.ToString();
            if (char_len < 0)
                tagCloudEditEntryCounter.SetTextColor(Color.Red);
            else
                tagCloudEditEntryCounter.SetTextColor(Color.DarkGray);

            tagCloudEditEntry.RequestFocus();
            var imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(tagCloudEditEntry, ShowFlags.Forced);

        }

        /// <summary>
        /// Hides the tag cloud layout, restores the edit backgrounds, lets the web view controls
        /// close their own panel and hides the keyboard. It doesn't save; the overlay handler calls
        /// SavePostEditChanges before calling this.
        /// </summary>
        public void CloseEditPanel()
        {
            tagCloudLayout.Visibility = ViewStates.Gone;
            tagCloudEditPage.SetBackgroundColor(Color.ParseColor("#00000000"));
            tagCloudEditEditLayout.SetBackgroundColor(Color.ParseColor("#ffffffff"));
            mWebViewClientGui.CloseEditPanel();
            InputMethodManager imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(tagCloudEditEntry.WindowToken, HideSoftInputFlags.None);

        }

        /// <summary>
        /// Refreshes the counts, then opens the approved view for the current alert if any post is
        /// approved, and the unapproved view otherwise.
        /// </summary>
        public void OpenEditScreenApproved() 
        {
            ShowEditQueueCount();
            MondoAndroidHelper.LogDebug("AlvoRoCloud OpenEditScreenApproved " + post_approved_count);
            var show = false;
            if (post_approved_count > 0)
                show = true;
            OpenEditScreen(mWebViewClientGui, null, mAlertsHelper.mAlertId, show);
        }

        /// <summary>
        /// Saves the open editor's text, approving its post when approve is true, then forgets the
        /// edited post and rebuilds the edit screen for the same alert in its current view.
        /// </summary>
        public void ReopenEditScreen(bool approve)
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud ReopenEditScreen ");
            SavePostEditChanges(approve);
            current_post_id = "";
            OpenEditScreen(mWebViewClientGui, null, mAlertsHelper.mAlertId, show_approved);
        }

        /// <summary>
        /// Builds the bulk edit list screen for an alert. It stops the UI timeout, reports a first
        /// share once, and sets the shared state: the alert id, the view mode and no post being
        /// edited. It then initialises the tag cloud, lays out the panels and wires the overlay and
        /// page handlers. Finally it refills the list, either with approved posts in approval order
        /// or with the selected media's unapproved posts, creating posts for any media that has
        /// none.
        /// </summary>
        public void OpenEditScreen(WebViewClientGuiControls guicontrol, View view, string alert_id, bool approved)
        {
            mWebViewClientGui.UITimeoutTimerStop();

            // Gives the alert an empty hashtag list the first time it is seen.
            if (!mAlertsHelper.hashtags.ContainsKey(alert_id))
            {
                mAlertsHelper.hashtags[alert_id] = new List<string>();
            }

            MondoAndroidHelper.LogDebug("AlvoRoCloud OpenEditScreen " + alert_id );
            CloseEditPostSubmision();

            // Reports the first share once. The option flag is set only when the reply is "0", so
            // any other reply means the report is tried again on the next open.
            if (!mContext.OptionDetails.FirstShare)
            {
                try
                {
                    var payload = "id=" + mContext.RegistrationKey + "&first_share=1";

                    MondoHTTPRequest mhttp = new MondoHTTPRequest();
                    string response = mhttp.SendHTTPPost(bulk_submit_url, payload);
                    MondoAndroidHelper.LogDebug("Post:" + payload);

                    if (response == "0") {
                        MondoAndroidHelper.LogDebug("Response:" + response);
                        var options = mContext.OptionDetails;
                        options.FirstShare = true;
                        mContext.SetOptDetails(options, false);
                    }
                    else {
                        MondoAndroidHelper.LogDebug("Bad Response:" + response);
                    }
                }
                catch (Exception e)
                {
                    MondoAndroidHelper.LogException("AlvoRoCloud FetchServices", e);
                    // If the report throws, the method returns here and the screen is not rebuilt.
                    return;
                }
            }

            // hide keyboard on the
            InputMethodManager imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(tagCloudEditEntry.WindowToken, HideSoftInputFlags.None);

            mWebViewClientGui.ResizeScreenElements(mPlayerActivity);

            // Cleared before the list is drawn, so a later SavePostEditChanges finds no post and
            // does nothing until OpenEditPanel picks one.
            current_post_id = "";
            mAlertsHelper.mAlertId = alert_id;
            // show_approved records the view mode; ReopenEditScreen and ShowEditQueueCount read
            // it.
            show_approved = approved; 


            initializeTagCloud(guicontrol, view);

            // Update the player UI timeout for the player_ui, always passing the control layout as the parameter
            mWebViewClientGui.updateUITimeout(tagCloudLayout);

            tagCloudLayout.Visibility = ViewStates.Visible;
            tagCloudTagCloudLayout.Visibility = ViewStates.Gone;
            tagCloudTopSectionLayout.Visibility = ViewStates.Gone;
            var searchSocial = mPlayerActivity.FindViewById<TextView>(Resource.Id.networks_button);
            var titleLayout = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.title_layout);

            searchSocial.Visibility = ViewStates.Gone;
            titleLayout.Visibility = ViewStates.Gone;
            
            var moreSuggestions = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.notification_suggetions);

            moreSuggestions.Visibility = ViewStates.Gone;
            
            tagCloudScrollContainer.Visibility = ViewStates.Gone;
            carouselLayout.Visibility = ViewStates.Gone;
            var videoOverlay = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.search_player_overlay);
            var searchresults = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.search_player_search_results);
            var notificationToggle = mPlayerActivity.FindViewById<FrameLayout>(Resource.Id.notification_toggle_bg);
            var approvedToggle = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_edit_bulk_submit);
            var submitButton = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tag_cloud_edit_submit);
            var deleteButton = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudEditDelete);

            videoOverlay.Visibility = ViewStates.Visible;
            searchresults.Visibility = ViewStates.Visible;
            notificationToggle.Visibility = ViewStates.Visible;
            approvedToggle.Visibility = ViewStates.Visible;
            submitButton.Visibility = ViewStates.Visible;

            tagCloudEditOverlay.Visibility = ViewStates.Gone;
            tagCloudEditEditLayout.Visibility = ViewStates.Gone;
            tagCloudEditEditLayout.SetBackgroundColor(Color.ParseColor("#ffaaaaaa"));
            deleteButton.Visibility = ViewStates.Visible;

            mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.bulkedit;

            tagCloudEditOverlay.Visibility = ViewStates.Gone;
            tagCloudEditOverlay.Clickable = true;
            // The old handler is detached before a new one is built, so repeated opens leave one
            // handler attached rather than a growing chain.
            tagCloudEditOverlay.Click -= tagCloudEditOverlayClick;
            tagCloudEditOverlayClick = (sender, e) =>
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud overlay click ");
                // Delete is visible in the list view and hidden by OpenEditPanel, so this test
                // tells which screen is open. The list view is reopened without approving, while
                // the single-post editor saves its text and closes.
                if (deleteButton.Visibility == ViewStates.Visible)
                {
                    ReopenEditScreen(false);
                }
                else
                {
                    SavePostEditChanges(false);
                    CloseEditPanel();
                }
            };
            tagCloudEditOverlay.Click += tagCloudEditOverlayClick;


            tagCloudEditEditLayout.Visibility = ViewStates.Gone;

            var secondarySearchbox = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.secondary_searchbox);
            secondarySearchbox.Visibility = ViewStates.Gone;

            var tagCloudEditSearch = mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_search);
            // The label shows the search term while no notification alert is active, and the alert
            // title otherwise; an empty value leaves the label's previous text.
            if (mWebViewClientGui.mNotificationAlertId == "0")
            {
                if (mWebViewClientGui.mCurrentSearchTerm != "")
                {
                    tagCloudEditSearch.Text = mWebViewClientGui.mCurrentSearchTerm;
                }
            }
            else if (mWebViewClientGui.mNotificationAlertTitle != "")
            {
                tagCloudEditSearch.Text = mWebViewClientGui.mNotificationAlertTitle;
            }

            var tagCloudEditToggle1 = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.tag_cloud_edit_toggle1);
            var tagCloudEditToggle1TV = mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_toggle1_tv);
            var tagCloudEditToggle2 = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.tag_cloud_edit_toggle2);
            var tagCloudEditToggle2TV = mPlayerActivity.FindViewById<TextView>(Resource.Id.tag_cloud_edit_toggle2_tv);

            // In the approved view toggle1 gets the grey background with white text and toggle2
            // the white one with grey text; in the unapproved view the two swap.
            if (approved)
            {
                submitButton.Visibility = ViewStates.Visible;
                tagCloudEditToggle1.SetBackgroundResource(Resource.Drawable.grey_area_lt);
                tagCloudEditToggle2.SetBackgroundResource(Resource.Drawable.white_area_rt);
                tagCloudEditToggle1TV.SetTextColor(Color.ParseColor("#FFFFFFFF"));
                tagCloudEditToggle2TV.SetTextColor(Color.ParseColor("#aaaaaa"));
            }
            else
            {
                submitButton.Visibility = ViewStates.Gone;
                tagCloudEditToggle1.SetBackgroundResource(Resource.Drawable.white_area_lt);
                tagCloudEditToggle2.SetBackgroundResource(Resource.Drawable.grey_area_rt);
                tagCloudEditToggle1TV.SetTextColor(Color.ParseColor("#aaaaaa"));
                tagCloudEditToggle2TV.SetTextColor(Color.ParseColor("#ffffff"));
            }

            // This runs after the toggle branch, so its rule for the submit bar (approved view and
            // at least one approved post) overrides the visibility set above.
            ShowEditQueueCount();


            mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.bulkedit;
            tagCloudEditPage.Visibility = ViewStates.Visible;
            tagCloudEditPage.SetBackgroundColor(Color.ParseColor("#ffffffff"));
            // A clickable page with a handler that only logs takes taps on the page itself instead
            // of letting them reach the views beneath it.
            tagCloudEditPage.Clickable = true;
            tagCloudEditPage.Click -= tagCloudEditPageClick;
            tagCloudEditPageClick = (sender, e) =>
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud.OpenEditScreen page clicked");
            };
            tagCloudEditPage.Click += tagCloudEditPageClick;

            var tagCloudEditButtons = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.tag_cloud_edit_delete_buttons);
            tagCloudEditButtons.Visibility = ViewStates.Visible;
            // The list is cleared before it is refilled, so each open shows each post once.
            tagCloudEditLayout.RemoveAllViews();

            // fetch the saved posts, if we find one, reload it, other wise insert a blank
            if (approved)
            {
                // Pairs of approval order and media id, sorted so posts appear in the order they
                // were approved; orders 3, 1, 2 are drawn as 1, 2, 3.
                var list = new List<KeyValuePair<int, String>>();

                foreach (DictionaryEntry keyvalue in posts)
                {
                    var post = (Post)keyvalue.Value;                    
                    if (post.approved)
                    {
                        // add this to our sort list
                        list.Add(new KeyValuePair<int, String>(post.approved_order, keyvalue.Key.ToString()));
                    }
                }

                list.Sort(sort_approved);
                foreach (KeyValuePair<int, String> item in list)
                {
                        DrawPostEntry(item.Value);
                }
            }
            else
            {
                // Walks the media list in play order, skipping deselected items and posts that are
                // already approved, and draws the rest.
                for (var i = 0; i < mContext.mMediaList.MediaCount; i++)
                {
                    MondoAndroidHelper.LogDebug("AlvoRoCloud.OpenEditScreen adding object  "+mContext.mMediaList.MediaItems[i].Title);
                    if (mContext.mMediaList.MediaItems[i].Deselected)
                    {
                        MondoAndroidHelper.LogDebug("AlvoRoCloud.OpenEditScreen object deselected");
                        continue;
                    }

                    // Media without a post get a new unapproved one, built as in OpenEditPanel but
                    // with id set to the list position i. Because it is unapproved,
                    // SaveApprovedPosts doesn't write it, so it lives only in posts.
                    if (posts[mContext.mMediaList.MediaItems[i].ID] == null)
                    {
                        // add this as a new post and save
                        var newpost = new Post
                        {
                            alert_id = mAlertsHelper.mAlertId,
                            search_terms = mWebViewClientGui.mCurrentSearchTerm,
                            approved = false,
                            hashtags = new List<string>(),
                            id = i,
                            media_id = mContext.mMediaList.MediaItems[i].ID
                        };

                        var message = System.Text.RegularExpressions.Regex.Replace(mContext.mMediaList.MediaItems[i].Title, "<a .*?>", string.Empty
                        ).Replace("</a>", "");

                        newpost.message = message;
                        newpost.url = mContext.mMediaList.MediaItems[i].MediaURL;
                        newpost.existing_hashtags = Regex.Matches(message, @"(#\w+)")
                                            .Cast<Match>()
                                            .Select(m => m.Groups[1].Value)
                                            .ToList();

                        posts[mContext.mMediaList.MediaItems[i].ID] = newpost;
                    } 
                    else
                    {
                        var post = (Post)posts[mContext.mMediaList.MediaItems[i].ID];
                        if (post.approved)
                        {
                            continue; // skip approved items if we're editing un-approved
                        }
                    }

                    DrawPostEntry(mContext.mMediaList.MediaItems[i].ID);
                }
            }

        }
        /// <summary>
        /// Hides the three columns of the submission form.
        /// </summary>
        public void CloseEditPostSubmision()
        {
            mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitCenterForm).Visibility = ViewStates.Gone;
            mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitLeftCenterForm).Visibility = ViewStates.Gone;
            mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitRightCenterForm).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Keeps the editor's text in the post being edited; approve also approves it. Approved
        /// posts are saved, so they survive a restart.
        /// </summary>
        public void SavePostEditChanges(bool approve)
        {
            // An empty or unknown current_post_id yields null, so calls made while no post is open
            // do nothing.
            var post = (Post)posts[current_post_id];
            if (post == null)
            {
                return;
            }
            post.message = tagCloudEditEntry.Text;
            // Approving takes the next number from post_approved_order, so with the counter at 4
            // the post gets 4 and the counter becomes 5. A post that is already approved keeps its
            // number, and that number fixes its place in the approved list.
            if (approve && !post.approved)
            {
                post.approved = true;
                post.approved_order = post_approved_order++;
            }
            // This runs on every save, not only on approval, so edits to a post that is already
            // approved are saved as well.
            SaveApprovedPosts();
        }

        /// <summary>
        /// Adds one post to the edit list: its text, link and hashtags.
        /// </summary>
        public void DrawPostEntry(string media_id)
        {
            var post = (Post)posts[media_id];
            var entry = new TextView(mContext);
            entry.Typeface = mContext.main_font;
            // Three lines: the message, the URL, then the existing hashtags followed by the added
            // ones, separated by spaces; existing #a and added #b give #a #b.
            entry.Text = post.message + "\n" + post.url + "\n" + string.Join(" ", post.existing_hashtags.Concat(post.hashtags));
            tagCloudEditLayout.AddView(entry);
        }

        /// <summary>
        /// Comparison for List.Sort that orders pairs by approval order, lowest first.
        /// </summary>
        static int sort_approved(KeyValuePair<int,string> a, KeyValuePair<int, string> b)
        {
            return a.Key.CompareTo(b.Key);
        }
    }



}
