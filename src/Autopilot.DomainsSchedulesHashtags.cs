/*
 * Builds and edits an autopilot's domain list, weekly schedule and hashtag lists, and draws each
 * one as rows of small label views inside layouts found on the player activity. Each add or remove
 * first changes shared state (domains, schedule_entries as pairs of day and hour, or hashtags) and
 * then calls the matching Draw method, which clears its container and rebuilds it from that state.
 * Item views are appended to the last child row of their container. Before appending, the row and
 * the item are measured, and a new row is started when their combined width would exceed
 * overall_width minus a density-scaled margin, so the items wrap like a flow layout. set_schedule
 * copies schedule_entries into current_autopilot.schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Runtime.Serialization.Json;

using Android.Widget;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Media;
using Android_MondoPhoneLib;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Android.Text;

using LayoutParams = Android.Views.ViewGroup.LayoutParams;

namespace ElbeRel
{
	partial class Autopilot
	{
		/// <summary>
		/// Appends one removable label for a domain to the last row of the domain area. A new row
		/// is started when the label would not fit. Clicking the label removes that domain and
		/// redraws the list.
		/// </summary>
		private void AddDomainItem(String domain)
		{
			MondoAndroidHelper.LogDebug("Autopilot AddDomainItem adding  " + domain);

			LinearLayout domainLayout = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilotDomainsLayout);
			LinearLayout scroll = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.create_autopilotScroll);
			// Inflated with no parent, so the view is attached only by the AddView call at the end
			// of the method.
			LinearLayout l = this.mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.domain_row, null, false) as LinearLayout;
			LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			
			TextView rowlabel = l.FindViewById<TextView>(Resource.Id.row_label);
			rowlabel.Typeface = mContext.main_bold_font;
			// Only the displayed text is upper-cased. The tag keeps the original string, so
			// RemoveDomainItem can match the value held in domains.
			rowlabel.Text = domain.ToUpper();
			ViewHolder outObj = new ViewHolder();
			outObj.autopilot_id = domain;
			// The click handler reads the domain back from this tag instead of capturing it. Each
			// inflated view therefore carries its own value.
			l.SetTag(Resource.Id.PostBox_ViewHolder, outObj);
			l.Clickable = true;
			l.Click += (sender, e) =>
			{
				ViewHolder holder = (ViewHolder)(sender as View).GetTag(Resource.Id.PostBox_ViewHolder);

				RemoveDomainItem(holder.autopilot_id);
				
				MondoAndroidHelper.LogDebug("Autopilot remove topic domain");

			};


			// The wrap check runs against the last child of the domain layout, because new labels
			// are always added to the end.
			LinearLayout row = (LinearLayout)domainLayout.GetChildAt(domainLayout.ChildCount - 1);
			row.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			l.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			scroll.Measure(LayoutParams.MatchParent,LayoutParams.MatchParent);
			// The side margin is 40dp converted to pixels. For example, at density 2.0 it is 80px,
			// and with overall_width 1080 the usable width becomes 1000.
			double padding = 40 * Application.Context.Resources.DisplayMetrics.Density;


			int overall_view_width = this.mAlvoRoCloud.overall_width - (int)Math.Round((padding));
			MondoAndroidHelper.LogDebug("Autopilot domainRow width: " + row.MeasuredWidth + " object width: " + l.MeasuredWidth + " screen: " + overall_view_width);

			// Worked case: a row measured at 900px plus a label of 150px gives 1050, which is more
			// than 1000, so AddDomainRow appends a fresh row. The label then goes into that row.
			if (row.MeasuredWidth + l.MeasuredWidth > overall_view_width)
			{
				AddDomainRow();
				// The row is fetched again because AddDomainRow has just appended a new last
				// child.
				row = (LinearLayout)domainLayout.GetChildAt(domainLayout.ChildCount - 1);
				row.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			}


			row.AddView(l, buttonParams);
			row.RequestLayout();

		}

		/// <summary>
		/// Reads a domain, adds it once, redraws, then clears the entry box and hides the keyboard.
		/// Returns false only for blank or whitespace input; in that case nothing changes and the
		/// keyboard stays open.
		/// </summary>
		private Boolean AddDomain(String text)
		{
			EditText topic_domain = this.mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotDomainEntry);

			if (text.Trim() == "")
			{
				return false;
			}



			// The duplicate check below runs on the value after TrimHostName, not on the raw text
			// that was typed.
			text = MondoUrlHelper.TrimHostName(text);

			// A duplicate is silently ignored, but the method still redraws, clears the box and
			// returns true.
			if (!domains.Contains(text))
			{
				domains.Add(text);
			}

			DrawAllDomains();

			// The entry box is cleared only after a successful add, so the user can type the next
			// domain.
			topic_domain.Text = "";
			InputMethodManager imm = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);

			imm.HideSoftInputFromWindow(topic_domain.WindowToken, 0);


			return true;
		}


		/// <summary>
		/// Removes the first matching value and rebuilds every domain row from the remaining list.
		/// AddDomain never adds a value that is already present.
		/// </summary>
		public void RemoveDomainItem(String domain)
		{
			domains.Remove(domain);

			DrawAllDomains();

		}


		/// <summary>
		/// Rebuilds the schedule area from schedule_entries. It sorts the list in place by day,
		/// then by hour, and inserts a day heading row whenever the day changes. Does nothing when
		/// no autopilot is loaded.
		/// </summary>
		public void DrawAllSchedules()
		{

			if (current_autopilot == null) return;

			// Sorting here also reorders the shared list, so later reads of schedule_entries,
			// including set_schedule, see it in day then hour order.
			schedule_entries = schedule_entries.OrderBy(arr => arr[0]).ThenBy(arr => arr[1]).ToList();

			LinearLayout lin = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.schedule_layout);
			lin.RemoveAllViews();
			// -1 is not a valid day, so the first entry always starts a new heading row.
			int current_day = -1;
			for (int i = 0; i < schedule_entries.Count; i++)
			{

				if (schedule_entries[i][0] != current_day)
				{
					current_day = schedule_entries[i][0];
					// day_string is indexed by day value 0 to 6, the same range AddSchedule
					// produces.
					AddScheduleRow(day_string[current_day]);
				}

				AddScheduleItem(schedule_entries[i]);
			}


		}

		/// <summary>
		/// Appends a new row to the schedule layout whose first child is a text label.
		/// DrawAllSchedules passes a day name; AddScheduleItem passes an empty string when it only
		/// needs a continuation row for wrapping.
		/// </summary>
		private void AddScheduleRow(String day)
		{
			LinearLayout lin = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.schedule_layout);
			LinearLayout newLayout = new LinearLayout(mContext);
			LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			// Top margin is 8dp in pixels; at density 3.0 this is 24px.
			buttonParams.TopMargin = (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density));
			buttonParams.Gravity = GravityFlags.CenterVertical;


			TextView day_text = new TextView(mContext);
			day_text.Text = day;
			day_text.Typeface = mContext.main_font;
			day_text.SetTextSize(ComplexUnitType.Dip, 16);
			day_text.SetTextColor(Color.ParseColor("#39b2ae"));

			// A minimum width of three ems keeps day labels the same width, so the hour labels
			// after them line up.
			day_text.SetMinEms(3);
			day_text.SetPadding(0, (int)Math.Round((3f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, 0);
			newLayout.AddView(day_text);


			lin.AddView(newLayout, buttonParams);

			newLayout.RequestLayout();
		}

		/// <summary>
		/// Appends one removable hour label to the current last schedule row, wrapping to a new
		/// unlabelled row when it would overflow. Clicking the label removes every entry with the
		/// same day and hour.
		/// </summary>
		private void AddScheduleItem(int[] schedule_item)
		{
			MondoAndroidHelper.LogDebug("Autopilot AddScheduleItem adding  " + schedule_item[0] + ", " + schedule_item[1]);

			LinearLayout scheduleLayout = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.schedule_layout);
			LinearLayout l = this.mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.autopilot_row, null, false) as LinearLayout;
			LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

			TextView rowlabel = l.FindViewById<TextView>(Resource.Id.row_label);
			rowlabel.Typeface = mContext.main_bold_font;
			// The hour is shown zero-padded with a fixed minutes part, so hour 9 displays as
			// 09:00.
			rowlabel.Text = schedule_item[1].ToString("D2") + ":00";


			// This last child is the row that the preceding AddScheduleRow call created for this
			// day, or a continuation row added by an earlier wrap.
			LinearLayout row = (LinearLayout)scheduleLayout.GetChildAt(scheduleLayout.ChildCount - 1);
			row.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			l.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			DisplayMetrics displaymetrics = Android.App.Application.Context.Resources.DisplayMetrics;
			double padding = 40 * Android.App.Application.Context.Resources.DisplayMetrics.Density;

			int overall_view_width = this.mAlvoRoCloud.overall_width - (int)Math.Round((padding));
			MondoAndroidHelper.LogDebug("Autopilot scheduleRow width: " + row.MeasuredWidth + " object width: " + l.MeasuredWidth + " screen: " + overall_view_width);

			if (row.MeasuredWidth + l.MeasuredWidth > overall_view_width)
			{
				AddScheduleRow("");
				row = (LinearLayout)scheduleLayout.GetChildAt(scheduleLayout.ChildCount - 1);
				row.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			}



			// The tag holds the entry array itself. RemoveScheduleItem compares by day and hour
			// values, not by reference.
			l.SetTag(Resource.Id.PostBox_ViewHolder, schedule_item);
			l.Clickable = true;
			l.Click += (sender, e) =>
			{
				int[] outObj = (int[])(sender as View).GetTag(Resource.Id.PostBox_ViewHolder);

				RemoveScheduleItem(outObj);


				MondoAndroidHelper.LogDebug("Autopilot remove schedule");

			};
			row.AddView(l, buttonParams);
			row.RequestLayout();

		}

		/// <summary>
		/// Reads the day and time spinners and adds the matching entries, skipping any that already
		/// exist. It then saves to the autopilot and redraws. Returns false, changing nothing, when
		/// either spinner is still at position 0.
		/// </summary>
		private Boolean AddSchedule()
		{
			Spinner schedule_day = this.mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.schedule_day);
			Spinner schedule_time = this.mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.schedule_time);


			MondoAndroidHelper.LogDebug("Autopilot AddSchedule: " + schedule_day.SelectedItemPosition + " - " + schedule_time.SelectedItemPosition);
			if (schedule_day.SelectedItemPosition == 0 || schedule_time.SelectedItemPosition == 0)
				return false;

			// Day positions 1 to 7 are single days, 8 adds days 1 to 5, and 9 adds all days 0 to
			// 6.
			if (schedule_day.SelectedItemPosition < 8)
			{
				// add an individual day
				int day = schedule_day.SelectedItemPosition;
				// Position 7 becomes day 0, so single days share the 0 to 6 range used by the
				// loops below and by day_string.
				if (day == 7) day = 0; // so sunday is 0

				// The time spinner has one leading entry at position 0, so the hour is the
				// position minus one. For example, position 10 gives hour 9.
				int[] new_item = { day, schedule_time.SelectedItemPosition - 1 };
				Boolean alreadySelected = false;

				for (int i = 0; i < schedule_entries.Count; i++)
				{
					if ((schedule_entries[i][0] == new_item[0]) && (schedule_entries[i][1] == new_item[1]))
					{
						alreadySelected = true;
						break;
					}
				}

				if (!alreadySelected)
					schedule_entries.Add(new_item);
			}
			else if (schedule_day.SelectedItemPosition == 8)
			{
				// add mon-fri
				for (int t = 1; t < 6; t++)
				{
					// Same duplicate check as for a single day, done for each of days 1 to 5 in
					// turn.
					int[] new_item = { t, schedule_time.SelectedItemPosition - 1 };
					Boolean alreadySelected = false;

					for (int i = 0; i < schedule_entries.Count; i++)
					{
						if ((schedule_entries[i][0] == new_item[0]) && (schedule_entries[i][1] == new_item[1]))
						{
							alreadySelected = true;
							break;
						}
					}

					if (!alreadySelected)
						schedule_entries.Add(new_item);
				}

			}
			else if (schedule_day.SelectedItemPosition == 9)
			{
				// add every day
				for (int t = 0; t < 7; t++)
				{
					// Same duplicate check, done for each of days 0 to 6.
					int[] new_item = { t, schedule_time.SelectedItemPosition - 1 };
					Boolean alreadySelected = false;

					for (int i = 0; i < schedule_entries.Count; i++)
					{
						if ((schedule_entries[i][0] == new_item[0]) && (schedule_entries[i][1] == new_item[1]))
						{
							alreadySelected = true;
							break;
						}
					}

					if (!alreadySelected)
						schedule_entries.Add(new_item);
				}


			}

			// set_schedule runs before DrawAllSchedules sorts the list, so the saved array follows
			// insertion order here.
			set_schedule();
			DrawAllSchedules();


			return true;
		}


		/// <summary>
		/// Deletes every entry matching the given day and hour, rebuilds the view, then stores the
		/// now sorted list on the autopilot.
		/// </summary>
		public void RemoveScheduleItem(int[] schedule_item)
		{
			schedule_entries.RemoveAll(entry => entry[0] == schedule_item[0] && entry[1] == schedule_item[1]);
			DrawAllSchedules();
			set_schedule();

		}

		/// <summary>
		/// Replaces current_autopilot.schedule with a new array holding one AutopilotSchedule per
		/// entry, copying index 0 as day and index 1 as hour. An empty list produces an empty
		/// array.
		/// </summary>
		public void set_schedule()
		{
			AutopilotSchedule[] outSchedule = new AutopilotSchedule[schedule_entries.Count];
			for (int i = 0; i < schedule_entries.Count; i++)
			{
				outSchedule[i] = new AutopilotSchedule();
				outSchedule[i].day = schedule_entries[i][0];
				outSchedule[i].hour = schedule_entries[i][1];
			}
			current_autopilot.schedule = outSchedule;

		}

		/// <summary>
		/// Rebuilds the hashtag area: first the top-level fixed and variable hashtags, then a
		/// section for each search entry, then an extra feed text when the service is "10". Each
		/// section that has hashtags gets a header line with an EDIT button that calls EditHashtag.
		/// </summary>
		public void DrawAllHashtags()
		{
			LinearLayout hashtagLayout = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_hashtag_layout);
			hashtagLayout.RemoveAllViews();

			// The header line and its EDIT button appear only when at least one of the two
			// top-level lists is non-empty.
			if ((hashtags.fixedHashtags.Length > 0) || (hashtags.variableHashtags.Length > 0))
			{
				LinearLayout line = new LinearLayout(mContext);
				LinearLayout.LayoutParams bp = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

				hashtagLayout.AddView(line, bp);


				TextView all_posts_textview = new TextView(mContext);
				all_posts_textview.Typeface = mContext.main_bold_font;
				all_posts_textview.Text = "All Posts: ";
				all_posts_textview.SetTextColor(Color.DarkGray);
				all_posts_textview.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));


				line.SetGravity(GravityFlags.CenterVertical);

				line.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));

				line.AddView(all_posts_textview);



				TextView edit_textview = new TextView(mContext);

				edit_textview.Typeface = mContext.main_bold_font;
				edit_textview.Text = "EDIT";
				edit_textview.SetTextColor(Color.White);
				edit_textview.SetBackgroundColor(Color.ParseColor("#39B2AE"));
				edit_textview.SetPadding((int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));

				// -1 tags the top-level set, unlike the search sections below, which tag their
				// button with the search index.
				int all_tag = -1;

				edit_textview.SetTag(Resource.Id.PostBox_ViewHolder, all_tag);

				edit_textview.Clickable = true;
				edit_textview.Click += (sender, e) =>
				{
					int all = (int)(sender as View).GetTag(Resource.Id.PostBox_ViewHolder);

					EditHashtag(all, true);
				};
				line.AddView(edit_textview);
			}


			if (hashtags.fixedHashtags.Length > 0)
			{



				TextView label = new TextView(mContext);
				label.Typeface = mContext.main_font;
				label.Text = "Include in every post";
				label.SetTextColor(Color.Black);
				label.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
				hashtagLayout.SetGravity(GravityFlags.CenterVertical);
				hashtagLayout.AddView(label);

				// An empty row is added before the items so that AddHashtagItem finds a
				// LinearLayout as the last child. Otherwise the last child would be the label
				// TextView and the cast there would fail.
				LinearLayout newLayout = new LinearLayout(this.mContext);
				LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
				hashtagLayout.AddView(newLayout, buttonParams);

				for (int fh = 0; fh < hashtags.fixedHashtags.Length; fh++)
				{
					AddHashtagItem(hashtags.fixedHashtags[fh]);
				}
			}

			if (hashtags.variableHashtags.Length > 0)
			{

				TextView label = new TextView(mContext);
				label.Typeface = mContext.main_font;
				// Shows variableHashtags_count, not the length of the variable list.
				label.Text = "Include " + hashtags.variableHashtags_count + " in every post";
				label.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
				label.SetTextColor(Color.Black);
				hashtagLayout.SetGravity(GravityFlags.CenterVertical);
				hashtagLayout.AddView(label);




				LinearLayout newLayout = new LinearLayout(this.mContext);
				LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
				hashtagLayout.AddView(newLayout, buttonParams);

				for (int vh = 0; vh < hashtags.variableHashtags.Length; vh++)
				{
					AddHashtagItem(hashtags.variableHashtags[vh]);
				}
			}
			// Search sections are skipped when search is null or empty. Null entries inside the
			// array are also skipped.
			if(hashtags.search != null && hashtags.search.Length >0)
			{
				for (int s = 0; s < hashtags.search.Length; s++)
				{
					if (hashtags.search[s] != null)
					{
						
						if ((hashtags.search[s].fixedHashtags.Length > 0) || (hashtags.search[s].variableHashtags.Length > 0))
						{
							LinearLayout line = new LinearLayout(mContext);
							LinearLayout.LayoutParams bp = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
						
							hashtagLayout.AddView(line, bp);


							TextView all_posts_textview = new TextView(mContext);
							all_posts_textview.Typeface = mContext.main_bold_font;
							// keywords is indexed with the same index as hashtags.search, so the
							// two arrays are read in parallel.
							all_posts_textview.Text = "Posts from Search '"+keywords[s]+"':";
							all_posts_textview.SetTextColor(Color.DarkGray);
							all_posts_textview.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));


							line.SetGravity(GravityFlags.CenterVertical);

							line.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));

							line.AddView(all_posts_textview);



							TextView edit_textview = new TextView(mContext);

							edit_textview.Typeface = mContext.main_bold_font;
							edit_textview.Text = "EDIT";
							edit_textview.SetTextColor(Color.White);
							edit_textview.SetBackgroundColor(Color.ParseColor("#39B2AE"));
							edit_textview.SetPadding((int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));

							// The search index goes into the tag so the handler reads it from the
							// clicked view and passes it to EditHashtag.
							int search_tag = s;

							edit_textview.SetTag(Resource.Id.PostBox_ViewHolder, search_tag);

							edit_textview.Click += (sender, e) =>
							{
								int all = (int)(sender as View).GetTag(Resource.Id.PostBox_ViewHolder);

								EditHashtag(all, true);
							};
							line.AddView(edit_textview);



							if (hashtags.search[s].fixedHashtags.Length > 0)
							{



								TextView label = new TextView(mContext);
								label.Typeface = mContext.main_font;
								label.Text = "Include in every post";
								label.SetTextColor(Color.Black);
								label.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
								hashtagLayout.SetGravity(GravityFlags.CenterVertical);
								hashtagLayout.AddView(label);

								LinearLayout newLayout = new LinearLayout(this.mContext);
								LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
								// As in the top-level section, an empty row must come right before
								// the items so they can be appended to a LinearLayout.
								hashtagLayout.AddView(newLayout, buttonParams);

								for (int fh = 0; fh < hashtags.search[s].fixedHashtags.Length; fh++)
								{
									AddHashtagItem(hashtags.search[s].fixedHashtags[fh]);
								}
							}

							if (hashtags.search[s].variableHashtags.Length > 0)
							{

								TextView label = new TextView(mContext);
								label.Typeface = mContext.main_font;
								label.Text = "Include " + hashtags.search[s].variableHashtags_count + " in every post";
								label.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));
								label.SetTextColor(Color.Black);
								hashtagLayout.SetGravity(GravityFlags.CenterVertical);
								hashtagLayout.AddView(label);


								LinearLayout newLayout = new LinearLayout(this.mContext);
								LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
								hashtagLayout.AddView(newLayout, buttonParams);

								for (int vh = 0; vh < hashtags.search[s].variableHashtags.Length; vh++)
								{
									AddHashtagItem(hashtags.search[s].variableHashtags[vh]);
								}
							}
						}
					}
				}
			}


			// Only when the autopilot's service equals "10", a caption and a selectable text are
			// appended after all hashtag sections.
			if (current_autopilot.service == "10")
			{
				TextView label = new TextView(mContext);
				label.Typeface = mContext.main_font;
				label.Text = "RSS Feed URL with Hashtags";
				label.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, 0);
				label.SetTextColor(Color.Rgb(160, 162, 164));
				hashtagLayout.SetGravity(GravityFlags.CenterVertical);
				hashtagLayout.AddView(label);

				TextView text = new TextView(mContext);
				text.Typeface = mContext.main_font;
				// Spaces in the screen name and in the trimmed feed name become underscores; the
				// two parts are joined with an underscore.
				text.Text = "http://www.rssfeeds.example/rss/" + mContext.RegistrationDetails.ScreenName.Replace(' ', '_') + "_" + current_autopilot.feed.Trim().Replace(' ', '_') + "_with_hashtags.rss";
				text.SetTextIsSelectable(true);
				text.SetPadding(0, (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), 0, 0);
				text.SetTextColor(Color.Rgb(20, 20, 20));
				hashtagLayout.SetGravity(GravityFlags.CenterVertical);
				hashtagLayout.AddView(text);

			}

		}


		/// <summary>
		/// Appends an empty wrap-content row to the hashtag layout; AddHashtagItem calls it when
		/// the current row is full.
		/// </summary>
		private void AddHashtagRow()
		{
			MondoAndroidHelper.LogDebug("Autopilot AddHashtagRow");


			LinearLayout hashtagLayout = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_hashtag_layout);
			LinearLayout newLayout = new LinearLayout(mContext);
			LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			hashtagLayout.AddView(newLayout, buttonParams);
			newLayout.RequestLayout();
		}

		/// <summary>
		/// Appends one hashtag label to the last hashtag row, starting a new row when it would not
		/// fit. No click handler is attached to the label here.
		/// </summary>
		private void AddHashtagItem(String keyword)
		{
			MondoAndroidHelper.LogDebug("Autopilot AddHashtagItem adding  " + keyword);
			// The full keywords and hashtags state is serialized to JSON on every item, only for
			// debug logging.
			MondoAndroidHelper.LogDebug("keywords  " + JsonConvert.SerializeObject(keywords));
			MondoAndroidHelper.LogDebug("hashtags  " + JsonConvert.SerializeObject(hashtags));
			LinearLayout hashtagLayout = this.mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_hashtag_layout);
			LinearLayout l = this.mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.autopilot_row, null, false) as LinearLayout;
			LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

			TextView rowlabel = l.FindViewById<TextView>(Resource.Id.row_label);
			rowlabel.Typeface = mContext.main_bold_font;
			rowlabel.Text = keyword;
			rowlabel.SetTextColor(Color.Black);
			rowlabel.SetBackgroundResource(Resource.Drawable.basiccyan);
			rowlabel.SetPadding((int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((8f * Android.App.Application.Context.Resources.DisplayMetrics.Density)), (int)Math.Round((4f * Android.App.Application.Context.Resources.DisplayMetrics.Density)));


			LinearLayout row = (LinearLayout)hashtagLayout.GetChildAt(hashtagLayout.ChildCount - 1);
			row.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			l.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			hashtagLayout.Measure(LayoutParams.MatchParent,LayoutParams.MatchParent);
			// Hashtags use a 60dp side margin, wider than the 40dp used for domains and schedules.
			// At density 2.0 that is 120px.
			double padding = 60 * Android.App.Application.Context.Resources.DisplayMetrics.Density;

			int overall_view_width = this.mAlvoRoCloud.overall_width - (int)Math.Round((padding));
			MondoAndroidHelper.LogDebug("Autopilot hashtag width: " + row.MeasuredWidth + " object width: " + l.MeasuredWidth + " screen: " + overall_view_width);

			// The same overflow rule as for domains: the measured row width plus the item width is
			// compared with overall_width minus the margin.
			if (row.MeasuredWidth + l.MeasuredWidth > overall_view_width)
			{
				AddHashtagRow();
				row = (LinearLayout)hashtagLayout.GetChildAt(hashtagLayout.ChildCount - 1);
				row.Measure(LayoutParams.WrapContent, LayoutParams.WrapContent);
			}


			row.AddView(l, buttonParams);
			row.RequestLayout();

		}

		/// <summary>
		/// Removes the holder's keyword from one list and redraws. Scope 0 means the top-level
		/// lists; any other scope means search[search_index]. Type 0 means the fixed list; any
		/// other type means the variable list.
		/// </summary>
		public void RemoveHashtagItem(AutopilotHashtagHolder clicked_holder)
		{
			if (clicked_holder.scope == 0)
			{
				if (clicked_holder.type == 0)
				{
					// Arrays cannot shrink, so the list is copied, its first matching keyword
					// removed, and the result stored back as a new array. If the keyword is
					// missing, the array is left unchanged.
					List<String> temp_arr = hashtags.fixedHashtags.ToList();
					temp_arr.Remove(clicked_holder.keyword);
					hashtags.fixedHashtags = temp_arr.ToArray();
				}
				else
				{
					List<String> temp_arr = hashtags.variableHashtags.ToList();
					temp_arr.Remove(clicked_holder.keyword);
					hashtags.variableHashtags = temp_arr.ToArray();
				}

			}
			else
			{
				if (clicked_holder.type == 0)
				{
					List<String> temp_arr = hashtags.search[clicked_holder.search_index].fixedHashtags.ToList();
					temp_arr.Remove(clicked_holder.keyword);
					hashtags.search[clicked_holder.search_index].fixedHashtags = temp_arr.ToArray();
				}
				else
				{
					List<String> temp_arr = hashtags.search[clicked_holder.search_index].variableHashtags.ToList();
					temp_arr.Remove(clicked_holder.keyword);
					hashtags.search[clicked_holder.search_index].variableHashtags = temp_arr.ToArray();
				}

			}

			DrawAllHashtags();
		}
		/// <summary>
		/// Does not change hashtags. It only swaps the visible panels to the chooser where the user
		/// picks where the typed hashtag goes, and sets that panel's prompt text.
		/// </summary>
		private void AddHashtag()
		{
			EditText new_hashtag_tb = this.mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>(Resource.Id.autopilotHashtagsEntry);
			// Every '#' is removed from the trimmed text.
			String new_hashtag = new_hashtag_tb.Text.Trim().Replace("#", "");

			// The blank check looks at the raw trimmed text, not at new_hashtag with '#' removed.
			if (new_hashtag_tb.Text.Trim() == "")
				return;

			Spinner hashtag_variable_spinner = this.mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.spinner_hashtag_variable);


			// The hashtag target panel is shown while the main autopilot layout and the bottom
			// layout are hidden.
			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_add_hashtag_to).Visibility = ViewStates.Visible;

			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_layout).Visibility = ViewStates.Gone;


			mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_bottom_layout).Visibility = ViewStates.Gone;
			mAlvoRoCloud.mPlayerActivity.FindViewById<TextView>(Resource.Id.what).Text = "Add '" + new_hashtag_tb.Text.Trim() + "' hashtag to";
		}
	}
}
