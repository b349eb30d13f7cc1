/*
 * Builds and runs the autopilot submission screen: the feed and campaign editors and the list of
 * Buffer social profiles. Feed and campaign titles are stored as one joined string each in the
 * first entry of bulkSubmitSettings.fields. For display they are split into feed_titles and
 * campaign_titles. Each add, edit, select or delete changes those lists and writes them back
 * joined with "|". The update and delete methods then save through SaveSubmitFields, and every one
 * of them rebuilds the screen with ShowAutopilotSubmission. The default_feed and default_campaign
 * indexes, current_autopilot's feed and campaign, and the editing_feed and editing_campaign flags
 * carry state between calls. Deleting takes two steps: OpenConfirmDelete records a type and
 * position, and DeleteConfirmConfirm acts on them later. DrawBufferProfiles fetches profiles with
 * the stored access token and starts authorization when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;
using Android.Telephony;
using Java.Text;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using Flurl.Http;

namespace ElbeRel
{
	partial class Autopilot
	{
		/// <summary>
		/// Write-only property. Assigning text shows it in the autopilotError view, while a null,
		/// empty or whitespace value hides the view. If the current layout has no such view, the
		/// assignment does nothing.
		/// </summary>
		string AutopilotError {
			set {
				TextView view = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotError);
				if (view != null) {
					view.Text = value;
					if (String.IsNullOrWhiteSpace (value)) {
						view.Visibility = ViewStates.Gone;
					} else
						view.Visibility = ViewStates.Visible;
				}
			}
		}

		/// <summary>
		/// Rebuilds the feed and campaign sections from the saved fields, and runs after every add,
		/// edit, select and delete below, so it must lay the screen out correctly from any earlier
		/// state. As a side effect it changes default_feed or default_campaign from -1 to 0 when
		/// titles exist.
		/// </summary>
		void ShowAutopilotSubmission()
		{
			MondoAndroidHelper.LogDebug ("Autopilot ShowAutopilotSubmission " + mAlvoRoCloud.bulkSubmitSettings.fields.Length);

			// Makes sure fields[0] exists, because every method below indexes fields[0] directly.
			// The placeholder has empty title strings and -1 defaults, and -1 is the value the
			// rest of the code treats as nothing selected.
			if (mAlvoRoCloud.bulkSubmitSettings.fields.Length == 0) {
				MondoAndroidHelper.LogDebug ("Autopilot ShowAutopilotSubmission no current field");
				AlvoRoCloud.Fields field = new AlvoRoCloud.Fields ();
				field.feeds = "";
				field.default_feed = -1;
				field.default_feed_filter = 0;

				field.projects = "";
				field.project_start_dates = "";
				field.default_project = -1;

				field.campaigns = "";
				field.default_campaign = -1;

				field.schedules = "";
				field.default_schedule = -1;
				field.schedule_entries = "";

				mAlvoRoCloud.bulkSubmitSettings.fields = new AlvoRoCloud.Fields[1];
				mAlvoRoCloud.bulkSubmitSettings.fields [0] = field;
			}

			LinearLayout feedButtonsView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.feed_buttons);
			LinearLayout feedSelectButtons = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.feed_select_buttons);
			TextView selectedFeedLabel = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.feed_selected);
			TextView selectedFeedText = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotFeedText);

			selectedFeedText.Typeface = mContext.main_font;
			//add feeds
			mAlvoRoCloud.feed_titles = new List<string> (mAlvoRoCloud.bulkSubmitSettings.fields [0].feeds.Split (mAlvoRoCloud.item_separators,StringSplitOptions.RemoveEmptyEntries));
			// feed_titles has just been re-split from the saved string with empty pieces dropped,
			// so the old rows are cleared and one row is inflated per title. For example, a saved
			// string that splits into two titles gives two rows tagged 0 and 1.
			feedButtonsView.RemoveAllViews ();
			for (int i = 0; i < mAlvoRoCloud.feed_titles.Count; i++) {
				LinearLayout feedButton = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate (Resource.Layout.feed_button, feedButtonsView, false) as LinearLayout;
				// The row index is stored as a tag on the row and on its edit and delete controls.
				// Each click handler reads it back from its sender instead of capturing the loop
				// variable, so every handler acts on its own row.
				feedButton.SetTag (Resource.Id.feed_position, i);

				TextView feedText = feedButton.FindViewById<TextView>(Resource.Id.feed_button_feed);
				feedText.Typeface = mContext.main_font;
				feedText.Text = mAlvoRoCloud.feed_titles[i];

				Button feedEditButton = feedButton.FindViewById<Button>(Resource.Id.feed_edit_button);
				feedEditButton.Typeface = mContext.main_font;
				TextView feedDelete = feedButton.FindViewById<TextView> (Resource.Id.feed_delete);
				feedDelete.Typeface = mContext.main_font;
				feedEditButton.SetTag (Resource.Id.feed_position, i);
				feedEditButton.Click += (sender, e) => {
					var editButton = (Button)sender;
					EditFeed((int)editButton.GetTag(Resource.Id.feed_position));
			};
				feedDelete.SetTag (Resource.Id.feed_position, i);
				feedDelete.Clickable = true;
				feedDelete.Click += (sender, e) => {
					var deleteButton = (TextView)sender;
					// Type 1 tells OpenConfirmDelete and DeleteConfirmConfirm that the position
					// refers to feed_titles. The campaign rows below use 2.
					OpenConfirmDelete(1,(int)deleteButton.GetTag(Resource.Id.feed_position));
				};
				feedButton.Clickable = true;
				feedButton.Click += (sender, e) => {
					var selected = (LinearLayout)sender;
					SelectFeed((int)selected.GetTag(Resource.Id.feed_position));
				};
				feedButtonsView.AddView (feedButton);
			}
			// The rows start hidden. The block below then shows exactly one of three things: the
			// row list, the select buttons, or the add box.
			feedButtonsView.Visibility = ViewStates.Gone;

			//only show 1 of feed edit or feed add 
			LinearLayout addFeedContainer = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.feed_add_feed_container);
			// With exactly one feed, its row is shown directly. With two or more, the separate
			// select buttons are shown and the rows stay hidden. In both cases the add box stays
			// hidden until EditFeed opens it.
			if (mAlvoRoCloud.feed_titles.Count > 0) {
				if (mAlvoRoCloud.bulkSubmitSettings.fields[0].default_feed == -1) {
					//Auto-select the first feed
					mAlvoRoCloud.bulkSubmitSettings.fields[0].default_feed=0;
				}
				if (mAlvoRoCloud.feed_titles.Count == 1) {
					feedButtonsView.Visibility = ViewStates.Visible;
					feedSelectButtons.Visibility = ViewStates.Gone;
				} else {
					feedButtonsView.Visibility = ViewStates.Gone;
					feedSelectButtons.Visibility = ViewStates.Visible;
				}
				addFeedContainer.Visibility = ViewStates.Gone;
			} else {
				//no feeds, just show the textbox to add a new feed
				feedButtonsView.Visibility = ViewStates.Gone;
				feedSelectButtons.Visibility = ViewStates.Gone;
				addFeedContainer.Visibility = ViewStates.Visible;
			}
			// The feed label is always set, even to an empty string when nothing is chosen. The
			// campaign label below is set only when campaigns exist.
			selectedFeedLabel.Text = current_autopilot.feed;

			TextView feedShareText = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.link_share_textbox);
			// The share link ends with the screen name and the trimmed feed name, each with spaces
			// turned into underscores. For example, screen name "a b" and feed " My Feed " end in
			// "a_b_My_Feed.rss". An empty feed clears the box instead.
			if (current_autopilot.feed == "")
				feedShareText.Text = "";
			else {
				//use for url, replace spaces with underscores
				feedShareText.Text =  "http://www.caldenor.com/rss/" + mContext.RegistrationDetails.ScreenName.Replace(' ','_') + "_" + current_autopilot.feed.Trim().Replace(' ','_') + ".rss";
			}

			//video only checkbox
			CheckBox videoOnlyCheckbox = mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.feed_video_only);
			// Only the exact string "1" ticks the box. Any other value, including null, leaves it
			// unticked.
			if (current_autopilot.feed_video_only == "1") {
				videoOnlyCheckbox.Checked=true;
			} else {
				videoOnlyCheckbox.Checked=false;
			}
		
			//campaigns
			LinearLayout campaignButtonsView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.campaign_buttons);
			LinearLayout campaignSelectView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.campaign_select_buttons);
			TextView selectedCampaignLabel = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.campaign_selected);
			TextView selectedCampaignText = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotCampaignText);
			
			selectedCampaignText.Typeface = mContext.main_font;
			//add campaigns
			mAlvoRoCloud.campaign_titles = new List<string> (mAlvoRoCloud.bulkSubmitSettings.fields[0].campaigns.Split(mAlvoRoCloud.item_separators,StringSplitOptions.RemoveEmptyEntries));
			// The campaign section repeats the feed steps. It reuses the feed_button layout and
			// its inner view ids, but wires the controls to the campaign handlers.
			campaignButtonsView.RemoveAllViews ();
			for (int i=0;i<mAlvoRoCloud.campaign_titles.Count;i++) {
				LinearLayout campaignButton = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate (Resource.Layout.feed_button, campaignButtonsView, false) as LinearLayout;
				campaignButton.SetTag(Resource.Id.feed_position,i);

				TextView campaignText = campaignButton.FindViewById<TextView>(Resource.Id.feed_button_feed);
				campaignText.Typeface = mContext.main_font;
				campaignText.Text = mAlvoRoCloud.campaign_titles[i];

				Button campaignEditButton = campaignButton.FindViewById<Button>(Resource.Id.feed_edit_button);
				campaignEditButton.Typeface = mContext.main_font;
				TextView campaignDelete = campaignButton.FindViewById<TextView> (Resource.Id.feed_delete);
				campaignDelete.Typeface = mContext.main_font;
				campaignEditButton.SetTag(Resource.Id.feed_position,i);
				campaignEditButton.Click += (sender, e) => {
					var editButton = (Button)sender;
					EditCampaign((int)editButton.GetTag(Resource.Id.feed_position));
				};
				campaignDelete.SetTag(Resource.Id.feed_position,i);
				campaignDelete.Clickable = true;
				campaignDelete.Click += (sender, e) => {
					var deleteButton = (TextView)sender;
					// Type 2 makes the later confirm step delete from campaign_titles.
					OpenConfirmDelete(2, (int)deleteButton.GetTag(Resource.Id.feed_position));
				};
				campaignButton.Clickable = true;
				campaignButton.Click += (sender, e) => {
					var selected = (LinearLayout)sender;
					SelectCampaign((int)selected.GetTag(Resource.Id.feed_position));
				};
				campaignButtonsView.AddView (campaignButton);
			}
			// As with feeds, the block below shows exactly one of the rows, the select buttons or
			// the add box.
			campaignButtonsView.Visibility = ViewStates.Gone;
			
			//only show 1 of campaign edit or campaign add 
			LinearLayout addCampaignContainer = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.campaign_add_campaign_container);		
			if (mAlvoRoCloud.campaign_titles.Count > 0) {
				if (mAlvoRoCloud.bulkSubmitSettings.fields[0].default_campaign == -1) {
					//Auto-select the first campaign
					mAlvoRoCloud.bulkSubmitSettings.fields[0].default_campaign=0;
				}
				if (mAlvoRoCloud.campaign_titles.Count == 1) {
					campaignButtonsView.Visibility = ViewStates.Visible;
					campaignSelectView.Visibility = ViewStates.Gone;
				} else {
					campaignButtonsView.Visibility = ViewStates.Gone;
					campaignSelectView.Visibility = ViewStates.Visible;
				}
				// The campaign label is set only on this branch. With no campaigns it keeps
				// whatever text it had before.
				selectedCampaignLabel.Text = current_autopilot.campaign;
				addCampaignContainer.Visibility = ViewStates.Gone;
			} else {
				//no campaigns, just show the textbox to add a new campaign
				campaignButtonsView.Visibility = ViewStates.Gone;
				campaignSelectView.Visibility = ViewStates.Gone;
				addCampaignContainer.Visibility = ViewStates.Visible;
			}
		}


		/// <summary>
		/// Records what to delete and hides the launch and icon containers while the confirmation
		/// panel is showing; nothing is removed until DeleteConfirmConfirm runs. position must be a
		/// valid index into the list that type selects, because the message reads that title. Any
		/// type other than 1 or 2 leaves the message with only its opening words.
		/// </summary>
		internal void OpenConfirmDelete(int type, int position)
		{
			confirm_delete_type = type;
			confirm_delete_position = position;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.confirm_delete).Visibility = ViewStates.Visible;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_launch_button_container).Visibility = ViewStates.Gone;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_icon_container).Visibility = ViewStates.Gone;
		
			StringBuilder message = new StringBuilder ("Are you sure you want to delete ");
			if (type == 1) {
				message.Append (" the Feed '" + mAlvoRoCloud.feed_titles [position] + "'?");
			}
			else if (type == 2) {
				message.Append (" the Campaign '" + mAlvoRoCloud.campaign_titles[position] + "'?");
			}
			mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.confirm_delete_label).Text = message.ToString();
		}
		
		
		/// <summary>
		/// Undoes OpenConfirmDelete. It sets the pending type and position back to the -1 sentinel
		/// and restores the panels.
		/// </summary>
		void DeleteConfirmCancel()
		{
			confirm_delete_type = -1;
			confirm_delete_position = -1;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.confirm_delete).Visibility = ViewStates.Gone;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_launch_button_container).Visibility = ViewStates.Visible;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_icon_container).Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Acts on the pending type and position. Any other type, such as -1 after a cancel,
		/// deletes nothing, but the state is still reset and the panels restored. The delete
		/// methods save and rebuild the screen before the panels come back.
		/// </summary>
		void DeleteConfirmConfirm()
		{
			if (confirm_delete_type == 1) {
				DeleteFeed (confirm_delete_position);
			}
			else if (confirm_delete_type == 2) {
				DeleteCampaign (confirm_delete_position);
			}
			
			confirm_delete_type = -1;
			confirm_delete_position = -1;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.confirm_delete).Visibility = ViewStates.Gone;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_launch_button_container).Visibility = ViewStates.Visible;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_icon_container).Visibility = ViewStates.Visible;
		}
	
		/// <summary>
		/// Restores the launch and icon panels and hides the confirmed-email template. It then
		/// calls GetAutopilot(true), and only after that raises OnAutopilotFinished with this as
		/// the sender and null arguments.
		/// </summary>
		void ConfirmEmail()
		{
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_launch_button_container).Visibility = ViewStates.Visible;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilot_icon_container).Visibility = ViewStates.Visible;
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.template_confirmed_email).Visibility = ViewStates.Gone;
			GetAutopilot (true);
			OnAutopilotFinished(this, null);

		}

		/// <summary>
		/// Reads the feed text box, then either renames the row being edited or appends a new feed.
		/// Saving, rebuilding and clearing editing_feed happen even when the name is rejected, so
		/// submitting a blank name just ends edit mode.
		/// </summary>
		void UpdateFeeds()
		{
			MondoAndroidHelper.LogDebug ("AlvoRoCloud UpdateFeeds ");
			
			EditText txtbox = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotFeedText);
			string feed_name = txtbox.Text;
			// Removes every character outside the listed class, so punctuation and "|" never reach
			// a stored feed name. For example, "Tech & News!" becomes "Tech  News", keeping both
			// spaces. The name is stored untrimmed; only the check below trims it.
			feed_name = System.Text.RegularExpressions.Regex.Replace(feed_name, "[^a-zA-Z0-9-_ ]", "");
			// A name that is empty after filtering and trimming changes no title and leaves the
			// text box as it was.
			if (feed_name.Trim () != "") {
				txtbox.Text = "";
				
				if (editing_feed) {
					// In edit mode default_feed is the row EditFeed opened, so the name is
					// overwritten in place and that row stays selected under its new name.
					mAlvoRoCloud.feed_titles [mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed] = feed_name;
				} else {
					mAlvoRoCloud.feed_titles.Add (feed_name);
					// A new title is added last and becomes the selected one.
					mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed = mAlvoRoCloud.feed_titles.Count - 1;
				}
				current_autopilot.feed = feed_name;
				// The whole list is re-joined with "|", so the saved string always matches
				// feed_titles in order and count.
				mAlvoRoCloud.bulkSubmitSettings.fields [0].feeds = String.Join ("|", mAlvoRoCloud.feed_titles);
				
				MondoAndroidHelper.LogDebug ("AlvoRoCloud feed_titles = " + mAlvoRoCloud.bulkSubmitSettings.fields [0].feeds);
				
				
				// The keyboard is hidden only when a name was accepted.
				InputMethodManager imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(txtbox.WindowToken, 0);
			}
			mAlvoRoCloud.SaveSubmitFields();
			ShowAutopilotSubmission();
			editing_feed = false;
		}

		/// <summary>
		/// Removes the feed at position, saves, and rebuilds the screen. position must be a valid
		/// index into feed_titles, or RemoveAt throws before anything is saved.
		/// </summary>
		void DeleteFeed(int position)
		{
			MondoAndroidHelper.LogDebug ("AlvoRoCloud DeleteFeed ");

			// Removing an item shifts the indexes of everything after it. For that reason the
			// selection is reset to 0, or to -1 when the list becomes empty, rather than kept,
			// and the current feed follows it.
			mAlvoRoCloud.feed_titles.RemoveAt (position);
			// Re-joining after the removal keeps the saved string in step with the shortened list.
			mAlvoRoCloud.bulkSubmitSettings.fields [0].feeds = String.Join ("|", mAlvoRoCloud.feed_titles);
			//we deleted a feed, so if we had selected one reset to 1st one
			if (mAlvoRoCloud.feed_titles.Count > 0) {
				mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed = 0;
				current_autopilot.feed = mAlvoRoCloud.feed_titles [0];
			} else {
				mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed = -1;
				current_autopilot.feed = "";
			}
			mAlvoRoCloud.SaveSubmitFields();
			ShowAutopilotSubmission();
		}
		
		/// <summary>
		/// Leaves edit mode, makes position the selected index, and copies that title into
		/// current_autopilot.feed before rebuilding. position must be valid for feed_titles. This
		/// method does not call SaveSubmitFields itself.
		/// </summary>
		internal void SelectFeed(int position)
		{
			MondoAndroidHelper.LogDebug ("AlvoRoCloud SelectFeed " + position);
			editing_feed = false;
			mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed=position;
			current_autopilot.feed = mAlvoRoCloud.feed_titles[mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed];
			ShowAutopilotSubmission();
		}
		/// <summary>
		/// Opens the add box prefilled with the title at position and sets editing_feed, so the
		/// next UpdateFeeds overwrites that row instead of appending. default_feed is set to
		/// position first, because that is the index UpdateFeeds writes to. The row list and select
		/// buttons are hidden while editing.
		/// </summary>
		internal void EditFeed(int position)
		{
			LinearLayout selectFeedView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.feed_select_buttons);
			LinearLayout feedButtonsView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.feed_buttons);
			LinearLayout addFeedContainer = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.feed_add_feed_container);		
			EditText txtbox = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotFeedText);
			
			MondoAndroidHelper.LogDebug ("AlvoRoCloud SelectFeed " + position);
			
			mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed = position;
			txtbox.Text = mAlvoRoCloud.feed_titles [position];
			feedButtonsView.Visibility = ViewStates.Gone;
			selectFeedView.Visibility = ViewStates.Gone;
			addFeedContainer.Visibility = ViewStates.Visible;
			// Focus is requested before the keyboard is shown, so the keyboard goes to this text
			// box.
			txtbox.RequestFocus ();
			InputMethodManager imm = (InputMethodManager)mContext.GetSystemService (Context.InputMethodService);
			imm.ShowSoftInput (txtbox, ShowFlags.Forced);
			imm.ToggleSoftInput (ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			current_autopilot.feed = mAlvoRoCloud.feed_titles[mAlvoRoCloud.bulkSubmitSettings.fields [0].default_feed];
			editing_feed = true;
		
		}
		/// <summary>
		/// Works like UpdateFeeds, but for the campaign text box and campaign_titles. A rejected
		/// name still saves, rebuilds and ends edit mode.
		/// </summary>
		void UpdateCampaigns()
		{
			MondoAndroidHelper.LogDebug ("AlvoRoCloud UpdateCampaigns ");
			
			EditText txtbox = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotCampaignText);
			string campaign_name = txtbox.Text;
			// Campaign names are not filtered the way feed names are, but the separator character
			// is dropped, since the titles are joined with it.
			campaign_name = campaign_name.Replace ("|", "");
			// Apart from "|", every character is kept, and the stored name is not trimmed. For
			// example, " Spring Sale! " is stored exactly as typed.
			if (campaign_name.Trim () != "") {
				txtbox.Text = "";
				
				// Like feeds, an edited campaign keeps its row and a new one is added last; either
				// way it becomes the selected and current campaign.
				if (editing_campaign) {
					mAlvoRoCloud.campaign_titles [mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign] = campaign_name;
				} else {
					mAlvoRoCloud.campaign_titles.Add (campaign_name);
					mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign = mAlvoRoCloud.campaign_titles.Count - 1;
				}
				current_autopilot.campaign = campaign_name;
				// Re-joining keeps the saved campaigns string matching campaign_titles.
				mAlvoRoCloud.bulkSubmitSettings.fields [0].campaigns = String.Join ("|", mAlvoRoCloud.campaign_titles);
				
				MondoAndroidHelper.LogDebug ("AlvoRoCloud campaign_titles = " + mAlvoRoCloud.bulkSubmitSettings.fields [0].campaigns);
				
				
				InputMethodManager imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(txtbox.WindowToken, 0);
			}
			mAlvoRoCloud.SaveSubmitFields();
			ShowAutopilotSubmission();
			editing_campaign = false;
		}
		
		/// <summary>
		/// Removes the campaign at position and resets the selection like DeleteFeed, then saves
		/// and rebuilds. position must be valid or RemoveAt throws.
		/// </summary>
		void DeleteCampaign(int position)
		{
			MondoAndroidHelper.LogDebug ("AlvoRoCloud DeleteCampaign ");
			
			mAlvoRoCloud.campaign_titles.RemoveAt (position);
			mAlvoRoCloud.bulkSubmitSettings.fields [0].campaigns = String.Join ("|", mAlvoRoCloud.campaign_titles);
			//we deleted a campaign, so if we had selected one reset to 1st one
			if (mAlvoRoCloud.campaign_titles.Count > 0) {
				mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign = 0;
				current_autopilot.campaign = mAlvoRoCloud.campaign_titles [0];
			} else {
				mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign = -1;
				current_autopilot.campaign = "";
			}
			mAlvoRoCloud.SaveSubmitFields();
			ShowAutopilotSubmission();
		}
		
		/// <summary>
		/// Leaves campaign edit mode, selects position, and copies that title into
		/// current_autopilot.campaign. There is no save here; the screen is only rebuilt.
		/// </summary>
		internal void SelectCampaign(int position)
		{
			MondoAndroidHelper.LogDebug ("AlvoRoCloud SelectCampaign " + position);
			editing_campaign = false;
			mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign=position;
			current_autopilot.campaign=mAlvoRoCloud.campaign_titles[mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign];
			ShowAutopilotSubmission();
		}
		/// <summary>
		/// Opens the campaign add box prefilled with the title at position and sets
		/// editing_campaign, so UpdateCampaigns overwrites default_campaign's row instead of adding
		/// a new one.
		/// </summary>
		internal void EditCampaign(int position)
		{
			LinearLayout selectCampaignView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.campaign_select_buttons);
			LinearLayout campaignButtonsView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.campaign_buttons);
			LinearLayout addCampaignContainer = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.campaign_add_campaign_container);		
			EditText txtbox = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotCampaignText);
			
			MondoAndroidHelper.LogDebug ("AlvoRoCloud SelectCampaign " + position);
			
			mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign = position;
			txtbox.Text = mAlvoRoCloud.campaign_titles [position];
			campaignButtonsView.Visibility = ViewStates.Gone;
			selectCampaignView.Visibility = ViewStates.Gone;
			addCampaignContainer.Visibility = ViewStates.Visible;
			txtbox.RequestFocus ();
			InputMethodManager imm = (InputMethodManager)mContext.GetSystemService (Context.InputMethodService);
			imm.ShowSoftInput (txtbox, ShowFlags.Forced);
			imm.ToggleSoftInput (ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			current_autopilot.campaign=mAlvoRoCloud.campaign_titles[mAlvoRoCloud.bulkSubmitSettings.fields [0].default_campaign];
			editing_campaign = true;
		
		}

		/// <summary>
		/// Returns false when a draw is already running or when authorization has to start.
		/// Otherwise it returns true, even if no profiles came back or the request failed.
		/// drawing_profiles guards against re-entry, and every exit after it is set clears it
		/// again.
		/// </summary>
		internal bool DrawBufferProfiles()
		{
			MondoAndroidHelper.LogDebug ("Autopilot.DrawBufferProfiles");
			if (drawing_profiles)
				return false;
			drawing_profiles = true;
			// When the key is empty, GetBufferKey is tried once. If the key is still empty, the
			// screen state is saved with SaveBeforeAuthorize, authorization starts, and the method
			// returns false.
			if (mAlvoRoCloud.mWebViewClientGui.BufferKey == "") {
				//try again, as we should have just reloaded the page and been authorized in the $(document).ready event
				mAlvoRoCloud.mWebViewClientGui.GetBufferKey();
			} 
			if (mAlvoRoCloud.mWebViewClientGui.BufferKey == "") {
				SaveBeforeAuthorize();
				// The re-entry flag is cleared before BufferAuthorize is called, so a later call
				// can draw again.
				drawing_profiles=false;
				mAlvoRoCloud.mWebViewClientGui.BufferAuthorize();
				return false;
			}
			Spinner frequencySpinner = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.autopilot_frequency_spinner);
			Spinner hoursSpinner = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.autopilot_hours_spinner);
			// The frequency and hours spinners are hidden whenever the key check passes, before
			// the request is made.
			frequencySpinner.Visibility=ViewStates.Gone;
			hoursSpinner.Visibility=ViewStates.Gone;
			
			try {
				MondoAndroidHelper.LogDebug ("AlvoRoCloud.DrawBufferProfiles requesting profiles");
				
				// The access token travels in the query string. The log line below prints only the
				// part before "?", which keeps the token out of the URL log, although the full
				// response body is logged.
				string url = "https://api.bufferapp.com/1/profiles.json?access_token=" + mAlvoRoCloud.mWebViewClientGui.BufferKey;
				MondoHTTPRequest http_request = new MondoHTTPRequest();
			
				string resp = http_request.SendHTTPGet (url);
				MondoAndroidHelper.LogDebug ("DrawBufferProfiles URL:" + url.Split('?')[0]);
				MondoAndroidHelper.LogDebug ("DrawBufferProfiles Response:" + resp);
				if (!String.IsNullOrEmpty(resp))
				{
					//need to check for {"code":401,"error":"This request requires an authorization token"}
					if (Regex.IsMatch(resp,"\"code\":401")) {
						SaveBeforeAuthorize();
						mAlvoRoCloud.mWebViewClientGui.BufferAuthorize();
						drawing_profiles = false;
						return false;
					}
					LinearLayout profilesView = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.buffer_profiles); 
					// The rows and both lists are cleared together, so an index tag always points
					// at the matching list entries.
					profilesView.RemoveAllViews ();
					mAlvoRoCloud.buffer_profile_select.Clear ();
					mAlvoRoCloud.buffer_profile_ids.Clear ();
					// JArray.Parse throws if the body is not a JSON array, for example an error
					// object other than a 401. The catch below turns that into the toast, but by
					// then the old rows are already cleared.
					JArray profiles = JArray.Parse (resp);
					for (int i = 0; i < profiles.Count; i++) {
						// Each profile adds one entry to buffer_profile_select and one to
						// buffer_profile_ids, so both lists stay parallel and match the checkbox
						// index tags. Both are cleared with the rows above.
						mAlvoRoCloud.buffer_profile_select.Add (false);
						
						mAlvoRoCloud.buffer_profile_ids.Add((string)profiles[i]["id"]);
						MondoAndroidHelper.LogDebug ("AlvoRoCloud adding profile " + (string)profiles[i]["service_username"]);
						
						
						LinearLayout bufferProfile = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate (Resource.Layout.buffer_profile, profilesView, false) as LinearLayout;
						LinearLayout.LayoutParams profileParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
						
						
						
						ImageView bufferProfileImage = bufferProfile.FindViewById<ImageView> (Resource.Id.bufferProfileImage);
						MondoAndroidHelper.LogDebug ("AlvoRoCloud profile service " + (string)profiles[i]["service"]);
						// A service other than the five listed keeps whatever image the
						// buffer_profile layout supplies.
						if ((string)profiles[i]["service"] == "twitter") {
							bufferProfileImage.SetImageResource(Resource.Drawable.autopilot_twitter);
						}
						else if ((string)profiles[i]["service"] == "facebook") {
							bufferProfileImage.SetImageResource(Resource.Drawable.autopilot_facebook);
						}
						else if ((string)profiles[i]["service"] == "google") {
							bufferProfileImage.SetImageResource(Resource.Drawable.autopilot_gplus);
						}
						else if ((string)profiles[i]["service"] == "linkedin") {
							bufferProfileImage.SetImageResource(Resource.Drawable.autopilot_linkedin);
						}
						else if ((string)profiles[i]["service"] == "appdotnet") {
							bufferProfileImage.SetImageResource(Resource.Drawable.autopilot_appdotnet);
						}
						
						TextView bufferProfileName = bufferProfile.FindViewById<TextView> (Resource.Id.bufferProfileName);
						bufferProfileName.Typeface = mContext.main_bold_font;
						bufferProfileName.Text = (string)profiles [i] ["service_username"];
						CheckBox bufferProfileCheckbox = bufferProfile.FindViewById<CheckBox> (Resource.Id.bufferProfileCheckbox);
						// The checkbox tag holds the profile's index, which the click handler uses
						// to reach buffer_profile_select.
						bufferProfileCheckbox.SetTag (Resource.Id.index, i);
						// A box is pre-ticked when its profile id is among the saved profiles, and
						// its select flag with it, so the click handler below toggles both together.
						if (current_autopilot.buffer_profiles != null
						    && ("," + current_autopilot.buffer_profiles + ",").Contains("," + (string)profiles[i]["id"] + ",")) {
							bufferProfileCheckbox.Checked = true;
							mAlvoRoCloud.buffer_profile_select [i] = true;
						}
						// The handler flips the stored flag instead of reading Checked. The flag
						// tracks the box only because both start out in the same state.
						bufferProfileCheckbox.Click += (object sender, EventArgs e) => {
							var profileCheckbox = (sender as CheckBox);
							int index = (int)profileCheckbox.GetTag (Resource.Id.index);
							mAlvoRoCloud.buffer_profile_select [index] = !mAlvoRoCloud.buffer_profile_select [index];
							
							mAlvoRoCloud.mWebViewClientGui.updateUITimeout (bufferProfileName);
							MondoAndroidHelper.LogDebug ("bufferProfileSwitch click  " + index);
						};
						// Each row is added with wrap-content layout parameters, in the same order
						// as the profiles array.
						profilesView.AddView (bufferProfile, profileParams);
					
					}
				} else {
					MondoAndroidHelper.LogDebug ("AlvoRoCloud.DrawBufferProfiles no profiles returned");
					Toast emptyToast = Toast.MakeText (mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Buffer account, please try again", ToastLength.Long);
					emptyToast.SetGravity (GravityFlags.Center, 0, 0);
					emptyToast.Show ();
				}
			}
			catch (Exception ex) {
				Toast toast = Toast.MakeText (mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Buffer account, please try again", ToastLength.Long);
				toast.SetGravity (GravityFlags.Center, 0, 0);
				toast.Show ();
				MondoAndroidHelper.LogException ("AlvoRoCloud.DrawBufferProfiles", ex);
			}
			// The flag is cleared on both the success and the error path before returning.
			drawing_profiles = false;
			return true;
		}
	}
}
