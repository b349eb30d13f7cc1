/*
 * Edits the hashtag sets of an autopilot job, and saves, stages or deletes the job itself.
 * Hashtags live in the shared hashtags object as one global set plus one set per search keyword.
 * Each set is split into fixed tags, variable tags and a variable count. Editing works on the copy
 * in temp_hashtags, and temp_hashtag_id records which set is open (-1 for the global one).
 * AddHashtagNext, ToggleHashtagItem and RemoveHashtagItem change temp_hashtags and then call
 * EditHashtag, which rebuilds the whole row list from it; SaveHashtag writes the copy back and
 * closes the editor, while SaveCurrentAutopilot validates the form into current_autopilot and
 * posts it as JSON with the hashtags embedded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Graphics;
using Android.Content;

using Flurl;
using Flurl.Http;
using Android.Net;

using Android.Views.InputMethods;

using PCLStorage;
using Android.Provider;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRel
{
    partial class Autopilot
    {
        /// <summary>
        /// Appends the words typed in the add-tag box as fixed tags of the set picked in the
        /// search-term spinner. Position 0 picks nothing, position 1 is the global set, and
        /// position p ≥ 2 is hashtags.search[p - 2]. The same p - 2 offset is passed to
        /// EditHashtag, where position 1 becomes -1.
        /// </summary>
        private void AddHashtagNext()
        {
            
            
            // temp_hashtags starts fresh here and gets clones of the chosen set, so the list built
            // below starts from the stored tags and not from unsaved editor changes.
            temp_hashtags = new AutopilotHashtagEntries();

            EditText hashtag = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilot_add_tag);
            Spinner search_term = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotHashtagSearchPicker);

            // Position 0 leaves everything untouched, including the text in the add-tag box.
            if (search_term.SelectedItemPosition == 0)
            {
                return;
            }

            if (search_term.SelectedItemPosition < 2)
            {
                // Positions 0 and 1 both fall into this branch, but 0 has already returned, so
                // this is always the global set.
                temp_hashtags.fixedHashtags = (string[])hashtags.fixedHashtags.Clone();
                temp_hashtags.variableHashtags = (string[])hashtags.variableHashtags.Clone();
                temp_hashtags.variableHashtags_count = hashtags.variableHashtags_count;
            }
            else
            {
                temp_hashtags.fixedHashtags = (string[])hashtags.search[search_term.SelectedItemPosition - 2].fixedHashtags.Clone();
                temp_hashtags.variableHashtags = (string[])hashtags.search[search_term.SelectedItemPosition - 2].variableHashtags.Clone();
                temp_hashtags.variableHashtags_count = hashtags.search[search_term.SelectedItemPosition - 2].variableHashtags_count;
            }

            // Only the fixed list grows here; new words never go into the variable list.
            List<String> hashtagList = temp_hashtags.fixedHashtags.ToList<string>();
            // Every "#" is stripped and a null separator array splits on white space, with empty
            // pieces dropped, so each entry has at least one character for the Substring below.
            // Input "#cats  dogs @me" gives "cats", "dogs" and "@me".
            string[] hashtag_new = hashtag.Text.Trim().Replace("#", "").Split((string[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < hashtag_new.Length; i++)
            {
                // Entries starting with "@" are kept as mentions, and any other entry gets one "#"
                // back, so "cats" becomes "#cats". No check is made against tags already present,
                // so a repeated word is added again.
                if (hashtag_new[i].Substring(0, 1) == "@")
                {
                    hashtagList.Add(hashtag_new[i]);
                }
                else
                {
                    hashtagList.Add("#" + hashtag_new[i]);
                }
            }

            temp_hashtags.fixedHashtags = hashtagList.ToArray();

            // The new fixed list is written straight into the stored set here, before any
            // SaveHashtag, so added tags stay even if the editor is later left without saving.
            if (search_term.SelectedItemPosition < 2)
            {
                hashtags.fixedHashtags = temp_hashtags.fixedHashtags;
            }
            else
            {
                hashtags.search[search_term.SelectedItemPosition - 2].fixedHashtags = temp_hashtags.fixedHashtags;
            }

            // Opening the editor needs more than one tag across both lists. With one tag in total,
            // for example the first one added to an empty set, the editor is closed instead and
            // only the summary is redrawn. EditHashtag with edit_new true reloads temp_hashtags
            // from the stored set that was just updated.
            if ((temp_hashtags.fixedHashtags.Length + temp_hashtags.variableHashtags.Length) > 1)
            {
                EditHashtag(search_term.SelectedItemPosition - 2, true);
            }
            else
            {
                EditHashtagClose();
            }
        }

        /// <summary>
        /// Hides the editor and destinations panels, shows the record-list buttons again, clears
        /// the add-tag box and redraws the hashtag summary. It does not touch temp_hashtags or the
        /// stored sets.
        /// </summary>
        private void EditHashtagClose()
        {
            mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_detail_destinations).Visibility = ViewStates.Gone;
            mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.buttons_autopilot_detail_record_list).Visibility = ViewStates.Visible;
            mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_edit_hashtags).Visibility = ViewStates.Gone;
            mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilot_add_tag).Text = "";

            DrawAllHashtags();
        }

        /// <summary>
        /// Shows the editor for set id and rebuilds one row per tag; -1 is the global set, and any
        /// other value is an index into hashtags.search and keywords. With edit_new true,
        /// temp_hashtags is reloaded from the stored set. With false, the current temp_hashtags is
        /// shown as it is, which is how toggle and remove redraw their changes.
        /// </summary>
        private void EditHashtag(int id, bool edit_new)
        {
            // Saved so that the row handlers and SaveHashtag, which get no id, know which set is
            // open.
            temp_hashtag_id = id;

            ScrollView hashtag_list_scroll = mAlvoRoCloud.mPlayerActivity.FindViewById<ScrollView>(Resource.Id.autopilot_hashtags_list_scroll);
            LinearLayout hashtag_list = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotHashtagsList);

            // The scroll view's height is set back to WrapContent before the rows are rebuilt, so
            // a cap applied on an earlier pass does not stay when the list gets shorter.
            ViewGroup.LayoutParams scroll_params = hashtag_list_scroll.LayoutParameters;
            scroll_params.Height = ViewGroup.LayoutParams.WrapContent;
            hashtag_list_scroll.LayoutParameters = scroll_params;
            // All rows are removed and rebuilt on every call, so no row outlives a change to
            // temp_hashtags.
            hashtag_list.RemoveAllViews();

            // Swaps the record-list buttons and destinations panel for the editor;
            // EditHashtagClose reverses these three visibility settings.
            mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.buttons_autopilot_detail_record_list).Visibility = ViewStates.Gone;
            mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_detail_destinations).Visibility = ViewStates.Gone;
            mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_edit_hashtags).Visibility = ViewStates.Visible;

            // Measure(0, 0) passes unspecified measure specs, asking for the view's natural size;
            // the check at the end measures again after the rows are added.
            hashtag_list_scroll.RequestLayout();
            hashtag_list_scroll.Measure(0, 0);

            TextView title = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView>(Resource.Id.autopilot_edit_hashtags_title);
            if (edit_new)
            {

                // A fresh object with cloned arrays means edits change only the copy until
                // SaveHashtag assigns it back.
                temp_hashtags = new AutopilotHashtagEntries();
                EditText hashtag = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilot_add_tag);
                if (id == -1)
                {
                    title.Text = "Organize Hashtags for Every Post";
                    temp_hashtags.fixedHashtags = (string[])hashtags.fixedHashtags.Clone();
                    temp_hashtags.variableHashtags = (string[])hashtags.variableHashtags.Clone();
                    temp_hashtags.variableHashtags_count = hashtags.variableHashtags_count;
                }
                else
                {
                    // keywords[id] and hashtags.search[id] share the same index, so both lists
                    // must stay in step.
                    title.Text = "Organize Hashtags for '" + keywords[id] + "' Posts";
                    temp_hashtags.fixedHashtags = (string[])hashtags.search[id].fixedHashtags.Clone();
                    temp_hashtags.variableHashtags = (string[])hashtags.search[id].variableHashtags.Clone();
                    temp_hashtags.variableHashtags_count = hashtags.search[id].variableHashtags_count;
                }
            }

            // Runs before the rows are built, so the variable-count spinner matches the current
            // number of variable tags every time the list is redrawn.
            EditHashtagSetVariableCount();

            MondoAndroidHelper.LogDebug("EditHashtag fixed: " + temp_hashtags.fixedHashtags.Length + " variable: " + temp_hashtags.variableHashtags.Length);

            // value 0 marks a fixed tag and value 1 a variable tag. Both kinds are merged into one
            // list so they are shown together in a single order.
            List<SortType> allHashtags = new List<SortType>();
            for (int i = 0; i < temp_hashtags.fixedHashtags.Length; i++)
            {
                SortType item = new SortType();
                item.text = temp_hashtags.fixedHashtags[i];
                item.value = 0;
                allHashtags.Add(item);
            }
            for (int i = 0; i < temp_hashtags.variableHashtags.Length; i++)
            {
                SortType item = new SortType();
                item.text = temp_hashtags.variableHashtags[i];
                item.value = 1;
                allHashtags.Add(item);
            }

            // Ordering is by text only, using string CompareTo, so a tag that moves between fixed
            // and variable keeps its place in the list.
            allHashtags.Sort((a, b) => a.text.CompareTo(b.text));

            // Each row holds the tag text, the "All" label, the switch, the "Variable" label and a
            // Remove button, added in that order.
            for (int i = 0; i < allHashtags.Count; i++)
            {
                MondoAndroidHelper.LogDebug("EditHashtag hashtag: start");
                LinearLayout container = new LinearLayout(mContext);
                LinearLayout.LayoutParams containerParam = new LinearLayout.LayoutParams(
                                LinearLayout.LayoutParams.MatchParent,
                                LinearLayout.LayoutParams.WrapContent);

                // Paddings are given in dp and turned into pixels with the screen density,
                // rounded. At density 2.0 this gives 16 px at the sides and 8 px at top and
                // bottom.
                int paddingLeftRight = (int)(Math.Round(8.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density));
                int paddingTopBottom = (int)(Math.Round(4.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density));
                container.SetBackgroundColor(Color.LightGray);
                container.SetPadding(paddingLeftRight, paddingTopBottom, paddingLeftRight, paddingTopBottom);
                hashtag_list.AddView(container, containerParam);

                LinearLayout text_container = new LinearLayout(mContext);
                text_container.SetGravity(GravityFlags.CenterVertical);
                LinearLayout.LayoutParams text_container_param = new LinearLayout.LayoutParams(
                                LinearLayout.LayoutParams.MatchParent,
                                LinearLayout.LayoutParams.WrapContent);
                // Weight 1 lets the tag text take whatever width the labels, switch and button
                // leave over.
                text_container_param.Weight = 1.0f;

                TextView tag = new TextView(mContext);
                tag.Typeface = mContext.main_font;
                tag.Text = allHashtags[i].text;
                tag.SetTextColor(Color.Black);
                text_container.AddView(tag);
                container.AddView(text_container, text_container_param);

                TextView all = new TextView(mContext);
                all.Typeface = mContext.main_font;
                all.Text = "All";
                // The "All" label is black for a fixed tag and grey for a variable one. The
                // "Variable" label below does the reverse, so the black label names the tag's
                // current kind.
                if (allHashtags[i].value == 1)
                {
                    all.SetTextColor(Color.Gray);
                }
                else
                {
                    all.SetTextColor(Color.Black);
                }
                all.SetPadding((int)(Math.Round(8.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)(Math.Round(4.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0);
                container.AddView(all);

                Switch item = new Switch(mContext);
                item.Typeface = mContext.main_font;
                item.TextOn = "All";
                item.TextOff = "Variable";
                // The switch is checked for a variable tag. Setting Checked before the handler is
                // attached keeps this initial value from firing ToggleHashtagItem.
                item.Checked = (allHashtags[i].value == 1);
                // data is a separate snapshot of the tag's text and kind, shared by the switch and
                // the Remove button. It stays accurate because every change rebuilds all rows with
                // new snapshots.
                SortType data = new SortType();
                data.text = allHashtags[i].text;
                data.value = allHashtags[i].value;
                item.SetTag(Resource.String.tag_glance, data);
                container.AddView(item);
                // A flip moves the tag to the other list and redraws the editor, which replaces
                // this switch.
                item.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                    Switch send_btn = (Switch)sender;
                    ToggleHashtagItem((SortType)send_btn.GetTag(Resource.String.tag_glance));
                };


                TextView variable = new TextView(mContext);
                variable.Typeface = mContext.main_font;
                variable.Text = "Variable";
                if (allHashtags[i].value == 1)
                {
                    variable.SetTextColor(Color.Black);
                }
                else
                {
                    variable.SetTextColor(Color.Gray);
                }
                variable.SetPadding((int)(Math.Round(4.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)(Math.Round(8.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0);
                container.AddView(variable);

                TextView remove = new TextView(mContext);
                remove.Typeface = mContext.main_bold_font;
                remove.Text = "Remove";
                remove.SetTextColor(Color.White);
                remove.SetBackgroundColor(Color.ParseColor("#39B2AE"));
                remove.SetPadding((int)(Math.Round(8.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)(Math.Round(4.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)(Math.Round(8.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)(Math.Round(4.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
                // The same snapshot goes on the Remove button, so removal looks in the list that
                // matched the tag's kind when the row was drawn.
                remove.SetTag(Resource.String.tag_glance, data);
                container.AddView(remove);
                remove.Clickable = true;
                remove.Click += delegate (object sender, EventArgs e) {
                    TextView btn = (TextView)sender;
                    RemoveHashtagItem((SortType)btn.GetTag(Resource.String.tag_glance));
                };

                MondoAndroidHelper.LogDebug("EditHashtag hashtag: " + allHashtags[i].text + "  " + allHashtags[i].value);
            }

            hashtag_list_scroll.RequestLayout();
            hashtag_list_scroll.Measure(0, 0);
            MondoAndroidHelper.LogDebug("EditHashtag measure: " + hashtag_list_scroll.MeasuredHeight + ":  " + Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels + " - " + (int)(Math.Round(250.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
            // The list is capped at the screen height minus 250 dp so the controls around it stay
            // on screen. On a 1920 px screen at density 3.0 the cap is 1920 - 750 = 1170 px, so a
            // list measuring 1400 px is set to 1170 px and scrolls.
            if (hashtag_list_scroll.MeasuredHeight > (Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels - (int)(Math.Round(250.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density))))
            {
                scroll_params = hashtag_list_scroll.LayoutParameters;
                scroll_params.Height = (Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels - (int)(Math.Round(250.0f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
                hashtag_list_scroll.LayoutParameters = scroll_params;
                hashtag_list_scroll.RequestLayout();
                MondoAndroidHelper.LogDebug("EditHashtag resized: " + hashtag_list_scroll.MeasuredHeight);
            }
        }

        /// <summary>
        /// Moves one tag between the fixed and variable lists of temp_hashtags, according to the
        /// kind recorded in its row, then redraws without reloading. List.Remove drops only the
        /// first match, so with duplicated text one copy moves per flip. The stored sets are not
        /// changed until SaveHashtag.
        /// </summary>
        private void ToggleHashtagItem(SortType data)
        {
            List<string> fixedHashtagsList = temp_hashtags.fixedHashtags.ToList<string>();
            List<string> variableHashtagsList = temp_hashtags.variableHashtags.ToList<string>();

            MondoAndroidHelper.LogDebug("ToggleHashtagItem: " + data.text + "  " + data.value);
            if (data.value == 0)
            {
                fixedHashtagsList.Remove(data.text);
                variableHashtagsList.Add(data.text);
            }
            else
            {
                fixedHashtagsList.Add(data.text);
                variableHashtagsList.Remove(data.text);
            }

            temp_hashtags.fixedHashtags = fixedHashtagsList.ToArray();
            temp_hashtags.variableHashtags = variableHashtagsList.ToArray();

            EditHashtag(temp_hashtag_id, false);
        }

        /// <summary>
        /// Drops one tag from the list its row says it belongs to and redraws the editor from
        /// temp_hashtags. Only the first matching entry goes, and the stored set is unchanged until
        /// SaveHashtag.
        /// </summary>
        private void RemoveHashtagItem(SortType data)
        {
            List<string> fixedHashtagsList = temp_hashtags.fixedHashtags.ToList<string>();
            List<string> variableHashtagsList = temp_hashtags.variableHashtags.ToList<string>();

            MondoAndroidHelper.LogDebug("RemoveHashtagItem: " + data.text + "  " + data.value);
            if (data.value == 0)
            {
                fixedHashtagsList.Remove(data.text);
            }
            else
            {
                variableHashtagsList.Remove(data.text);
            }

            temp_hashtags.fixedHashtags = fixedHashtagsList.ToArray();
            temp_hashtags.variableHashtags = variableHashtagsList.ToArray();

            EditHashtag(temp_hashtag_id, false);
        }

        /// <summary>
        /// Shows or hides the variable-count row and fills its spinner from the number of variable
        /// tags in temp_hashtags, selecting the stored count.
        /// </summary>
        private void EditHashtagSetVariableCount()
        {
            LinearLayout variable_count = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_edit_hashtags_variables_title);
            // Fewer than two variable tags gives nothing to rotate, so the count row is hidden.
            // SaveHashtag then keeps the set's own count rather than reading the hidden spinner,
            // which keeps whatever adapter and selection it had before.
            if (temp_hashtags.variableHashtags.Length < 2)
            {
                variable_count.Visibility = ViewStates.Gone;
                return;
            }

            variable_count.Visibility = ViewStates.Visible;
            // With 3 variable tags the items are 1 and 2, so the count offered is always below the
            // number of variable tags.
            List<int> variableItems = new List<int>();
            for (int i = 1; i < temp_hashtags.variableHashtags.Length; i++)
            {
                variableItems.Add(i);
            }

            Spinner variable_count_spinner = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilot_edit_hashtags_variables_count);
            // A new adapter is set on every redraw, so the choices follow the current number of
            // variable tags.
            var adapter = new ArrayAdapter<int>(mContext, Resource.Layout.dropdown, variableItems.ToArray());
            adapter.SetDropDownViewResource(Resource.Layout.dropdown);
            variable_count_spinner.Adapter = adapter;

            // The spinner offers 1 to Length-1, so its positions run from 0 to Count-1. A stored
            // count above Count is clamped to position Count-1. With 4 variable tags the items
            // are 1,2,3; a stored count of 5 selects position 2, which is the value 3.
            if (temp_hashtags.variableHashtags_count > variableItems.Count)
            {
                variable_count_spinner.SetSelection(variableItems.Count - 1);
            }
            else
            {
                variable_count_spinner.SetSelection(temp_hashtags.variableHashtags_count - 1);
            }
        }

        /// <summary>
        /// Commits temp_hashtags to the set named by temp_hashtag_id, then closes the editor. The
        /// arrays are assigned rather than copied; later edits start from fresh clones or from new
        /// arrays built by ToArray.
        /// </summary>
        private void SaveHashtag()
        {
            Spinner variable_count_spinner = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilot_edit_hashtags_variables_count);
            // The count comes from the spinner rather than from temp_hashtags, so the user's
            // choice is only stored on save. It is position + 1, so it is never below 1. With
            // fewer than two variable tags the spinner is hidden and the set keeps its count.
            int variable_count = temp_hashtags.variableHashtags.Length < 2 ? temp_hashtags.variableHashtags_count : variable_count_spinner.SelectedItemPosition + 1;

            // -1 is the global set; any other value indexes hashtags.search, as set by
            // EditHashtag.
            if (temp_hashtag_id == -1)
            {
                hashtags.fixedHashtags = temp_hashtags.fixedHashtags;
                hashtags.variableHashtags = temp_hashtags.variableHashtags;
                hashtags.variableHashtags_count = variable_count;
            }
            else
            {
                hashtags.search[temp_hashtag_id].fixedHashtags = temp_hashtags.fixedHashtags;
                hashtags.search[temp_hashtag_id].variableHashtags = temp_hashtags.variableHashtags;
                hashtags.search[temp_hashtag_id].variableHashtags_count = variable_count;
            }

            EditHashtagClose();
            DrawAllHashtags();
        }

        /// <summary>
        /// Copies the title, keywords, excluded domains and chosen service into current_autopilot.
        /// It then stores the job as JSON in private shared preferences under one fixed key, with
        /// no validation and no server call.
        /// </summary>
        public void SaveBeforeAuthorize()
        {
            MondoAndroidHelper.LogDebug("Autopilot SaveBeforeAuthorize ");

            Spinner services = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotService);
            // Position 0 is the placeholder entry, so nothing is staged until a real service is
            // chosen.
            if (services.SelectedItemPosition == 0)
            {
                return;
            }

            EditText title = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotTitle);
            current_autopilot.title = title.Text.Trim();
            // Keywords and domains are joined with "|", so the keywords "a b" and "c" become "a
            // b|c"; an empty list gives "".
            current_autopilot.search_terms = String.Join("|", keywords.ToArray());
            current_autopilot.excluded_domains = String.Join("|", domains.ToArray());
            // Spinner position 0 is a placeholder, so position p maps to services[p - 1].
            current_autopilot.service = mAlvoRoCloud.bulkSubmitSettings.services[services.SelectedItemPosition - 1].service_id.ToString();

            MondoAndroidHelper.LogDebug("Autopilot SaveBeforeAuthorize ");

            var prefEditor = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).Edit();
            prefEditor.PutString("autopilotSaveBeforeAuthorize", JsonConvert.SerializeObject(current_autopilot));
            // Commit writes the preferences synchronously, so the JSON is stored when this method
            // returns.
            prefEditor.Commit();
        }

        /// <summary>
        /// The checks run in a fixed order: title, keywords, schedule, service, feed, campaign,
        /// then e-mail. The first one that fails shows a toast and returns, leaving
        /// current_autopilot partly updated. Any exception is logged and a toast says the job was
        /// not saved.
        /// </summary>
        public void SaveCurrentAutopilot()
        {
            try
            {
                EditText title = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotTitle);
                // A title made only of spaces counts as empty, since it is trimmed first.
                if (title.Text.Trim() == "")
                {
                    Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Enter a title for this AutoPilot.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                    return;
                }

                current_autopilot.title = title.Text.Trim();

                // An empty keyword list joins to "", which is what the check below catches.
                current_autopilot.search_terms = String.Join("|", keywords.ToArray());
                if (current_autopilot.search_terms == "")
                {
                    Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Select at least 1 keyword combination for this AutoPilot", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                    return;
                }

                // Excluded domains are optional, so no check follows.
                current_autopilot.excluded_domains = String.Join("|", domains.ToArray());

                // schedule is not read from the form in this method; it must already be filled in
                // current_autopilot.
                if (current_autopilot.schedule.Length == 0)
                {
                    Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Select at least 1 post sechedule for this AutoPilot.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                    return;
                }

                Spinner services = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotService);
                if (services.SelectedItemPosition == 0)
                {
                    Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Select a service for this AutoPilot.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                    return;
                }

                // Position 0 was rejected just above, so p - 1 is at least 0 here.
                current_autopilot.service = mAlvoRoCloud.bulkSubmitSettings.services[services.SelectedItemPosition - 1].service_id.ToString();

                // The bounds check leaves serviceFlags at 0 for an index outside services, which
                // turns off the feed and campaign checks below.
                int serviceFlags = 0;
                if (services.SelectedItemPosition - 1 >= 0 && services.SelectedItemPosition - 1 < mAlvoRoCloud.bulkSubmitSettings.services.Length)
                {
                    serviceFlags = mAlvoRoCloud.bulkSubmitSettings.services[services.SelectedItemPosition - 1].service_flags;
                }


                CheckBox feed_video_only = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilot_feed_video);
                // Checkbox states are stored as the strings "1" and "0", the same form used for
                // the email days below.
                if (feed_video_only.Checked)
                {
                    current_autopilot.feed_video_only = "1";
                }
                else
                {
                    current_autopilot.feed_video_only = "0";
                }

                // The category selection is stored as its JSON text inside the job.
                current_autopilot.categories = JsonConvert.SerializeObject(categories);

                Spinner userlist = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilotWPUserPicker);
                // The user is set only when wp_fields exists and a real entry (position above 0)
                // is picked; otherwise current_autopilot.user keeps its earlier value.
                if (mAlvoRoCloud.bulkSubmitSettings.wp_fields != null && userlist.SelectedItemPosition > 0)
                {
                    current_autopilot.user = mAlvoRoCloud.bulkSubmitSettings.wp_fields.user_list[userlist.SelectedItemPosition - 1].user_id;
                }

                // Bit 5 (value 32) of the service's flags makes a feed required. The feed is not
                // read from the form in this method, so it must already be set in
                // current_autopilot.
                if ((serviceFlags & (1 << 5)) > 0)
                {
                    if (current_autopilot.feed == "")
                    {
                        Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Select a feed for this AutoPilot.", ToastLength.Long);
                        toast.SetGravity(GravityFlags.Center, 0, 0);
                        toast.Show();
                        return;
                    }
                }

                // The campaign always comes from the default campaign of the first settings field,
                // not from anything picked on this screen; -1 (no campaigns) gives none.
                current_autopilot.campaign = mAlvoRoCloud.bulkSubmitSettings.fields[0].default_campaign == -1 ? "" : mAlvoRoCloud.campaign_titles[mAlvoRoCloud.bulkSubmitSettings.fields[0].default_campaign];
                // Bit 1 (value 2) makes a campaign required, which fails when the default campaign
                // index is -1.
                if ((serviceFlags & 2) > 0)
                {
                    if (current_autopilot.campaign == "")
                    {
                        Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Select a campaign for this AutoPilot.", ToastLength.Long);
                        toast.SetGravity(GravityFlags.Center, 0, 0);
                        toast.Show();
                        return;
                    }
                }

                // The address and the seven day boxes are always read, but they are only checked
                // for services outside the list below.
                EditText email = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotEmail);
                current_autopilot.email = email.Text.Trim();

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_0).Checked)
                {
                    current_autopilot.email_0 = "1";
                }
                else
                {
                    current_autopilot.email_0 = "0";
                }

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_1).Checked)
                {
                    current_autopilot.email_1 = "1";
                }
                else
                {
                    current_autopilot.email_1 = "0";
                }

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_2).Checked)
                {
                    current_autopilot.email_2 = "1";
                }
                else
                {
                    current_autopilot.email_2 = "0";
                }

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_3).Checked)
                {
                    current_autopilot.email_3 = "1";
                }
                else
                {
                    current_autopilot.email_3 = "0";
                }

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_4).Checked)
                {
                    current_autopilot.email_4 = "1";
                }
                else
                {
                    current_autopilot.email_4 = "0";
                }

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_5).Checked)
                {
                    current_autopilot.email_5 = "1";
                }
                else
                {
                    current_autopilot.email_5 = "0";
                }

                if (mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox>(Resource.Id.autopilotEmail_6).Checked)
                {
                    current_autopilot.email_6 = "1";
                }
                else
                {
                    current_autopilot.email_6 = "0";
                }

                    
                // For service ids "1", "10", "11" and "15" the email address and days are
                // optional. Any other service needs both an address and at least one ticked day.
                if (
                    current_autopilot.service != "1" &&
                    current_autopilot.service != "10" &&
                    current_autopilot.service != "11" &&
                    current_autopilot.service != "15"
                    )
                {
                    if (current_autopilot.email == "")
                    {
                        Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Enter an email address for this AutoPilot.", ToastLength.Long);
                        toast.SetGravity(GravityFlags.Center, 0, 0);
                        toast.Show();
                        return;
                    }

                    if (current_autopilot.email_0 == "0" &&
                        current_autopilot.email_1 == "0" &&
                        current_autopilot.email_2 == "0" &&
                        current_autopilot.email_3 == "0" &&
                        current_autopilot.email_4 == "0" &&
                        current_autopilot.email_5 == "0" &&
                        current_autopilot.email_6 == "0"
                    )
                    {
                        Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Select at least 1 day to send email for this AutoPilot.", ToastLength.Long);
                        toast.SetGravity(GravityFlags.Center, 0, 0);
                        toast.Show();
                        return;
                    }
                }


                // Each selected profile id is appended with a leading comma, so selecting ids 7
                // and 9 gives ",7,9"; with none selected the field becomes "".
                if (current_autopilot.service == "1")
                {
                    StringBuilder buffer_profiles = new StringBuilder();
                    // buffer_profile_select is read at the same index, so it must be at least as
                    // long as buffer_profile_ids.
                    for (int i = 0; i < mAlvoRoCloud.buffer_profile_ids.Count; i++)
                    {
                        if (mAlvoRoCloud.buffer_profile_select[i])
                        {
                            buffer_profiles.Append("," + mAlvoRoCloud.buffer_profile_ids[i]);
                        }
                    }
                    MondoAndroidHelper.LogDebug("Autopilot buffer_profiles: " + buffer_profiles.ToString());
                    current_autopilot.buffer_profiles = buffer_profiles.ToString();
                }
                if (current_autopilot.service == "11")
                {
                    // The initiative matching spredfast_initiative_id is used. If none matches,
                    // index stays 0 and the first initiative is taken.
                    int index = 0;
                    for (int i = 0; i < mAlvoRoCloud.spredfast_initiatives.Count; i++)
                    {
                        if (mAlvoRoCloud.spredfast_initiatives[i].id == mAlvoRoCloud.spredfast_initiative_id)
                        {
                            index = i;
                            break;
                        }
                    }
                    // Company and initiative both come from the same matched entry.
                    current_autopilot.spredfast_company = mAlvoRoCloud.spredfast_initiatives[index].company_id;
                    current_autopilot.spredfast_initiative = mAlvoRoCloud.spredfast_initiatives[index].id;

                    // No break here, so when several profiles are selected the last one wins for
                    // both the account and the service. A saved account shown unticked is dropped.
                    for (int i = 0; i < mAlvoRoCloud.spredfast_profile_ids.Count; i++)
                    {
                        if (!mAlvoRoCloud.spredfast_profile_select[i] && current_autopilot.spredfast_account == mAlvoRoCloud.spredfast_profile_ids[i])
                        {
                            current_autopilot.spredfast_account = "";
                            current_autopilot.spredfast_service = "";
                        }
                        if (mAlvoRoCloud.spredfast_profile_select[i])
                        {
                            current_autopilot.spredfast_account = mAlvoRoCloud.spredfast_profile_ids[i];

                            // The service is taken from the first account whose id matches the
                            // selected profile; if none matches, spredfast_service keeps its
                            // previous value.
                            for (int j = 0; j < mAlvoRoCloud.spredfast_accounts.Count; j++)
                            {
                                if (mAlvoRoCloud.spredfast_accounts[j].id == mAlvoRoCloud.spredfast_profile_ids[i])
                                {
                                    current_autopilot.spredfast_service = mAlvoRoCloud.spredfast_accounts[j].service;
                                    break;
                                }
                            }
                        }
                    }
                    MondoAndroidHelper.LogDebug("Autopilot spredfast_account: " + current_autopilot.spredfast_account);
                    MondoAndroidHelper.LogDebug("Autopilot spredfast_service: " + current_autopilot.spredfast_service);
                }



                // The stored hashtag sets, not temp_hashtags, go into the job, so toggles and
                // removals in the editor count only after SaveHashtag.
                current_autopilot.hashtags_string = JsonConvert.SerializeObject(hashtags);

                // The whole job is serialized to JSON and URL-encoded as one form field, next to
                // the registration key.
                string postData = "id=" + mContext.RegistrationKey +
                    "&set_autopilot=" + System.Web.HttpUtility.UrlEncode(JsonConvert.SerializeObject(current_autopilot));

                MondoHTTPRequest request = new MondoHTTPRequest();
                // The post is sent from this method and its reply handled inline;
                // autopilotListCGIUrl is the same endpoint used for deletes.
                string response = request.SendHTTPPost(autopilotListCGIUrl, postData);
                MondoAndroidHelper.LogDebug("URL:https://www.service.example/cgi-bin/autopilot.cgi");
                MondoAndroidHelper.LogDebug("Repsonse:" + response);
                // A null reply or "0" ends the flow through OnAutopilotFinished. Any other text is
                // shown as HTML in the status panel, which replaces the form body and buttons.
                if (response != null)
                {
                    if (response != "0")
                    {
                        mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_detail_status).Visibility = ViewStates.Visible;
                        mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_detail_body).Visibility = ViewStates.Gone;
                        mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.buttons_autopilot_detail_record_list).Visibility = ViewStates.Gone;
                        mAlvoRoCloud.mPlayerActivity.FindViewById<TextView>(Resource.Id.autopilot_detail_status_heading).TextFormatted = Html.FromHtml(response, FromHtmlOptions.ModeLegacy);
                    }
                    else
                    {
                        OnAutopilotFinished(this, null);
                    }
                }
                else
                {
                    OnAutopilotFinished(this, null);
                }
            }
            catch (Exception ex)
            {
                // Covers any failure from reading views through to the request; current_autopilot
                // may already hold some of the new values.
                MondoAndroidHelper.LogException("Autopilot.SaveCurrentAutopilot", ex);
                Toast toast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to save this AutoPilot, please try again.", ToastLength.Long);
                toast.SetGravity(GravityFlags.Center, 0, 0);
                toast.Show();
            }
        }


        /// <summary>
        /// Deletes the job on the server, or only resets the local job when it has no server id
        /// yet.
        /// </summary>
        public void DeleteCurrentAutopilot()
        {
            // An id of "0" marks a job that was never saved, so no request is sent.
            if (current_autopilot.autopilot_id == "0")
            {
                ResetCurrentAutopilot();
                return;
            }

            try
            {
                string url = autopilotListCGIUrl;
                // The delete is a GET with the registration key and job id in the query string.
                url += "?id=" + mContext.RegistrationKey + "&delete_autopilot=" + current_autopilot.autopilot_id;

                MondoHTTPRequest request = new MondoHTTPRequest();
                String response = request.SendHTTPGet(url);
                MondoAndroidHelper.LogDebug("URL:" + autopilotListCGIUrl + "?delete_autopilot=" + current_autopilot.autopilot_id);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);
                // A non-empty reply other than "1" reloads the list with GetAutopilot(true); a
                // reply of "1", an empty one or a null one changes nothing here.
                if (!String.IsNullOrEmpty(response))
                {
                    if (response != "1")
                    {
                        GetAutopilot(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; no message is shown and current_autopilot is left as
                // it was.
                MondoAndroidHelper.LogException("Autopilot.DeleteCurrentAutopilot", ex);
            }
        }
    }
}
