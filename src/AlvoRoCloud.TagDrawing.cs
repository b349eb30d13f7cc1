/*
 * Builds the tag-browser panel of the player screen for one filter: trending, favourites, history,
 * saved alert topics or autopilots, or clears it for -1. DoDrawTagCloud parses the tag-cloud text
 * into tag_items, erases the old views and builds one of two layouts. In landscape it stacks
 * several horizontal rows inside a horizontal scroll view; in portrait it uses one wrapping
 * FlowLayout inside a vertical scroll view. It then styles the top filter buttons and feeds
 * entries to AddTag, AddAllFavourites or AddManageAlerts. Those helpers rely on fields set during
 * that setup (scroll_rows, vertical_scroll_container, vertical_padding, the display size), so they
 * must run after it. Each entry keeps a ViewHolder in its view tag, and taps read it back to start
 * a search or open the alerts editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Security;
using static Android.Widget.AbsListView;

namespace ElbeRel
{
    internal partial class AlvoRoCloud : com.alvoro.caldenor.ObservableHorizontalScrollView.OnScrollListener
        , com.alvoro.caldenor.ObservableVerticalScrollView.OnScrollListener
    {
        /// <summary>
        /// Filter values are 0 trending, 1 favourites, 2 history, 3 saved searches, 4 autopilots,
        /// and -1 clears the panel. Any other value highlights no button and leaves the label text
        /// unchanged. It then falls into the age-sorted branch without the age filter that 2
        /// applies, so it draws like history but also includes entries whose age is 0.
        /// </summary>
        public void DoDrawTagCloud(int filter)
        {
            // cur_filter is stored before the busy check, so even a call that returns early
            // records the requested filter.
            cur_filter = filter;
            MondoAndroidHelper.LogDebug("AlvoRoCloud.DrawTagCloud started");
            // While DoDrawTagCloud_flag is set nothing is drawn. This method only ever clears the
            // flag, at its end, and a -1 call returns before reaching that point.
            if (DoDrawTagCloud_flag) return;
            TextView tagCloudFilterText = mPlayerActivity.FindViewById<TextView>(Resource.Id.tagCloudFilterText);

            // tag_items is filled only while it is empty, so TagCloudText is parsed on the first
            // draw and reused afterwards. An empty text leaves the list empty, and parsing is
            // tried again on the next call.
            if (tag_items.Count == 0)
            {
                string[] lines = mContext.TagCloudText.Split(line_separators, StringSplitOptions.RemoveEmptyEntries);
                for (int idx = 0; idx < lines.Length; idx++)
                {
                    if (lines[idx].Trim().Length != 0)
                    {
                        // With a limit of 3, the first two separators split off the score and the
                        // age, and the rest of the line becomes the search terms, separators
                        // included. Records with fewer than three non-empty fields are dropped. A
                        // score or age that is not a number makes Parse throw out of the whole
                        // call.
                        string[] fields = lines[idx].Split(record_separators, 3, StringSplitOptions.RemoveEmptyEntries);
                        if (fields.Length >= 3)
                        {
                            TagCloudEntry tce = new TagCloudEntry();
                            tce.score = float.Parse(fields[0]);
                            tce.age = double.Parse(fields[1]);
                            tce.search_terms = fields[2];
                            tag_items.Add(tce);
                        }
                    }
                }
            }

            // Old views are removed before the filter check, so filter -1 leaves an empty panel
            // with its label hidden.
            EraseTagCloud();

            if (filter == -1)
            {
                tagCloudFilterText.Visibility = ViewStates.Gone;
                return;
            }
            else
            {
                tagCloudFilterText.Visibility = ViewStates.Visible;
            }

            // Orientation is decided from the current display size: a display wider than it is
            // tall counts as landscape. AddTag later recomputes the same rule from these two
            // fields.
            overall_width = Application.Context.Resources.DisplayMetrics.WidthPixels;
            overall_height = Application.Context.Resources.DisplayMetrics.HeightPixels;
            is_landscape = overall_width > overall_height;

            Button tagCloudClearButton= mPlayerActivity.FindViewById<Button>(Resource.Id.searchBarClear);

            float Density = Application.Context.Resources.DisplayMetrics.Density;

            // Row count comes from the screen height in dp. For example, 1920 px at density 3 is
            // 640 dp, which gives 5 rows, and 1080 px at density 3 is 360 dp, which gives 4. At
            // 320 dp or less, row_count keeps whatever value it already held.
            if ( (float)overall_height/Density > 500 ) row_count = 5;
            else if ( (float)overall_height/Density > 320 ) row_count = 4;

            // This vertical stack holds the horizontal rows. It is created anew on every draw but
            // is only placed on screen in landscape.
            tagCloudObjectLayout = new LinearLayout(mContext);
            LinearLayout.LayoutParams scroll_row_layout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
            FrameLayout.LayoutParams tcsc_layout_params = new FrameLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
            FrameLayout.LayoutParams tcsc_layout_params_vertical = new FrameLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            tagCloudObjectLayout.Orientation = Orientation.Vertical;
            if (is_landscape)
            {
                // 5 dp is converted to pixels and used as the left inset of the stack and as the
                // padding on every side of each row.
                padding = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Application.Context.Resources.DisplayMetrics));
                tagCloudObjectLayout.SetPadding(padding,0,0,0);
                tagCloudScrollView = new com.alvoro.caldenor.ObservableHorizontalScrollView(mContext);

                // With LayoutTransition null, adding many tags below triggers no change
                // animations.
                tagCloudScrollView.LayoutTransition = null;
                // The class itself receives scroll events from either scroll view, through the two
                // OnScrollListener interfaces it implements.
                tagCloudScrollView.SetOnScrollListener(this);

                scroll_rows = new LinearLayout[row_count];

                // Rows are created from the last index down, and each one is inserted at position
                // 0, so the final child order matches the array. With 5 rows the stack is [4]
                // after idx 4 and [3,4] after idx 3, and it ends as [0,1,2,3,4], with
                // scroll_rows[0] on top.
                for (int idx = row_count - 1; idx >= 0; idx--)
                {
                    scroll_rows[idx] = new LinearLayout(mContext);
                    LinearLayout.LayoutParams sr_layout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

                    scroll_rows[idx].Orientation = Orientation.Horizontal;
                    scroll_rows[idx].SetPadding(padding, padding, padding, padding);
                    tagCloudObjectLayout.AddView(scroll_rows[idx], 0, sr_layout);
                }

                // The nesting is container, then scroll view, then vertical stack, then rows.
                // Index 0 puts the new scroll view first in the container.
                tagCloudScrollView.AddView(tagCloudObjectLayout, 0, scroll_row_layout);
                tagCloudScrollContainer.AddView(tagCloudScrollView, 0, tcsc_layout_params);
            }
            else
            {
                tagCloudScrollViewVertical = new com.alvoro.caldenor.ObservableVerticalScrollView(mContext);

                tagCloudScrollViewVertical.LayoutTransition = null;
                tagCloudScrollViewVertical.SetOnScrollListener(this);

                // In portrait a single FlowLayout holds all tags and wraps them onto new lines by
                // width, so no row balancing is done there.
                vertical_scroll_container = new Apmem.FlowLayout(mContext);
                Apmem.FlowLayout.LayoutParams fl_layout = new Apmem.FlowLayout.LayoutParams(Apmem.FlowLayout.LayoutParams.MatchParent, Apmem.FlowLayout.LayoutParams.WrapContent);
                // Side padding is 20 dp and top padding is 10 dp. vertical_padding is kept in a
                // field because the helpers apply it above and below each portrait entry.
                int side_padding = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Application.Context.Resources.DisplayMetrics));
                vertical_padding = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, Application.Context.Resources.DisplayMetrics));

                vertical_scroll_container.SetPadding(side_padding, vertical_padding, side_padding, 0);
                // The FlowLayout debug drawing stays off, so no outlines are painted around the tags.
                vertical_scroll_container.DebugDraw = false;
                vertical_scroll_container.Gravity = GravityFlags.NoGravity;
                // 0 is the left-to-right layout direction value.
                vertical_scroll_container.LayoutDirection = 0;

                tagCloudScrollViewVertical.AddView(vertical_scroll_container, 0, fl_layout);
                tagCloudScrollContainer.AddView(tagCloudScrollViewVertical, 0, tcsc_layout_params_vertical);
            }


            // All six top buttons get the bold font on every draw, including the clear button
            // fetched earlier.
            Button tagCloudTrending = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudTrending);
            tagCloudTrending.Typeface  = mContext.main_bold_font;
            Button tagCloudFavorites = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudFavorites);
            tagCloudFavorites.Typeface = mContext.main_bold_font;
            Button tagCloudHomeHistory = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudHomeHistory);
            tagCloudHomeHistory.Typeface = mContext.main_bold_font;
            tagCloudClearButton.Typeface = mContext.main_bold_font;
            Button tagCloudAlerts = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudAlertsButton);
            tagCloudAlerts.Typeface = mContext.main_bold_font;
            Button tagCloudAutopilots = mPlayerActivity.FindViewById<Button>(Resource.Id.tagCloudAutopilots);
            tagCloudAutopilots.Typeface = mContext.main_bold_font;


            // Each branch gives the pressed background and the accent text colour to the one
            // button that matches the filter. It resets the others to the normal background with
            // white text, then sets the label. The clear button is reset in every branch and never
            // highlighted.
            if (filter == 0)
            {
                tagCloudTrending.SetBackgroundResource(Resource.Drawable.tagcloud_top_button_pressed);
                tagCloudTrending.SetTextColor(Color.ParseColor("#ff3bb2ae"));

                tagCloudFavorites.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudFavorites.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudHomeHistory.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudHomeHistory.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudClearButton.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudClearButton.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAlerts.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAlerts.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAutopilots.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAutopilots.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFilterText.Text = "TRENDING";
            } else if (filter == 1)
            {
                tagCloudTrending.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudTrending.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFavorites.SetBackgroundResource(Resource.Drawable.tagcloud_top_button_pressed);
                tagCloudFavorites.SetTextColor(Color.ParseColor("#ff3bb2ae"));

                tagCloudHomeHistory.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudHomeHistory.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudClearButton.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudClearButton.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAlerts.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAlerts.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAutopilots.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAutopilots.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFilterText.Text = "FAVORITES";
            } else if (filter == 2)
            {
                tagCloudTrending.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudTrending.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFavorites.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudFavorites.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudHomeHistory.SetBackgroundResource(Resource.Drawable.tagcloud_top_button_pressed);
                tagCloudHomeHistory.SetTextColor(Color.ParseColor("#ff3bb2ae"));

                tagCloudClearButton.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudClearButton.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAlerts.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAlerts.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAutopilots.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAutopilots.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFilterText.Text = "HISTORY";
            } else if (filter == 3)
            {
                tagCloudTrending.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudTrending.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFavorites.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudFavorites.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudHomeHistory.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudHomeHistory.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudClearButton.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudClearButton.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAlerts.SetBackgroundResource(Resource.Drawable.tagcloud_top_button_pressed);
                tagCloudAlerts.SetTextColor(Color.ParseColor("#ff3bb2ae"));

                tagCloudAutopilots.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAutopilots.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFilterText.Text = "SAVED SEARCHES";
            }
            else if (filter == 4)
            {
                tagCloudTrending.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudTrending.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudFavorites.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudFavorites.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudHomeHistory.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudHomeHistory.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudClearButton.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudClearButton.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAlerts.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
                tagCloudAlerts.SetTextColor(Color.ParseColor("#FFFFFFFF"));

                tagCloudAutopilots.SetBackgroundResource(Resource.Drawable.tagcloud_top_button_pressed);
                tagCloudAutopilots.SetTextColor(Color.ParseColor("#ff3bb2ae"));

                tagCloudFilterText.Text = "AUTOPILOTS";
            }

            // The favourites list is sorted in place with the default string comparer before
            // drawing, so the shared list keeps that order.
            if (filter == 1)
            {
                favourites.Sort();

                // This counts non-blank entries. The PLAY ALL entry is added only when there are
                // at least two, so a single favourite is shown alone.
                int valid_tag = 0;
                for (int idx = 0; idx < favourites.Count; idx++)
                {
                    if (favourites[idx].Trim().Length != 0) valid_tag = valid_tag + 1;
                }

                if (valid_tag > 1) AddAllFavourites();

                for (int idx = 0; idx < favourites.Count; idx++)
                {
                    // Blank entries are skipped, and the rest are passed trimmed with alert id
                    // "0", which marks a plain search tag.
                    if (favourites[idx].Trim().Length != 0) AddTag(favourites[idx].Trim(), "0");
                }
            }
            else if (filter == 3)
            {
                // The ADD TOPICS entry goes first, then one tag per topic in the dictionary's
                // enumeration order.
                AddManageAlerts();
                foreach (string id in mAlertsHelper.all_topics.Keys)
                {
                    // Keys that are blank or "0" are skipped, because AddTag treats "0" as a plain
                    // search rather than a topic key.
                    if (id.Trim() == "" || id == "0") continue;
                    MondoAlertsHelper.AlertEntry ae = mAlertsHelper.all_topics[id];

                    AddTag(ae.alert_title, ae.alert_id);
                }
            }
            else if (filter == 4)
            {
                // Autopilot tags are drawn by the autopilot object, not through AddTag.
                mAutopilot.DrawAutopilotTags();
            }
            else
            {
                // Trending sorts by score, highest first. History, and any other value, sorts by
                // age, largest first. Both sorts reorder tag_items in place, so the list keeps the
                // last order used.
                if (filter == 0)
                {
                    tag_items.Sort(delegate (TagCloudEntry x, TagCloudEntry y)
                    { return y.score.CompareTo(x.score); });
                }
                else
                {
                    tag_items.Sort(delegate (TagCloudEntry x, TagCloudEntry y)
                    { return y.age.CompareTo(x.age); });
                }

                // Duplicates are detected by lowercased, trimmed text, and the first occurrence in
                // sorted order wins. For example, with "Rock" at score 9 and "rock " at score 3,
                // trending draws only the first, shown as ROCK, and its tap searches for "Rock".
                List<string> added_terms = new List<string>();
                for (int idx = 0; idx < tag_items.Count; idx++)
                {
                    if (tag_items[idx].search_terms.Trim().Length != 0)
                    {
                        // History leaves out entries with age 0; the other filters draw them.
                        if (filter != 2 || tag_items[idx].age != 0)
                        {
                            if (!(added_terms.Contains(tag_items[idx].search_terms.ToLower().Trim())))
                            {
                                added_terms.Add(tag_items[idx].search_terms.ToLower().Trim());
                                AddTag(tag_items[idx].search_terms.Trim(), "0");
                            }
                        }
                    }
                }
            }

            // The sizes logged come from the last measure pass. The helpers' RequestLayout calls
            // only schedule a new one.
            if (is_landscape)
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud.DrawTagCloud Finished: " + tagCloudScrollView.MeasuredWidth + " - " + tagCloudScrollView.MeasuredHeight + " - " + tagCloudScrollView.Top + " - " + tagCloudScrollView.Left);
            }
            else
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud.DrawTagCloud Finished: " + tagCloudScrollViewVertical.MeasuredWidth + " - " + tagCloudScrollViewVertical.MeasuredHeight + " - " + tagCloudScrollViewVertical.Top + " - " + tagCloudScrollViewVertical.Left);
            }
            DoDrawTagCloud_flag = false;
        }

        /// <summary>
        /// Adds the PLAY ALL entry ahead of the favourite tags: in the top row in landscape, or as
        /// the first flow item in portrait. Both its text and its icon search for the reserved term
        /// "_allfavorites" with alert id "0".
        /// </summary>
        private void AddAllFavourites()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.AddTag adding all favourites button ");
            LinearLayout entry;
            if (is_landscape)
            {
                // The parent is passed only so layout parameters can be generated (attachToRoot is
                // false). The entry_layout passed to AddView later replaces those parameters.
                entry = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.TagCloudEntry, scroll_rows[0], false) as LinearLayout;
            }
            else
            {
                entry = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.TagCloudEntry, tagCloudScrollViewVertical, false) as LinearLayout;
                // In portrait the horizontal padding is set to zero, and vertical_padding is
                // applied above and below.
                entry.SetPadding(0, vertical_padding, 0, vertical_padding);
            }
            LinearLayout.LayoutParams entry_layout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

            TextView tagCloudTagText = entry.FindViewById<TextView>(Resource.Id.tagCloudTagText);
            tagCloudTagText.Typeface    = mContext.main_bold_font;
            tagCloudTagText.Text        = "PLAY ALL";

            ViewHolder viewHolder_tagText   = new ViewHolder();
            viewHolder_tagText.search_terms = "_allfavorites";
            viewHolder_tagText.alert_id     = "0";
            tagCloudTagText.SetTag(Resource.Id.viewHolder, viewHolder_tagText);
            tagCloudTagText.Clickable = true;
            // The handler reads the holder back from the clicked view. It closes the cloud,
            // refreshes the UI timeout and sets the alert id. It then reads both checkboxes at tap
            // time and starts the search, passing 1 or 0 for each box.
            tagCloudTagText.Click += (sender, e) => {
                var ClickedView = sender as View;
                ViewHolder clicked_holder = (ViewHolder) ClickedView.GetTag(Resource.Id.viewHolder);

                CloseTagCloud();
                mWebViewClientGui.updateUITimeout(tagCloudLayout);
                mAlertsHelper.mAlertId = clicked_holder.alert_id;

                int read_aloud = 0, read_screen = 0;
                CheckBox tagCloudReadAloud = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudReadAloud);
                CheckBox tagCloudReadScreen = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudReadScreen);

                if (tagCloudReadAloud.Checked) read_aloud = 1;
                if (tagCloudReadScreen.Checked) read_screen = 1;

                mWebViewClientGui.DoSearch(clicked_holder.search_terms, clicked_holder.alert_id, false, read_aloud,read_screen);

                MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText all favorites click  " + clicked_holder.search_terms);
            };

            ImageButton tagCloudTagAlert = entry.FindViewById<ImageButton>(Resource.Id.tagCloudTagAlert);
            // The icon gets the delete image and its own holder with the same values. Its handler
            // runs the same steps as the text's handler.
            tagCloudTagAlert.SetImageResource(Resource.Drawable.delete_typeheel_icon);

            ViewHolder viewHolder_tagClear_all  = new ViewHolder();
            viewHolder_tagClear_all.search_terms= "_allfavorites";
            viewHolder_tagClear_all.alert_id    = "0";

            tagCloudTagAlert.SetTag(Resource.Id.viewHolder, viewHolder_tagClear_all);
            tagCloudTagAlert.Clickable = true;
            tagCloudTagAlert.Click += (sender, e) => {
                var ClickedView = sender as View;
                ViewHolder clicked_holder = (ViewHolder)ClickedView.GetTag(Resource.Id.viewHolder);

                CloseTagCloud();
                mWebViewClientGui.updateUITimeout(tagCloudLayout);
                mAlertsHelper.mAlertId = clicked_holder.alert_id;

                int read_aloud = 0, read_screen = 0;
                CheckBox tagCloudReadAloud = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudReadAloud);
                CheckBox tagCloudReadScreen = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudReadScreen);

                if (tagCloudReadAloud.Checked) read_aloud = 1;
                if (tagCloudReadScreen.Checked) read_screen = 1;

                mWebViewClientGui.DoSearch(clicked_holder.search_terms, clicked_holder.alert_id, false, read_aloud, read_screen);

                MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText all favorites click  " + clicked_holder.search_terms);
            };

            if (is_landscape)
            {
                scroll_rows[0].AddView(entry, entry_layout);
            }
            else
            {
                vertical_scroll_container.AddView(entry, entry_layout);
            }
            // Asks the container to lay out again so the new entry is measured and placed.
            tagCloudScrollContainer.RequestLayout();
        }

        /// <summary>
        /// Adds the ADD TOPICS entry at the start of the saved-searches list. A tap first checks
        /// the subscription. Without one, it switches to the portrait-variable orientation setting
        /// and opens billing; with one, it opens the editor for a new topic.
        /// </summary>
        private void AddManageAlerts()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.AddTag adding manage alerts button ");
            LinearLayout entry;
            if (is_landscape)
            {
                entry = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.TagCloudEntry, scroll_rows[0], false) as LinearLayout;
            }
            else
            {
                entry = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.TagCloudEntry, tagCloudScrollViewVertical, false) as LinearLayout;
                // Unlike the other entries, this one keeps the layout's own left and right padding
                // and replaces only the top and bottom padding.
                entry.SetPadding(entry.PaddingLeft, vertical_padding, entry.PaddingRight, vertical_padding);
            }
            LinearLayout.LayoutParams entry_layout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

            TextView tagCloudTagText = entry.FindViewById<TextView>(Resource.Id.tagCloudTagText);
            tagCloudTagText.Typeface = mContext.main_bold_font;
            tagCloudTagText.Text = "ADD TOPICS";
            // It gets the same background as an unpressed top button, and no ViewHolder is
            // attached because its handler needs none.
            tagCloudTagText.SetBackgroundResource(Resource.Drawable.tagcloud_top_button);
            tagCloudTagText.Clickable = true;

            tagCloudTagText.Click += (sender, e) => {
                MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText manage alerts click  ");

                if (!mWebViewClientGui.CheckSubscription())
                {
                    mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
                    mWebViewClientGui.OpenBilling();
                    return;
                }

                OpenAlertEditor("0");

            };

            ImageButton tagCloudTagAlert = entry.FindViewById<ImageButton>(Resource.Id.tagCloudTagAlert);
            // The side icon is hidden, so only the text responds to taps.
            tagCloudTagAlert.Visibility = ViewStates.Gone;

            if (is_landscape)
            {
                scroll_rows[0].AddView(entry, entry_layout);
            }
            else
            {
                vertical_scroll_container.AddView(entry, entry_layout);
            }
            tagCloudScrollContainer.RequestLayout();
        }

        /// <summary>
        /// Opens the alerts helper's editor on the given topic ("0" is a new one) in place of the
        /// tag browser.
        /// </summary>
        private void OpenAlertEditor(string alert_id)
        {
            // Every part of the tag browser is hidden, the UI timeout timer is stopped and the
            // current screen is marked as alerts, all before EditAlert is called at the end.
            tagCloudTagCloudLayout.Visibility = ViewStates.Gone;

            mWebViewClientGui.UITimeoutTimerStop();

            mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.alerts;
            mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);

            tagCloudTopSectionLayout.Visibility = ViewStates.Gone;
            RelativeLayout searchEditLayout = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.searchEditLayout);

            TextView tagCloudFilterText = mPlayerActivity.FindViewById<TextView>(Resource.Id.tagCloudFilterText);
            tagCloudFilterText.Visibility = ViewStates.Gone;
            searchEditLayout.Visibility = ViewStates.Gone;

            LinearLayout tagCloudFilterLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudFilterLayout);
            tagCloudFilterLayout.Visibility = ViewStates.Gone;

            mAlertsHelper.EditAlert(alert_id);
        }

        /// <summary>
        /// Adds one tag to the panel. alert_id "0" makes a plain search tag from search_terms. Any
        /// other value must be a key of all_topics: the topic's title and terms are used and
        /// search_terms is ignored, and a missing key makes the dictionary lookup throw.
        /// </summary>
        private void AddTag(string search_terms, string alert_id)
        {
            // This local value is recomputed from the stored display size with the same rule as
            // DoDrawTagCloud.
            bool is_landscape = overall_width > overall_height;

            int row_to_add = 0;

            if (is_landscape)
            {
                // Picks the narrowest row, measuring each with unspecified specs (0) to get its
                // natural width. The comparison is strict, so ties keep the lower index: widths
                // [300, 120, 120, 200] choose row 1. This keeps the rows close in length.
                for (int idx = 0; idx < scroll_rows.Length; idx++)
                {
                    scroll_rows[idx].Measure(0, 0);
                    if (scroll_rows[idx].MeasuredWidth < scroll_rows[row_to_add].MeasuredWidth) row_to_add = idx;
                }
            }

            MondoAndroidHelper.LogDebug("AlvoRoCloud.AddTag adding tag " + search_terms + " row " + row_to_add);
            LinearLayout entry;
            if (is_landscape)
            {
                entry = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.TagCloudEntry, scroll_rows[row_to_add], false) as LinearLayout;
            }
            else
            {
                entry = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.TagCloudEntry, vertical_scroll_container, false) as LinearLayout;
                // Portrait entries get no side padding and vertical_padding above and below.
                entry.SetPadding(0, vertical_padding, 0, vertical_padding);
            }

            LinearLayout.LayoutParams entry_layout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

            TextView tagCloudTagText = entry.FindViewById<TextView>(Resource.Id.tagCloudTagText);
            tagCloudTagText.Typeface = mContext.main_bold_font;

            ViewHolder viewHolder_tagText = new ViewHolder();
            // Topic tags show the upper-cased title. Their search is every non-blank term,
            // trimmed, quoted and followed by a space. For example, terms jazz, " blue note " and
            // a blank give "jazz" "blue note" with a trailing space.
            if (alert_id != "0")
            {
                MondoAlertsHelper.AlertEntry ae = mAlertsHelper.all_topics[alert_id];

                tagCloudTagText.Text = ae.alert_title.ToUpper();
                StringBuilder sb = new StringBuilder();
                for (int idx2 = 0; idx2 < ae.search_terms.Length; idx2++)
                {
                    if (ae.search_terms[idx2].Trim() != "")
                    {
                        sb.Append("\"" + ae.search_terms[idx2].Trim() + "\" ");
                    }
                }
                viewHolder_tagText.search_terms = sb.ToString();
            }
            else
            {
                // Plain tags are shown in upper case, but the search keeps the original casing.
                tagCloudTagText.Text = search_terms.ToUpper();
                viewHolder_tagText.search_terms = search_terms;
            }

            viewHolder_tagText.alert_id     = alert_id;
            tagCloudTagText.SetTag(Resource.Id.viewHolder, viewHolder_tagText);

            tagCloudTagText.Clickable = true;
            // On tap, the cloud closes and both the notification fields and the alerts helper get
            // the alert id. Topic tags pass their title on. Plain tags are first added to history
            // and clear the title. The checkboxes are read at tap time, then the search starts.
            tagCloudTagText.Click += (sender, e) => {
                var ClickedView = sender as View;
                ViewHolder clicked_holder = (ViewHolder)ClickedView.GetTag(Resource.Id.viewHolder);

                CloseTagCloud();
                mWebViewClientGui.updateUITimeout(tagCloudLayout);
                mWebViewClientGui.mNotificationAlertId = clicked_holder.alert_id;
                mAlertsHelper.mAlertId = clicked_holder.alert_id;

                if (clicked_holder.alert_id != "0")
                {
                    MondoAlertsHelper.AlertEntry ae = mAlertsHelper.all_topics[clicked_holder.alert_id];
                    mWebViewClientGui.mNotificationAlertTitle = ae.alert_title;
                }
                else
                {
                    UpdateHistory(clicked_holder.search_terms);
                    mWebViewClientGui.mNotificationAlertTitle = "";
                }

                int read_aloud = 0, read_screen = 0;
                CheckBox tagCloudReadAloud = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudReadAloud);
                CheckBox tagCloudReadScreen = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudReadScreen);

                if (tagCloudReadAloud.Checked)  read_aloud = 1;
                if (tagCloudReadScreen.Checked) read_screen = 1;

                mWebViewClientGui.DoSearch(clicked_holder.search_terms, clicked_holder.alert_id,false,read_aloud,read_screen);

                MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagText click  " + clicked_holder.search_terms);
            };

            if (alert_id != "0")
            {
                ImageButton tagCloudTagAlert = entry.FindViewById<ImageButton>(Resource.Id.tagCloudTagAlert);
                tagCloudTagAlert.SetImageResource(Resource.Drawable.add_typeheel_icon);

                // The alert icon shares its holder with the text; tapping it opens the topic in
                // the alerts editor, where it can be changed or deleted.
                tagCloudTagAlert.SetTag(Resource.Id.viewHolder, viewHolder_tagText);

                tagCloudTagAlert.Clickable = true;
                tagCloudTagAlert.Click += (sender, e) => {
                    var ClickedView = sender as View;
                    ViewHolder clicked_holder = (ViewHolder)ClickedView.GetTag(Resource.Id.viewHolder);

                    OpenAlertEditor(clicked_holder.alert_id);
                };
            }
            else
            {
                // For plain tags, the icon shows the favourite image only when search_terms
                // exactly matches a favourite, case included; otherwise the layout's default image
                // stays. A match also refreshes the UI timeout during drawing.
                ImageButton tagCloudTagAlert = entry.FindViewById<ImageButton>(Resource.Id.tagCloudTagAlert);
                if (favourites.FindIndex(s => s.Equals(search_terms)) != -1)
                {
                    tagCloudTagAlert.SetImageResource(Resource.Drawable.favorite_typeheel_icon);
                    mWebViewClientGui.updateUITimeout(tagCloudLayout);
                }

                // The icon gets its own holder holding only search_terms, so its alert id stays at
                // the ViewHolder default.
                ViewHolder viewHolder_alert         = new ViewHolder();
                viewHolder_alert.search_terms       = search_terms;

                tagCloudTagAlert.SetTag(Resource.Id.viewHolder, viewHolder_alert);
                tagCloudTagAlert.Clickable = true;
                // This handler is async. The UI timeout is refreshed before awaiting
                // ToggleFavourite, which receives the tapped button itself, and the log line runs
                // only after the toggle finishes.
                tagCloudTagAlert.Click += async (sender, e) => {
                    var ClickedView = sender as View;
                    ViewHolder clicked_holder = (ViewHolder)ClickedView.GetTag(Resource.Id.viewHolder);

                    mWebViewClientGui.updateUITimeout(tagCloudLayout);

                    await ToggleFavourite(clicked_holder.search_terms, (Android.Widget.ImageButton) sender);

                    MondoAndroidHelper.LogDebug("AlvoRoCloud.tagCloudTagStar click  " + clicked_holder.search_terms);
                };
            }

            // In landscape the entry goes to the row chosen above; in portrait it is appended to
            // the flow layout, which wraps it.
            if (is_landscape)
            {
                scroll_rows[row_to_add].AddView(entry, entry_layout);
            }
            else
            {
                vertical_scroll_container.AddView(entry, entry_layout);
            }
            tagCloudScrollContainer.RequestLayout();
        }
    }
}
