/*
 * Draws the bulk-submission form of the partial AlvoRoCloud class from the shared
 * bulkSubmitSettings object, whose first fields entry holds the saved list strings and chosen
 * indices. ShowEditPostSubmission rebuilds the feed, project, campaign and schedule lists and sets
 * which sections show, unless one of its early returns fires. Each select handler writes a new
 * index into fields[0], calls SaveSubmitFields and redraws page 1, so a choice comes back through
 * the same draw path. Feed and campaign edits, delete prompts and profile lists go through
 * mAutopilot, while project and schedule choices are handled here. The start date lives in
 * current_start_date: the draw sets it, SetStartDate puts it on the two spinners, and
 * UpdateStartDate reads it back whenever either spinner changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Webkit;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using Android.App;

namespace ElbeRel
{
	partial class AlvoRoCloud: com.alvoro.caldenor.ObservableHorizontalScrollView.OnScrollListener, com.alvoro.caldenor.ObservableVerticalScrollView.OnScrollListener
	{
        /// <summary>
        /// Builds the bulk-submission panel for the service chosen in fields[0]. Page 0 shows the
        /// preferences column and page 1 shows the main form; any other page value leaves those
        /// four containers as they were. The method returns early when no service was fetched, or
        /// when billing, the WordPress slide or a service authorization has to come first, and then
        /// nothing on the screen changes.
        /// </summary>
        private void ShowEditPostSubmission(int page)
        {
            // The subscription is checked before any settings are read, so billing opens even when
            // no services were fetched.
            if (!mWebViewClientGui.CheckSubscription())
            {
                mWebViewClientGui.OpenBilling();
                return;
            }
            // A failed fetch leaves no services, and without one there is no form to draw.
            if (bulkSubmitSettings.services.Count() == 0)
            {
                return;
            }
            // service_index stays 0 when no service id matches fields[0].default_service, so the
            // first service's flags drive the form. With an empty fields array (handled further
            // down) no service matches either.
            int service_index = 0;
            for (int i = 0; i < bulkSubmitSettings.services.Count(); i++)
            {
                // The Count check keeps fields[0] from being read when the array is empty. The
                // loop breaks on the first match, so duplicate service ids resolve to the lowest
                // index.
                if (bulkSubmitSettings.fields.Count() > 0 && bulkSubmitSettings.fields[0].default_service == bulkSubmitSettings.services[i].service_id)
                {
                    service_index = i;
                    break;
                }
            }
            // Service id 15 needs wp_fields before its form can be drawn, so the slide that
            // gathers them is shown instead. This test uses the matched service, while the
            // branches further down test fields[0].default_service.
            if (bulkSubmitSettings.services[service_index].service_id == 15 && bulkSubmitSettings.wp_fields == null)
            {
                ShowWPSlide();
                return;
            }
            MondoAndroidHelper.LogDebug("AlvoRoCloud ShowEditPostSubmission " + bulkSubmitSettings.fields.Count());
            // An empty fields array is replaced by one blank entry, so each later fields[0] read
            // has something to read. Its list strings are empty and its indices are -1, and the
            // list sections below turn that into their add forms. Because the service loop already
            // ran, service_index is 0 in this case.
            if(bulkSubmitSettings.fields.Count() == 0)
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud ShowEditPostSubmission no current field");
                AlvoRoCloud.Fields new_field = new AlvoRoCloud.Fields();
                new_field.feeds = "";
                new_field.default_feed = -1;
                new_field.default_feed_filter = 0;
                new_field.projects = "";
                new_field.project_start_dates = "";
                new_field.default_project = -1;
                new_field.campaigns = "";
                new_field.default_campaign = -1;
                new_field.schedules = "";
                new_field.default_schedule = -1;
                new_field.schedule_entries = "";
                bulkSubmitSettings.fields = new AlvoRoCloud.Fields[1];
                bulkSubmitSettings.fields[0] = new_field;
            }
            RelativeLayout submit_center = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.submitCenter);
            LinearLayout submit_center_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitCenterForm);
            LinearLayout submit_center_profiles = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitRightCenterForm);
            LinearLayout submit_center_preferences = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitLeftCenterForm);
            LinearLayout submit_buffer = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitRightCenterSelect);
            LinearLayout submit_campaign_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitCampaignForm);
            LinearLayout submit_project_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitProjectForm);
            LinearLayout tagCloudSubmissionStart = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudSubmissionStart);
            LinearLayout submit_publish_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitPublishForm);
            LinearLayout tagCloudSubmissionSchedule = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudSubmissionSchedule);
            LinearLayout submit_feed_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitFeedForm);
            // The period row is hidden on every draw that gets this far, whatever the page or
            // service.
            mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.submitPeriod).Visibility = ViewStates.Gone;
            // Service 1 on page 1 needs a stored key. A missing key is fetched once, and if it is
            // still empty the authorization flow starts and the rest of the form is left as it
            // was. The profile drawer can also stop the draw by returning false.
            if(bulkSubmitSettings.fields[0].default_service == 1 && page == 1)
            {
                if(mWebViewClientGui.BufferKey == "")
                {
                    mWebViewClientGui.GetBufferKey();
                }
                if(mWebViewClientGui.BufferKey == "")
                {
                    mWebViewClientGui.BufferAuthorize();
                    return;
                }
                if(!DrawBufferProfiles())
                {
                    return;
                }
                // Only this branch and the service 11 branch show the profile selector. The flag
                // checks further down set the campaign, project, publish, feed, start and schedule
                // sections again, so their final state follows the service flags.
                submit_buffer.Visibility = ViewStates.Visible;
                submit_campaign_form.Visibility = ViewStates.Gone;
                submit_project_form.Visibility = ViewStates.Gone;
                submit_publish_form.Visibility = ViewStates.Visible;
                tagCloudSubmissionStart.Visibility = ViewStates.Gone;
                tagCloudSubmissionSchedule.Visibility = ViewStates.Gone;
                submit_feed_form.Visibility = ViewStates.Gone;
            }else if (bulkSubmitSettings.fields[0].default_service == 11 && page == 1)
            {
                if (mWebViewClientGui.SpredfastKey == "")
                {
                    mWebViewClientGui.GetSpredfastKey();
                }
                if (mWebViewClientGui.SpredfastKey == "")
                {
                    mWebViewClientGui.SpredfastAuthorize();
                    return;
                }
                if (!DrawSpredfastProfiles())
                {
                    return;
                }
                submit_buffer.Visibility = ViewStates.Visible;
                submit_campaign_form.Visibility = ViewStates.Gone;
                submit_project_form.Visibility = ViewStates.Gone;
                submit_publish_form.Visibility = ViewStates.Visible;
                tagCloudSubmissionStart.Visibility = ViewStates.Gone;
                tagCloudSubmissionSchedule.Visibility = ViewStates.Gone;
                submit_feed_form.Visibility = ViewStates.Gone;
            }
            else
            {
                // Any other service, or either service on page 0, hides the profile selector.
                submit_buffer.Visibility = ViewStates.Gone;
            }
            if (page == 0)
            {
                // The outer submit_center container is hidden on both pages; only the inner
                // columns switch.
                submit_center.Visibility = ViewStates.Gone;
                submit_center_form.Visibility = ViewStates.Gone;
                submit_center_preferences.Visibility = ViewStates.Visible;
                submit_center_profiles.Visibility = ViewStates.Gone;
            }else if(page == 1)
            {
                submit_center.Visibility = ViewStates.Gone;
                submit_center_form.Visibility = ViewStates.Visible;
                submit_center_preferences.Visibility = ViewStates.Gone;
                submit_center_profiles.Visibility = ViewStates.Gone;
            }
            // Bit 32 of the matched service's flags decides the feed section. The same mask test,
            // (flags & bit) > 0, picks the campaign (1), project (2) and publish (16) sections
            // below.
            if ((bulkSubmitSettings.services[service_index].service_flags & 32) > 0)
            {
                submit_feed_form.Visibility = ViewStates.Visible;
            }
            else
            {
                submit_feed_form.Visibility = ViewStates.Gone;
            }
            LinearLayout right_center_list = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitFeedList);
            LinearLayout submit_feed_header_header = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitFeedHeader);
            TextView selected_feed = mPlayerActivity.FindViewById<TextView>(Resource.Id.submitFeedSelected);
            EditText addFeed = mPlayerActivity.FindViewById<EditText>(Resource.Id.submitFeedAdd);
            addFeed.Typeface = mContext.main_font;
            // feeds is one string split on item_separators with empty pieces dropped, so entry i
            // of feed_titles is the i-th non-empty piece. The list views are removed before
            // rebuilding, so rows from an earlier draw do not pile up.
            feed_titles = new List<string>(bulkSubmitSettings.fields[0].feeds.Split(item_separators, StringSplitOptions.RemoveEmptyEntries));
            right_center_list.RemoveAllViews();
            for (int i = 0; i < feed_titles.Count(); i++)
            {
                // Each row is inflated without being attached (false) and then added at the end.
                // The row, its edit button and its delete label each carry index i as a tag, and
                // the click handlers read that tag back rather than using the loop variable.
                LinearLayout center_item = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.submit_select_item, right_center_list, false) as LinearLayout;
                center_item.SetTag(Resource.Id.item_index, i);
                TextView center_item_text = center_item.FindViewById<TextView>(Resource.Id.listItemText);
                center_item_text.Typeface = mContext.main_font;
                center_item_text.Text = feed_titles[i];
                Button center_item_edit = center_item.FindViewById<Button>(Resource.Id.listItemEditButton);
                center_item_edit.Typeface = mContext.main_font;
                TextView center_item_delete = center_item.FindViewById<TextView>(Resource.Id.listItemDelete);
                center_item_delete.Typeface = mContext.main_font;
                center_item_edit.SetTag(Resource.Id.item_index, i);
                center_item_edit.Click += (object sender, EventArgs e) =>
                {
                    Button b = (Button)sender;
                    int index = (int)b.GetTag(Resource.Id.item_index);
                    EditFeed(index);
                };
                center_item_delete.SetTag(Resource.Id.item_index, i);
                center_item_delete.Clickable = true;
                center_item_delete.Click += (object sender, EventArgs e) =>
                {
                    TextView t = (TextView)sender;
                    int index = (int)t.GetTag(Resource.Id.item_index);
                    // Type code 1 tells the shared delete prompt that a feed row is meant;
                    // projects pass 0, campaigns 2 and schedules 3.
                    OpenConfirmDelete(1, index);
                };
                center_item.Clickable = true;
                // Tapping the row body selects the feed, which saves the fields and redraws the
                // whole form, rebuilding this list.
                center_item.Click += (object sender, EventArgs e) =>
                {
                    LinearLayout l = (LinearLayout)sender;
                    int index = (int)l.GetTag(Resource.Id.item_index);
                    SelectFeed(index);
                };
                right_center_list.AddView(center_item);
            }
            right_center_list.Visibility = ViewStates.Gone;
            LinearLayout submit_feed_add_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitFeedAddForm);
            // With at least one feed, an unset index (-1) becomes 0, and an index past the end is
            // also reset to 0. Example: three feeds and default_feed 5 give index 0 and the first
            // title. A single feed shows its row directly, two or more show the header, and with
            // none only the add form is visible.
            if (feed_titles.Count() > 0)
            {
                if (bulkSubmitSettings.fields[0].default_feed == -1)
                {
                    bulkSubmitSettings.fields[0].default_feed = 0;
                }
                if (feed_titles.Count == 1)
                {
                    right_center_list.Visibility = ViewStates.Visible;
                    submit_feed_header_header.Visibility = ViewStates.Gone;
                }
                else
                {
                    right_center_list.Visibility = ViewStates.Gone;
                    submit_feed_header_header.Visibility = ViewStates.Visible;
                }
                if (bulkSubmitSettings.fields[0].default_feed >= feed_titles.Count())
                {
                    bulkSubmitSettings.fields[0].default_feed = 0;
                }
                selected_feed.Text = feed_titles[bulkSubmitSettings.fields[0].default_feed];
                submit_feed_add_form.Visibility = ViewStates.Gone;
            }
            else
            {
                right_center_list.Visibility = ViewStates.Gone;
                submit_feed_header_header.Visibility = ViewStates.Gone;
                submit_feed_add_form.Visibility = ViewStates.Visible;
            }
            CheckBox filterFeedCheck = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.submitFeedFilter);
            // Only the value 1 ticks the filter box; any other stored value leaves it unticked.
            if (bulkSubmitSettings.fields[0].default_feed_filter == 1)
            {
                filterFeedCheck.Checked = true;
            }
            else
            {
                filterFeedCheck.Checked = false;
            }
            if ((bulkSubmitSettings.services[service_index].service_flags & 1) > 0)
            {
                submit_campaign_form.Visibility = ViewStates.Visible;
            }
            else
            {
                submit_campaign_form.Visibility = ViewStates.Gone;
            }
            LinearLayout project_list = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitProjectList);
            LinearLayout submit_project_header_header = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitProjectHeader);
            TextView selected_project = mPlayerActivity.FindViewById<TextView>(Resource.Id.submitProjectSelected);
            EditText addProject = mPlayerActivity.FindViewById<EditText>(Resource.Id.submitProjectAdd);
            addProject.Typeface = mContext.main_font;
            // Project titles and start dates are split the same way and paired by position.
            project_titles = new List<string>(bulkSubmitSettings.fields[0].projects.Split(item_separators, StringSplitOptions.RemoveEmptyEntries));
            project_start_dates = new List<string>(bulkSubmitSettings.fields[0].project_start_dates.Split(item_separators, StringSplitOptions.RemoveEmptyEntries));
            // Each title without a date gets the current time, written in the current culture's
            // default format, which DateTime.Parse reads back further down. Example: three titles
            // and one stored date add two entries.
            while (project_start_dates.Count() < project_titles.Count())
            {
                project_start_dates.Add(DateTime.Now.ToString());
            }
            // An index past the end of the date list is pulled back to the last entry. With no
            // dates, and so no titles, this gives -1, which the project section below treats as
            // nothing chosen.
            if (bulkSubmitSettings.fields[0].default_project >= project_start_dates.Count())
            {
                bulkSubmitSettings.fields[0].default_project = project_start_dates.Count() - 1;
            }
            project_list.RemoveAllViews();
            for (int i = 0; i < project_titles.Count(); i++)
            {
                LinearLayout center_item = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.submit_select_item, project_list, false) as LinearLayout;
                center_item.SetTag(Resource.Id.item_index, i);
                TextView center_item_text = center_item.FindViewById<TextView>(Resource.Id.listItemText);
                center_item_text.Typeface = mContext.main_font;
                center_item_text.Text = project_titles[i];
                Button center_item_edit = center_item.FindViewById<Button>(Resource.Id.listItemEditButton);
                center_item_edit.Typeface = mContext.main_font;
                TextView center_item_delete = center_item.FindViewById<TextView>(Resource.Id.listItemDelete);
                center_item_delete.Typeface = mContext.main_font;
                center_item_edit.SetTag(Resource.Id.item_index, i);
                center_item_edit.Click += (object sender, EventArgs e) =>
                {
                    Button b = (Button)sender;
                    int index = (int)b.GetTag(Resource.Id.item_index);
                    EditProject(index);
                };
                center_item_delete.SetTag(Resource.Id.item_index, i);
                center_item_delete.Clickable = true;
                center_item_delete.Click += (object sender, EventArgs e) =>
                {
                    TextView t = (TextView)sender;
                    int index = (int)t.GetTag(Resource.Id.item_index);
                    OpenConfirmDelete(0, index);
                };
                center_item.Clickable = true;
                center_item.Click+= (object sender, EventArgs e) =>
                {
                    LinearLayout l = (LinearLayout)sender;
                    int index = (int)l.GetTag(Resource.Id.item_index);
                    SelectProject(index);
                };
                project_list.AddView(center_item);
            }
            project_list.Visibility = ViewStates.Gone;
            LinearLayout submit_project_add_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitProjectAddForm);
            // Unlike feeds and campaigns, only -1 is reset to 0 here, because the upper bound was
            // clamped above.
            if (project_titles.Count() > 0)
            {
                if (bulkSubmitSettings.fields[0].default_project == -1)
                {
                    bulkSubmitSettings.fields[0].default_project = 0;
                }
                if (project_titles.Count == 1)
                {
                    project_list.Visibility = ViewStates.Visible;
                    submit_project_header_header.Visibility = ViewStates.Gone;
                }
                else
                {
                    project_list.Visibility = ViewStates.Gone;
                    submit_project_header_header.Visibility = ViewStates.Visible;
                }
                selected_project.Text = project_titles[bulkSubmitSettings.fields[0].default_project];
                submit_project_add_form.Visibility = ViewStates.Gone;
            }
            else
            {
                project_list.Visibility = ViewStates.Gone;
                submit_project_header_header.Visibility = ViewStates.Gone;
                submit_project_add_form.Visibility = ViewStates.Visible;
            }
            if ((bulkSubmitSettings.services[service_index].service_flags & 2) > 0)
            {
                submit_project_form.Visibility = ViewStates.Visible;
            }
            else
            {
                submit_project_form.Visibility = ViewStates.Gone;
            }
            LinearLayout campaign_list = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitCampaignList);
            LinearLayout submit_campaign_header_header = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitCampaignHeader);
            TextView selected_campaign = mPlayerActivity.FindViewById<TextView>(Resource.Id.submitCampaignSelected);
            EditText addCampaign = mPlayerActivity.FindViewById<EditText>(Resource.Id.submitCampaignAdd);
            addCampaign.Typeface = mContext.main_font;
            campaign_titles = new List<string>(bulkSubmitSettings.fields[0].campaigns.Split(item_separators, StringSplitOptions.RemoveEmptyEntries));
            campaign_list.RemoveAllViews();
            for (int i = 0; i < campaign_titles.Count(); i++)
            {
                LinearLayout center_item = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.submit_select_item, campaign_list, false) as LinearLayout;
                center_item.SetTag(Resource.Id.item_index, i);
                TextView center_item_text = center_item.FindViewById<TextView>(Resource.Id.listItemText);
                center_item_text.Typeface = mContext.main_font;
                center_item_text.Text = campaign_titles[i];
                Button center_item_edit = center_item.FindViewById<Button>(Resource.Id.listItemEditButton);
                center_item_edit.Typeface = mContext.main_font;
                TextView center_item_delete = center_item.FindViewById<TextView>(Resource.Id.listItemDelete);
                center_item_delete.Typeface = mContext.main_font;
                center_item_edit.SetTag(Resource.Id.item_index, i);
                center_item_edit.Click += (object sender, EventArgs e) =>
                {
                    Button b = (Button)sender;
                    int index = (int)b.GetTag(Resource.Id.item_index);
                    EditCampaign(index);
                };
                center_item_delete.SetTag(Resource.Id.item_index, i);
                center_item_delete.Clickable = true;
                center_item_delete.Click += (object sender, EventArgs e) =>
                {
                    TextView t = (TextView)sender;
                    int index = (int)t.GetTag(Resource.Id.item_index);
                    OpenConfirmDelete(2, index);
                };
                center_item.Clickable = true;
                center_item.Click += (object sender, EventArgs e) =>
                {
                    LinearLayout l = (LinearLayout)sender;
                    int index = (int)l.GetTag(Resource.Id.item_index);
                    SelectCampaign(index);
                };
                campaign_list.AddView(center_item);
            }
            campaign_list.Visibility = ViewStates.Gone;
            LinearLayout submit_campaign_add_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitCampaignAddForm);
            // As with feeds, an unselected or out-of-range campaign index becomes 0 before it is
            // used to pick the title.
            if (campaign_titles.Count() > 0)
            {
                if (bulkSubmitSettings.fields[0].default_campaign == -1 || bulkSubmitSettings.fields[0].default_campaign >= campaign_titles.Count())
                {
                    bulkSubmitSettings.fields[0].default_campaign = 0;
                }
                if (campaign_titles.Count == 1)
                {
                    campaign_list.Visibility = ViewStates.Visible;
                    submit_campaign_header_header.Visibility = ViewStates.Gone;
                }
                else
                {
                    campaign_list.Visibility = ViewStates.Gone;
                    submit_campaign_header_header.Visibility = ViewStates.Visible;
                }
                selected_campaign.Text = campaign_titles[bulkSubmitSettings.fields[0].default_campaign];
                submit_campaign_add_form.Visibility = ViewStates.Gone;
            }
            else
            {
                campaign_list.Visibility = ViewStates.Gone;
                submit_campaign_header_header.Visibility = ViewStates.Gone;
                submit_campaign_add_form.Visibility = ViewStates.Visible;
            }
            // green_light is set only when the publish flag (16) is on and the chosen project has
            // a non-empty start date. Together with the stored option_schedule_checked preference,
            // it decides whether the optional scheduling box is ticked and whether the start and
            // schedule sections open.
            bool green_light = false;
            CheckBox tagCloudPostSubmissionOptionalCheck = mPlayerActivity.FindViewById<CheckBox>(Resource.Id.tagCloudPostSubmissionOptionalCheck);
            if ((bulkSubmitSettings.services[service_index].service_flags & 16) > 0)
            {
                submit_publish_form.Visibility = ViewStates.Visible;
                if (project_start_dates.Count() > bulkSubmitSettings.fields[0].default_project && bulkSubmitSettings.fields[0].default_project >= 0 && project_start_dates[bulkSubmitSettings.fields[0].default_project] != "")
                {
                    green_light = true;
                }
                if (green_light && option_schedule_checked)
                {
                    tagCloudPostSubmissionOptionalCheck.Checked = true;
                    tagCloudSubmissionStart.Visibility = ViewStates.Visible;
                    tagCloudSubmissionSchedule.Visibility = ViewStates.Visible;
                }
                else
                {
                    tagCloudPostSubmissionOptionalCheck.Checked = false;
                    tagCloudSubmissionStart.Visibility = ViewStates.Gone;
                    tagCloudSubmissionSchedule.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // Without flag 16, the publish section is hidden and the box keeps whatever
                // Checked state it already had.
                submit_publish_form.Visibility = ViewStates.Gone;
            }
            // The handler copies the box into option_schedule_checked, shows or hides both
            // sections, and writes the value to the CaldeNor.Prefs shared preferences under
            // option_schedule_checked. Commit writes it before returning.
            tagCloudPostSubmissionOptionalCheck.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                if (tagCloudPostSubmissionOptionalCheck.Checked)
                {
                    option_schedule_checked = true;
                    tagCloudSubmissionStart.Visibility = ViewStates.Visible;
                    tagCloudSubmissionSchedule.Visibility = ViewStates.Visible;
                }
                else
                {
                    option_schedule_checked = false;
                    tagCloudSubmissionStart.Visibility = ViewStates.Gone;
                    tagCloudSubmissionSchedule.Visibility = ViewStates.Gone;
                }
                ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).Edit();
                editor.PutBoolean("option_schedule_checked", option_schedule_checked);
                editor.Commit();
                return;
            };
            // The start section shows when flag 4 is set without flag 16, or when the publish path
            // has a dated project and scheduling is on. Example: flags 4 alone show it; flags 20
            // (4 and 16) show it only through green_light. This replaces the visibility set in the
            // publish block above.
            if (((bulkSubmitSettings.services[service_index].service_flags & 4) > 0 && (bulkSubmitSettings.services[service_index].service_flags & 16) == 0) ||
                (green_light && option_schedule_checked))
            {
                tagCloudSubmissionStart.Visibility = ViewStates.Visible;
            }
            else
            {
                tagCloudSubmissionStart.Visibility = ViewStates.Gone;
            }
            // The start date defaults to two hours from now and moves later, never earlier, to the
            // chosen project's start date when flag 4 is set. Example: now 10:00 and a project
            // starting tomorrow at 09:00 give tomorrow 09:00, while a project dated last week
            // leaves 12:00 today.
            current_start_date = DateTime.Now.AddHours(2).ToLocalTime();
            MondoAndroidHelper.LogDebug("AlvoRoCloud ShowEditPostSubmission start date " + (bulkSubmitSettings.services[service_index].service_flags & 4) + " - " + bulkSubmitSettings.fields[0].default_project + " - " + project_start_dates.Count());
            if (project_start_dates.Count() > bulkSubmitSettings.fields[0].default_project && (bulkSubmitSettings.services[service_index].service_flags & 4) > 0 && bulkSubmitSettings.fields[0].default_project > -1 && project_start_dates[bulkSubmitSettings.fields[0].default_project] != "")
            {
                // The stored string is parsed with the current culture and marked as local time,
                // the same kind as the default it is compared with.
                DateTime t = DateTime.SpecifyKind(DateTime.Parse(project_start_dates[bulkSubmitSettings.fields[0].default_project]), DateTimeKind.Local);
                if (t.CompareTo(current_start_date) > 0)
                {
                    current_start_date = t;
                }
            }
            // The time spinner's entries come from the timeslots array resource. SetStartDate and
            // UpdateStartDate treat its positions as equal slices of 24 hours.
            Spinner tagCloudStartTimeSpinner = mPlayerActivity.FindViewById<Spinner>(Resource.Id.tagCloudStartTimeSpinner);
            var adapter1 = ArrayAdapter.CreateFromResource(
                    mContext, Resource.Array.timeslots, Resource.Layout.support_simple_spinner_dropdown_item);
            adapter1.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            tagCloudStartTimeSpinner.Adapter = adapter1;
            Spinner tagCloudStartDateSpinner = mPlayerActivity.FindViewById<Spinner>(Resource.Id.tagCloudStartDateSpinner);
            List<string> spinnerArray = new List<string>();
            // Thirty consecutive days starting today are offered. Entry i in
            // current_schedule_start_date, written as yyyy-MM-dd, lines up with entry i of the
            // displayed list. The list is cleared first, so it holds only this call's days.
            current_schedule_start_date.Clear();
            for(int i = 0; i < 30; i++)
            {
                current_schedule_start_date.Add(DateTime.Now.AddDays(i).Date.ToString("yyyy-MM-dd"));
                spinnerArray.Add(DateTime.Now.AddDays(i).Date.ToString("MMM d, yyyy"));
            }
            var adapter0 = new ArrayAdapter(mContext, Resource.Layout.support_simple_spinner_dropdown_item, spinnerArray);
            adapter0.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            tagCloudStartDateSpinner.Adapter = adapter0;
            // SetStartDate runs after both adapters are assigned, because it selects positions in
            // them. The ItemSelected handlers added after it recompute current_start_date from the
            // spinners.
            SetStartDate();
            tagCloudStartDateSpinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                UpdateStartDate();
            };
            tagCloudStartTimeSpinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                UpdateStartDate();
            };
            // The schedule section follows the same rule as the start section, with flag 8 in
            // place of flag 4.
            if (((bulkSubmitSettings.services[service_index].service_flags & 8) > 0 && (bulkSubmitSettings.services[service_index].service_flags & 16) == 0) ||
                (green_light && option_schedule_checked))
            {
                tagCloudSubmissionSchedule.Visibility = ViewStates.Visible;
            }
            else
            {
                tagCloudSubmissionSchedule.Visibility = ViewStates.Gone;
            }
            LinearLayout schedule_list = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitScheduleList);
            schedule_list.RemoveAllViews();
            schedule_titles = new List<string>(bulkSubmitSettings.fields[0].schedules.Split(item_separators, StringSplitOptions.RemoveEmptyEntries));
            // An unselected or out-of-range schedule index becomes 0. When no schedules exist, the
            // tag below records the stored index.
            if(schedule_titles.Count() > 0 && (bulkSubmitSettings.fields[0].default_schedule == -1 || bulkSubmitSettings.fields[0].default_schedule >= schedule_titles.Count()))
            {
                bulkSubmitSettings.fields[0].default_schedule = 0;
            }
            MondoAndroidHelper.LogDebug("AlvoRoCloud ShowEditPostSubmission schedules " + schedule_titles.Count());
            // Schedule rows are built like the other lists; their delete label passes type code 3
            // to the shared prompt.
            for (int i = 0; i < schedule_titles.Count(); i++)
            {
                LinearLayout center_item = mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.submit_select_item, schedule_list, false) as LinearLayout;
                center_item.SetTag(Resource.Id.item_index, i);
                TextView center_item_text = center_item.FindViewById<TextView>(Resource.Id.listItemText);
                center_item_text.Typeface = mContext.main_font;
                center_item_text.Text = schedule_titles[i];
                Button center_item_edit = center_item.FindViewById<Button>(Resource.Id.listItemEditButton);
                center_item_edit.Typeface = mContext.main_font;
                TextView center_item_delete = center_item.FindViewById<TextView>(Resource.Id.listItemDelete);
                center_item_delete.Typeface = mContext.main_font;
                center_item_edit.SetTag(Resource.Id.item_index, i);
                center_item_edit.Click += (object sender, EventArgs e) =>
                {
                    Button b = (Button)sender;
                    int index = (int)b.GetTag(Resource.Id.item_index);
                    EditSchedule(index);
                };
                center_item_delete.SetTag(Resource.Id.item_index, i);
                center_item_delete.Clickable = true;
                center_item_delete.Click += (object sender, EventArgs e) =>
                {
                    TextView t = (TextView)sender;
                    int index = (int)t.GetTag(Resource.Id.item_index);
                    OpenConfirmDelete(3, index);
                };
                center_item.Clickable = true;
                center_item.Click += (object sender, EventArgs e) =>
                {
                    LinearLayout l = (LinearLayout)sender;
                    int index = (int)l.GetTag(Resource.Id.item_index);
                    SelectSchedule(index);
                };
                schedule_list.AddView(center_item);
            }
            schedule_list.Visibility = ViewStates.Gone;
            TextView selected_schedule = mPlayerActivity.FindViewById<TextView>(Resource.Id.submitScheduleSelected);
            selected_schedule.SetTag(Resource.Id.item_index, bulkSubmitSettings.fields[0].default_schedule);
            LinearLayout schedule_list_header = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitScheduleListHeader);
            // With no schedules the header is hidden. One schedule shows its row directly, and two
            // or more show the header. When at least one schedule exists, the index reset above
            // keeps the title lookup in range.
            if (schedule_titles.Count() == 0)
            {
                schedule_list_header.Visibility = ViewStates.Gone;
            }
            else
            {
                selected_schedule.Text = schedule_titles[bulkSubmitSettings.fields[0].default_schedule];
                if (schedule_titles.Count() == 1)
                {
                    schedule_list.Visibility = ViewStates.Visible;
                }
                else
                {
                    schedule_list_header.Visibility = ViewStates.Visible;
                }
            }
            LinearLayout wordpress_category_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitWordpressForm);
            LinearLayout wordpress_template_form = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitTemplateForm);
            // Service 15 adds the category section, and services 15 and 9 show the template
            // section. Both checks read fields[0].default_service rather than the matched service
            // index.
            if (bulkSubmitSettings.fields[0].default_service == 15)
            {
                wordpress_category_form.Visibility = ViewStates.Visible;
            }
            else
            {
                wordpress_category_form.Visibility = ViewStates.Gone;
            }
            if (bulkSubmitSettings.fields[0].default_service == 15 || bulkSubmitSettings.fields[0].default_service == 9)
            {
                wordpress_template_form.Visibility = ViewStates.Visible;
            }
            else
            {
                wordpress_template_form.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Feeds, campaigns, the delete prompt and the profile lists are shared with the autopilot
        /// editor, whose methods work on the same fields. A choice is saved and the form redrawn.
        /// </summary>
        void EditFeed(int position)
        {
            // Editing is handed to the autopilot editor; nothing is saved or redrawn here.
            mAutopilot.EditFeed(position);
        }

        void SelectFeed(int position)
        {
            mAutopilot.SelectFeed(position);
            SaveSubmitFields();
            ShowEditPostSubmission(1);
        }

        void EditCampaign(int position)
        {
            mAutopilot.EditCampaign(position);
        }

        void SelectCampaign(int position)
        {
            mAutopilot.SelectCampaign(position);
            SaveSubmitFields();
            ShowEditPostSubmission(1);
        }

        void OpenConfirmDelete(int type, int position)
        {
            mAutopilot.OpenConfirmDelete(type, position);
        }

        /// <summary>
        /// Returns the autopilot drawer's result. False makes ShowEditPostSubmission stop before
        /// the profile selector is shown.
        /// </summary>
        bool DrawBufferProfiles()
        {
            return mAutopilot.DrawBufferProfiles();
        }

        bool DrawSpredfastProfiles()
        {
            return mAutopilot.DrawSpredfastProfiles();
        }

        void EditProject(int position)
        {
            // Sets the editing mode and makes the edited project the selected one. It then shows
            // the add form holding that project's title. Unlike SelectProject, it saves nothing
            // and does not redraw.
            editting_project = true;
            bulkSubmitSettings.fields[0].default_project = position;
            mPlayerActivity.FindViewById<EditText>(Resource.Id.submitProjectAdd).Text = project_titles[position];
            mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.submitProjectAddForm).Visibility = ViewStates.Visible;
        }

        void SelectProject(int position)
        {
            // Clears the editing mode that EditProject set before storing the choice, then saves
            // and redraws page 1.
            editting_project = false;
            bulkSubmitSettings.fields[0].default_project = position;
            SaveSubmitFields();
            ShowEditPostSubmission(1);
        }

        void EditSchedule(int position)
        {
            // Editing a schedule only selects it, with the same save and redraw.
            SelectSchedule(position);
        }

        void SelectSchedule(int position)
        {
            bulkSubmitSettings.fields[0].default_schedule = position;
            SaveSubmitFields();
            ShowEditPostSubmission(1);
        }

        /// <summary>
        /// Shows current_start_date on the spinners: its day among the 30 offered from today and
        /// the time slot of its hour.
        /// </summary>
        void SetStartDate()
        {
            Spinner date_spinner = mPlayerActivity.FindViewById<Spinner>(Resource.Id.tagCloudStartDateSpinner);
            Spinner time_spinner = mPlayerActivity.FindViewById<Spinner>(Resource.Id.tagCloudStartTimeSpinner);
            // The day position is the number of whole days from today to current_start_date,
            // capped at 29, the last of the 30 days offered. The time position is hour × slots /
            // 24 in integer division. With 48 slots, 13:45 gives 13 × 48 / 24 = 26, and the
            // minutes are dropped.
            date_spinner.SetSelection(System.Math.Min(29, (current_start_date.Date - DateTime.Now.Date).Days));
            time_spinner.SetSelection(current_start_date.Hour * time_spinner.Count / 24);
        }

        void UpdateStartDate()
        {
            Spinner date_spinner = mPlayerActivity.FindViewById<Spinner>(Resource.Id.tagCloudStartDateSpinner);
            Spinner time_spinner = mPlayerActivity.FindViewById<Spinner>(Resource.Id.tagCloudStartTimeSpinner);
            // This is the inverse of SetStartDate. Date position d and time slot p of c slots give
            // today's midnight plus d days plus 24·p/c hours, computed in floating point. Example:
            // d 1, p 26 and c 48 give tomorrow at 13:00.
            current_start_date = DateTime.Now.Date.AddDays(date_spinner.SelectedItemPosition).AddHours(24.0 * time_spinner.SelectedItemPosition / time_spinner.Count);
        }
    }
}
