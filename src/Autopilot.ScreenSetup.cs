/*
 * Builds and wires the autopilot editing screen inside the player activity. Every call resets
 * which top-level panels are visible so the screen opens on the edit form. Only the first call,
 * guarded by the `initialized` field, finds the form's views, sets their fonts, fills the spinners
 * and attaches click, editor-action and focus handlers. Those handlers capture the local view
 * variables in closures and forward the user's input to other `Autopilot` members, such as
 * `AddKeyword`, `AddSchedule`, `AddDomain`, `UpdateFeeds`, `UpdateCampaigns`, `AddHashtag` and
 * `SaveCurrentAutopilot`. The delete-confirm and cancel buttons leave the screen by hiding its
 * containers and raising `OnAutopilotFinished`.
 */
using System;
using System.Net.Http;
using Java.Text;
using Java.Util;
using Android.OS;
using Android.App;
using Android.Net;
using Android.Util;
using Android.Text;
using Android.Text.Style;
using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Views;
using Android.Support.V4.Content;
using System.Collections.Generic;

using CaldeNor;
using Xamarin.InAppBilling;

namespace ElbeRel
{
	partial class Autopilot
	{
		/// <summary>
		/// Can be called each time the autopilot screen is opened. The visibility block before the
		/// `initialized` check runs on every call, while the view lookups and handler wiring after
		/// it run once per `Autopilot` instance. Every view is looked up through
		/// `mAlvoRoCloud.mPlayerActivity`, so that activity's layout must already contain all of
		/// these resource ids, or `FindViewById` yields null and the next member access throws.
		/// </summary>
		public void InitializeAutopilotScreen()
		{
			MondoAndroidHelper.LogDebug("Autopilot initializing 1");
			// The application object supplies the shared `main_font` and `main_bold_font`
			// typefaces used for most of the views below. Later sections read the same font names
			// from `mContext` instead.
			CaldeNorApp context = ((CaldeNorApp)Android.App.Application.Context);
			LinearLayout autopilotHomeScreen 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotHome);
			LinearLayout autopilotInner 				= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotInner);
			LinearLayout autopilotOuter					= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotOuter);
			LinearLayout autopilotForm					= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearLayoutAutopilotForm);
			LinearLayout autopilotConfirmDelete 		= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilotConfirmDelete);
			LinearLayout orbuilderHomeScreen 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutOrBuilderHome);
			// Reset on every call, not just the first. If the user last left through the delete
			// confirmation, the confirm panel is hidden again and the form is shown again. The
			// autopilot and builder home screens are hidden so only the form is on screen.
			autopilotHomeScreen.Visibility 		= ViewStates.Gone;
			autopilotInner.Visibility 			= ViewStates.Visible;
			autopilotOuter.Visibility			= ViewStates.Visible;
			autopilotForm.Visibility 			= ViewStates.Visible;
			autopilotConfirmDelete.Visibility 	= ViewStates.Gone;
			orbuilderHomeScreen.Visibility		= ViewStates.Gone;

			// `+=` on a .NET event stacks handlers, so wiring a second time would make each button
			// run its action twice per tap. The flag is set at the start of the block, so later
			// calls skip everything inside it.
			if (!initialized)
			{
				MondoAndroidHelper.LogDebug("Autopilot initializing 2");
				initialized = true;

				LinearLayout autopilotList 					= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotList);
				LinearLayout autopilotEmptyState 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotEmptyState);
				TextView autopilotEmptyStateButton 			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView>		(Resource.Id.textviewEmptyStateButton);
				autopilotEmptyStateButton.Typeface 			= context.main_font;

				EditText autopilotTitle						= mAlvoRoCloud.mPlayerActivity.FindViewById<EditText>		(Resource.Id.autopilotTitle);
				autopilotTitle.Typeface						= context.main_font;
				autopilotTitle.FocusChange 					+= delegate 
				{
				};

				mAlvoRoCloud.mPlayerActivity.FindViewById<TextView>			(Resource.Id.textviewAutopilotTextPosts).Typeface 	= context.main_bold_font;
				mAlvoRoCloud.mPlayerActivity.FindViewById<TextView>			(Resource.Id.textviewAutopilotFrequency).Typeface 	= context.main_font;

				LinearLayout autopilotRecommendButton 		= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearLayoutAutopilotRecommend);
				autopilotRecommendButton.Clickable 			= true;
				// The keyboard is hidden before `OpenTopicList` runs, so it does not stay open
				// over the next view.
				autopilotRecommendButton.Click += delegate
				{    
					// `HideSoftInputFromWindow` needs a window token. Any view attached to the
					// activity's window returns that window's token, so the tapped button's own
					// token is enough to close the keyboard opened by any text field on the form.
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					inputManager.HideSoftInputFromWindow(autopilotRecommendButton.WindowToken, HideSoftInputFlags.None);
					OpenTopicList();
				};

				Button autopilotKeywordBackButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.editAutopilotKeywordsBackButton);
				autopilotKeywordBackButton.Typeface 		= context.main_font;
				// Same keyboard-dismiss-then-`OpenTopicList` sequence as the recommend button, so
				// both controls lead to the same place.
				autopilotKeywordBackButton.Click += delegate
				{    
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					inputManager.HideSoftInputFromWindow(autopilotKeywordBackButton.WindowToken, HideSoftInputFlags.None);
					OpenTopicList();
				}; 

				Spinner autopilotCategoryList				= mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.spinnerAutopilotCategory);
				// The entries come from the `category_list` string-array resource.
				// `Resource.Layout.spinner` is used both for the closed spinner and, through
				// `SetDropDownViewResource`, for each drop-down row, so both look the same.
				ArrayAdapter categoryAdapter 				= ArrayAdapter.CreateFromResource (
					mContext,
					Resource.Array.category_list, 
					Resource.Layout.spinner
				);
				categoryAdapter.SetDropDownViewResource		(Resource.Layout.spinner);
				autopilotCategoryList.Adapter 				= categoryAdapter;
				// Only the category spinner is set to its first entry explicitly. The age spinner
				// below keeps the spinner's default selection.
				autopilotCategoryList.SetSelection 			(0);

				Spinner autopilotAgeList					= mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.spinnerAutopilotAge);
				ArrayAdapter ageAdapter 					= ArrayAdapter.CreateFromResource (
					mContext,
					Resource.Array.age_list, 
					Resource.Layout.spinner
				);
				ageAdapter.SetDropDownViewResource			(Resource.Layout.spinner);
				autopilotAgeList.Adapter 					= ageAdapter;

				Spinner autopilotServiceList				= mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.autopilotService);
				// Position 0 holds the placeholder "Service Name", so spinner position n maps to
				// `services[n - 1]`. For example, with three services the spinner has four
				// entries, and position 2 is `services[1]`. `services` must be a non-null array,
				// or the `Length` read throws.
				List<string> serviceList 					= new List<string> ();
				serviceList.Add 							("Service Name");
				for (int i = 0; i < mAlvoRoCloud.bulkSubmitSettings.services.Length; i++)
				{
					serviceList.Add 						(mAlvoRoCloud.bulkSubmitSettings.services[i].service_name);
				}
				ArrayAdapter serviceAdapter 				= new ArrayAdapter(mContext, Resource.Layout.spinner, serviceList);
				serviceAdapter.SetDropDownViewResource	(Resource.Layout.spinner);
				autopilotServiceList.Adapter 				= serviceAdapter;

				// Fires for every selection change, including a return to the placeholder at
				// position 0. An Android spinner can also raise it once after its adapter is set
				// and it is first laid out, so `ShowServiceFields` may run before the user has
				// touched the control.
				autopilotServiceList.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs e) 
				{
					ShowServiceFields();
				};

				Spinner autopilotTextPostsCategoryList		= mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.autopilotWPCategoryPicker);
				Spinner autopilotTextPostsUserList			= mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner> (Resource.Id.autopilotWPUserPicker);
				// When `wp_fields` is null, neither text-post spinner gets an adapter, and both
				// stay empty for the life of this screen because this block never runs again. When
				// it is present, both `category_list` and `user_list` must be non-null arrays.
				if (mAlvoRoCloud.bulkSubmitSettings.wp_fields != null)
				{
					// As with the service list, a prompt entry sits at position 0. Two categories
					// therefore give three rows, and row 1 is `category_list[0]`.
					List<string> categoryListForTextPosts 		= new List<string> ();
					categoryListForTextPosts.Add 				("Select a Category for Posts...");
					for (int i = 0; i < mAlvoRoCloud.bulkSubmitSettings.wp_fields.category_list.Length; i++)
					{
						categoryListForTextPosts.Add 			(mAlvoRoCloud.bulkSubmitSettings.wp_fields.category_list[i].name);
					}
					ArrayAdapter textPostsCategoryAdapter 		= new ArrayAdapter(mContext, Resource.Layout.spinner, categoryListForTextPosts);
					textPostsCategoryAdapter.SetDropDownViewResource(Resource.Layout.spinner);
					autopilotTextPostsCategoryList.Adapter 		= textPostsCategoryAdapter;

					autopilotTextPostsCategoryList.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs e) 
					{
					};

					// The user picker follows the same offset-by-one layout: row n is `user_list[n
					// - 1]`, and row 0 is the prompt.
					List<string> userListForTextPosts 			= new List<string> ();
					userListForTextPosts.Add 					("Select a User for Posts...");
					for (int i = 0; i < mAlvoRoCloud.bulkSubmitSettings.wp_fields.user_list.Length; i++)
					{
						userListForTextPosts.Add 				(mAlvoRoCloud.bulkSubmitSettings.wp_fields.user_list[i].name);
					}
					ArrayAdapter textPostsUserAdapter 			= new ArrayAdapter(mContext, Resource.Layout.spinner, userListForTextPosts);
					textPostsUserAdapter.SetDropDownViewResource(Resource.Layout.spinner);
					autopilotTextPostsUserList.Adapter 			= textPostsUserAdapter;

					autopilotTextPostsUserList.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs e) 
					{
					};								
				}

				LinearLayout autopilotAdvancedSearchLayout 		= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotAdvancedSearch);
				LinearLayout autopilotEasySearchLayout 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotEasySearch);
				EditText autopilotKeywordEntry					= mAlvoRoCloud.mPlayerActivity.FindViewById<EditText> (Resource.Id.autopilotKeywordEntry);
				autopilotKeywordEntry.Typeface					= context.main_bold_font;
				autopilotKeywordEntry.FocusChange 				+= delegate 
				{
				};
				TextView autopilotKeywordEntryButton			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotKeywordSubmit);
				autopilotKeywordEntryButton.Typeface			= context.main_font;
				autopilotKeywordEntryButton.Clickable 			= true;
				// Sends the advanced keyword box's raw text to `AddKeyword` exactly as typed. Any
				// trimming or empty-text handling is left to `AddKeyword`.
				autopilotKeywordEntryButton.Click += delegate
				{    
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					inputManager.HideSoftInputFromWindow(autopilotKeywordEntryButton.WindowToken, HideSoftInputFlags.None);
					AddKeyword(autopilotKeywordEntry.Text);
				};
				Button autopilotAdvancedEasyLink				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.editAutopilotAdvancedEasyLink);
				autopilotAdvancedEasyLink.Typeface				= context.main_font;

				TextView autopilotEasySearchAllBox				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.edittextAutopilotEasySearchAll);
				autopilotEasySearchAllBox.Typeface				= context.main_font;
				TextView autopilotEasySearchHashtagsBox			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.edittextAutopilotEasySearchHashtags);
				autopilotEasySearchHashtagsBox.Typeface			= context.main_font;
				TextView autopilotEasySearchPhraseBox			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.edittextAutopilotEasySearchPhrase);
				autopilotEasySearchPhraseBox.Typeface			= context.main_font;
				TextView autopilotEasySearchAnyBox				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.edittextAutopilotEasySearchAny);
				autopilotEasySearchAnyBox.Typeface				= context.main_font;
				TextView autopilotEasySearchNoneBox				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.edittextAutopilotEasySearchNone);
				autopilotEasySearchNoneBox.Typeface				= context.main_font;

				TextView autopilotEasySearchSubmit				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textViewAutopilotEasySearchSubmit);
				autopilotEasySearchSubmit.Typeface				= context.main_font;
				autopilotEasySearchSubmit.Clickable 			= true;
				// Builds an `EasySearch` from the five easy-search boxes and passes its
				// `ToSearchString()` output to `AddKeyword`. Both the advanced and the easy forms
				// therefore end in the same `AddKeyword` call, and each supplies one search
				// string.
				autopilotEasySearchSubmit.Click += delegate
				{    
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					// The keyword button's token is used here. It shares the activity window with
					// the submit button, so it closes the same keyboard.
					inputManager.HideSoftInputFromWindow(autopilotKeywordEntryButton.WindowToken, HideSoftInputFlags.None);
					CaldeNor.EasySearch autopilotEasySearch 	= new CaldeNor.EasySearch ();
					autopilotEasySearch.All 					= autopilotEasySearchAllBox.Text;
					autopilotEasySearch.Hashtag 				= autopilotEasySearchHashtagsBox.Text;
					autopilotEasySearch.Quoted 					= autopilotEasySearchPhraseBox.Text;
					autopilotEasySearch.Any 					= autopilotEasySearchAnyBox.Text;
					autopilotEasySearch.None 					= autopilotEasySearchNoneBox.Text;
					AddKeyword(autopilotEasySearch.ToSearchString());
				};

				TextView autopilotEasyAdvancedLink				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.editAutopilotEasyAdvancedLink);
				autopilotEasyAdvancedLink.Typeface				= context.main_font;
				autopilotEasyAdvancedLink.Clickable 			= true;
				// Switches from easy to advanced mode without adding a keyword. The five boxes are
				// combined into one search string, written into the advanced keyword entry, and
				// then the two layouts swap visibility. What the user typed is carried over to the
				// other mode.
				autopilotEasyAdvancedLink.Click += delegate
				{    
					CaldeNor.EasySearch autopilotEasySearch 	= new CaldeNor.EasySearch ();
					autopilotEasySearch.All 					= autopilotEasySearchAllBox.Text;
					autopilotEasySearch.Hashtag 				= autopilotEasySearchHashtagsBox.Text;
					autopilotEasySearch.Quoted 					= autopilotEasySearchPhraseBox.Text;
					autopilotEasySearch.Any 					= autopilotEasySearchAnyBox.Text;
					autopilotEasySearch.None 					= autopilotEasySearchNoneBox.Text;
					autopilotKeywordEntry.Text = autopilotEasySearch.ToSearchString();
					autopilotEasySearchLayout.Visibility			= ViewStates.Gone;
					autopilotAdvancedSearchLayout.Visibility		= ViewStates.Visible;
				};

				autopilotAdvancedEasyLink.Clickable 			= true;
				// Reverse of the easy-to-advanced switch: the advanced text is parsed back into
				// its five parts. When `FromSearchString` returns null, the easy boxes keep
				// whatever they held before, but the view still switches to easy mode.
				autopilotAdvancedEasyLink.Click += delegate
				{    
					CaldeNor.EasySearch autopilotAdvancedSearch 	= CaldeNor.EasySearch.FromSearchString (autopilotKeywordEntry.Text);
					if (autopilotAdvancedSearch != null)
					{
						autopilotEasySearchAllBox.Text 				= autopilotAdvancedSearch.All;
						autopilotEasySearchHashtagsBox.Text 		= autopilotAdvancedSearch.Hashtag;
						autopilotEasySearchPhraseBox.Text 			= autopilotAdvancedSearch.Quoted;
						autopilotEasySearchAnyBox.Text 				= autopilotAdvancedSearch.Any;
						autopilotEasySearchNoneBox.Text 			= autopilotAdvancedSearch.None;
					}
					autopilotEasySearchLayout.Visibility			= ViewStates.Visible;
					autopilotAdvancedSearchLayout.Visibility		= ViewStates.Gone;
				};

				TextView autopilotScheduleEntryButton			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotScheduleSubmit);
				autopilotScheduleEntryButton.Typeface			= context.main_font;
				autopilotScheduleEntryButton.Clickable 			= true;
				// Dismisses the keyboard and then calls `AddSchedule`, which reads whatever
				// schedule state it needs on its own. No value from the form is passed in here.
				autopilotScheduleEntryButton.Click += delegate
				{    
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					inputManager.HideSoftInputFromWindow(autopilotScheduleEntryButton.WindowToken, HideSoftInputFlags.None);
					AddSchedule();
				};

				TextView autopilotScheduleTitle 			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotListTitle);
				autopilotScheduleTitle.Typeface 			= context.main_bold_font;

				TextView autopilotPostCategoriesInfoButton 	= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotPostCategoriesInfo);
				autopilotPostCategoriesInfoButton.Typeface 	= context.main_bold_font;

				TextView autopilotServiceInfoButton 		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotServiceInfo);
				autopilotServiceInfoButton.Typeface 		= context.main_bold_font;

				TextView autopilotAuthorInfoButton 			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotAuthorInfo);
				autopilotAuthorInfoButton.Typeface 			= context.main_bold_font;

				TextView autopilotTagsInfoButton 			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTagsInfo);
				autopilotTagsInfoButton.Typeface 			= context.main_bold_font;

				TextView autopilotEasySearchInfoButton 		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotEasySearchInfo);
				autopilotEasySearchInfoButton.Typeface 		= context.main_bold_font;

				TextView autopilotTextPostCategoriesTitle 	= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostsCategoriesTitle);
				autopilotTextPostCategoriesTitle.Typeface 	= context.main_bold_font;

				Button autopilotTextPostCategoriesRefresh 	= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.buttonAutopilotRefreshCategories);
				autopilotTextPostCategoriesRefresh.Typeface = context.main_bold_font;
				autopilotTextPostCategoriesRefresh.Clickable = true;
				// Calls `AddCategories` and does not change any view here. The text-post category
				// spinner filled above is not rebuilt by this handler.
				autopilotTextPostCategoriesRefresh.Click += delegate
				{    
					AddCategories();   
				};

				TextView autopilotTextPostFeedInfoButton 	= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostsFeedsInfo);
				autopilotTextPostFeedInfoButton.Typeface 	= context.main_bold_font;

				TextView autopilotTextPostCampaignInfoButton = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostsCampaignsInfo);
				autopilotTextPostCampaignInfoButton.Typeface = context.main_bold_font;

				TextView autopilotAdvancedTopicInfoButton 	= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotAdvancedInfo);
				autopilotAdvancedTopicInfoButton.Typeface 	= context.main_bold_font;

				TextView autopilotAdvancedTopicText 		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotAdvancedText);
				autopilotAdvancedTopicText.Typeface 		= context.main_font;

				TextView autopilotTextPostAuthorTitle 		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostsAuthorTitle);
				autopilotTextPostAuthorTitle.Typeface 		= context.main_bold_font;

				TextView autopilotDomainEntryTitle 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotDomainEntryTitle);
				autopilotDomainEntryTitle.Typeface 				= context.main_bold_font;

				EditText autopilotDomainEntry					= mAlvoRoCloud.mPlayerActivity.FindViewById<EditText> (Resource.Id.autopilotDomainEntry);
				autopilotDomainEntry.Typeface 					= context.main_font;

				TextView autopilotDomainEntryButton             = mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotDomainEntryButton);
				autopilotDomainEntryButton.Typeface 			= context.main_font;
				autopilotDomainEntryButton.Clickable 			= true;
				// Passes the domain box's raw text to `AddDomain`. The keyboard is closed through
				// the schedule button's token, which belongs to the same activity window.
				autopilotDomainEntryButton.Click += delegate
				{    
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					inputManager.HideSoftInputFromWindow(autopilotScheduleEntryButton.WindowToken, HideSoftInputFlags.None);
					AddDomain(autopilotDomainEntry.Text);
				};

				TextView autopilotDomainTitle 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotDomainTitle);
				autopilotDomainTitle.Typeface 				= context.main_bold_font;
				// Declared as `TextView` although it is looked up as an `EditText`. `EditText`
				// derives from `TextView`, and only the typeface is set here, so the base type is
				// enough.
				TextView autopilotTweetTextEntry            = mAlvoRoCloud.mPlayerActivity.FindViewById<EditText> (Resource.Id.autopilotTextEntry);
				autopilotTweetTextEntry.Typeface 			= context.main_font;
				// Only the fonts of the day checkboxes are set here. Their checked state is not
				// read or written in this method.
				CheckBox autopilotDayAll 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotAll);
				autopilotDayAll.Typeface 					= context.main_bold_font;
				CheckBox autopilotDayMon 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotMon);
				autopilotDayMon.Typeface 					= context.main_bold_font;
				CheckBox autopilotDayTue 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotTue);
				autopilotDayTue.Typeface 					= context.main_bold_font;
				CheckBox autopilotDayWed 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotWed);
				autopilotDayWed.Typeface 					= context.main_bold_font;
				CheckBox autopilotDayThu 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotThu);
				autopilotDayThu.Typeface 					= context.main_bold_font;
				CheckBox autopilotDayFri 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotFri);
				autopilotDayFri.Typeface 					= context.main_bold_font;
				CheckBox autopilotDaySun 					= mAlvoRoCloud.mPlayerActivity.FindViewById<CheckBox> (Resource.Id.autopilotSun);
				autopilotDaySun.Typeface 					= context.main_bold_font;

				Button autopilotSaveButton 					= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotSave);
				autopilotSaveButton.Typeface 				= context.main_bold_font;
				Button autopilotDeleteButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotDeleteButton);
				autopilotDeleteButton.Typeface 				= context.main_bold_font;
				Button autopilotCancelButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotNoExit);
				autopilotCancelButton.Typeface 				= context.main_bold_font;
				TextView autopilotConfirmDeleteText 		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotConfirmDeleteText);
				autopilotConfirmDeleteText.Typeface 		= context.main_bold_font;
				Button autopilotDeleteConfirmButton 		= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotConfirmDeleteButton);
				autopilotDeleteConfirmButton.Typeface 		= context.main_bold_font;
				Button autopilotDeleteCancelButton 			= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotConfirmCancelButton);
				autopilotDeleteCancelButton.Typeface 		= context.main_bold_font;

				// Sets the first-open layout: the save bar and the list title are shown, and the
				// saved-autopilot list and its empty state are hidden. This runs only on the first
				// call, so later calls do not reset these four views.
				LinearLayout autopilotSaveLayout 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotSubmit);
				autopilotSaveLayout.Visibility 				= ViewStates.Visible;
				autopilotList.Visibility 					= ViewStates.Gone;
				autopilotEmptyState.Visibility 				= ViewStates.Gone;

				autopilotScheduleTitle.Visibility			= ViewStates.Visible;

				autopilotSaveButton.Clickable 				= true;
				// Saving is handed entirely to `SaveCurrentAutopilot`. Unlike the cancel and
				// delete paths, this handler neither hides the screen nor raises
				// `OnAutopilotFinished`.
				autopilotSaveButton.Click += delegate
				{
					SaveCurrentAutopilot ();
				};

				autopilotDeleteButton.Clickable 			= true;
				// Swaps the form for the confirmation panel instead of deleting at once. The
				// message reads `current_autopilot.title` at tap time, so `current_autopilot` must
				// be non-null whenever the delete button can be tapped.
				autopilotDeleteButton.Click += delegate
				{
					autopilotConfirmDelete.Visibility 	= ViewStates.Visible;
					autopilotConfirmDeleteText.Text 	= "Are you sure you tant to delete the Autopilot '" + current_autopilot.title + "'?";
					autopilotForm.Visibility 			= ViewStates.Gone;
				};

				autopilotDeleteConfirmButton.Clickable 		= true;
				// The order is delete, then hide both containers, then notify.
				// `OnAutopilotFinished.Invoke` on an event with no subscribers throws
				// `NullReferenceException`, so a handler must be attached before this button or
				// the cancel button can be tapped.
				autopilotDeleteConfirmButton.Click += delegate
				{
					DeleteCurrentAutopilot ();
					autopilotOuter.Visibility 			= ViewStates.Gone;
					autopilotInner.Visibility 			= ViewStates.Gone;
					OnAutopilotFinished.Invoke(this, null);
				};

				autopilotCancelButton.Clickable 			= true;
				// Leaves the screen without calling `SaveCurrentAutopilot`, so any edits still on
				// the form are not saved here. It uses the same hide-and-notify exit as a
				// confirmed delete.
				autopilotCancelButton.Click += delegate
				{
					autopilotOuter.Visibility 			= ViewStates.Gone;
					autopilotInner.Visibility 			= ViewStates.Gone;
					OnAutopilotFinished.Invoke(this, null);
				};

				autopilotDeleteCancelButton.Clickable 		= true;
				// Backs out of the confirmation and shows the form again. The autopilot and the
				// form's contents are left as they were.
				autopilotDeleteCancelButton.Click += delegate
				{
					autopilotConfirmDelete.Visibility 	= ViewStates.Gone;
					autopilotForm.Visibility 			= ViewStates.Visible;
				};

				// Autopilot Text Posts Feed Picker
				TextView autopilotTextPostsFeedsTitle 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostsFeedTitle);
				// The feed section has three states that the handlers below switch between: the
				// current-feed summary, the feed picker list, and the free-text feed entry with
				// its add button.
				LinearLayout autopilotFeedPicker 					= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotTextPostsFeedList);
				EditText autopilotFeedText 							= mAlvoRoCloud.mPlayerActivity.FindViewById<EditText> (Resource.Id.autopilotFeedText);
				autopilotFeedText.Typeface							= context.main_font;
				LinearLayout autopilotFeedTextLayout 				= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotTextPostFeedText);
				TextView autopilotTextPostsFeedTextButton			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostFeedTextAdd);
				LinearLayout autopilotCurrentFeedLayout 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearLayoutAutopilotTextPostsFeedCurrent);
				Button autopilotCurrentFeedButton 					= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.buttonAutopilotTextPostFeedAdd);


				// Setting `Handled` to false lets the keyboard's default action for Next or Done
				// still run. Both actions commit the typed feed through `UpdateFeeds`. Pressing
				// Next can also move focus away, which then raises the focus handler below, so
				// `UpdateFeeds` may be reached twice for one entry.
				autopilotFeedText.EditorAction 					+= delegate(object sender, TextView.EditorActionEventArgs e) 
				{
					e.Handled = false;  
					MondoAndroidHelper.LogDebug("AlvoRoCloud autopilotFeedText EditorAction  " );
					if (e.ActionId == ImeAction.Next ||
						e.ActionId == ImeAction.Done)
					{
						UpdateFeeds();
					}  
				};
				// Commits the feed text whenever the entry loses focus, so leaving the field by
				// tapping elsewhere still records the typed feed.
				autopilotFeedText.FocusChange += delegate 
				{
					if (autopilotFeedText.HasFocus)
					{
					}
					else
					{
						UpdateFeeds();
					}
				};

				autopilotTextPostsFeedTextButton.Clickable				= true;
				// From this section on, fonts are taken from `mContext` rather than from the local
				// `context` used above.
				autopilotTextPostsFeedTextButton.Typeface 				= mContext.main_bold_font;
				autopilotTextPostsFeedTextButton.Click 					+= delegate 
				{
					UpdateFeeds();
				};

				autopilotCurrentFeedButton.Typeface 					= mContext.main_bold_font;
				// Switches to text-entry mode by hiding the summary and the picker and showing the
				// entry. It then requests focus and forces the soft keyboard up for the entry.
				autopilotCurrentFeedButton.Click 						+= delegate 
				{
					autopilotCurrentFeedLayout.Visibility 				= ViewStates.Gone;
					autopilotFeedPicker.Visibility 						= ViewStates.Gone;
					autopilotFeedTextLayout.Visibility 					= ViewStates.Visible;
					autopilotFeedText.RequestFocus();      
					InputMethodManager inputMethodManager 				= (InputMethodManager)mContext.GetSystemService (Context.InputMethodService);
					inputMethodManager.ShowSoftInput (autopilotFeedText, ShowFlags.Forced);
					inputMethodManager.ToggleSoftInput(ShowFlags.Forced,HideSoftInputFlags.ImplicitOnly);
				};

				autopilotTextPostsFeedsTitle.Clickable 				= true;
				autopilotTextPostsFeedsTitle.Typeface 				= mContext.main_bold_font;

				autopilotCurrentFeedLayout.Clickable 				= true;
				// Tapping the current-feed summary replaces it with the picker list. The
				// text-entry layout's visibility is left as it was.
				autopilotCurrentFeedLayout.Click 					+= delegate 
				{
					autopilotFeedPicker.Visibility 					= ViewStates.Visible;
					autopilotCurrentFeedLayout.Visibility 			= ViewStates.Gone;
				};

				// Autopilot Campaign Picker
				TextView autopilotTextPostsCampaignsTitle 			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostsCampaignTitle);
				// The campaign section has the same three states as the feed section, with
				// `UpdateCampaigns` in place of `UpdateFeeds`.
				LinearLayout autopilotCampaignPicker 				= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotTextPostsCampaignList);
				EditText autopilotCampaignText 						= mAlvoRoCloud.mPlayerActivity.FindViewById<EditText> (Resource.Id.autopilotCampaignText);
				LinearLayout autopilotCampaignTextLayout 			= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearlayoutAutopilotTextPostCampaignText);
				TextView autopilotTextPostsCampaignTextButton		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotTextPostCampaignTextAdd);
				LinearLayout autopilotCurrentCampaignLayout 		= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.linearLayoutAutopilotTextPostsCampaignCurrent);
				Button autopilotCurrentCampaignButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.buttonAutopilotTextPostCampaignAdd);


				// Same pattern as the feed entry: the default keyboard action still runs, and Next
				// or Done commits through `UpdateCampaigns`. A later focus loss can call
				// `UpdateCampaigns` again.
				autopilotCampaignText.EditorAction 				+= delegate(object sender, TextView.EditorActionEventArgs e) 
				{
					e.Handled = false;  
					MondoAndroidHelper.LogDebug("AlvoRoCloud autopilotCampaignText EditorAction  " );
					if (e.ActionId == ImeAction.Next ||
						e.ActionId == ImeAction.Done)
					{
						UpdateCampaigns();
					}  
				};
				// Commits the campaign text when the entry loses focus.
				autopilotCampaignText.FocusChange += delegate 
				{
					if (autopilotCampaignText.HasFocus)
					{
					}
					else
					{
						UpdateCampaigns();
					}
				};

				autopilotTextPostsCampaignTextButton.Clickable				= true;
				autopilotTextPostsCampaignTextButton.Typeface 				= mContext.main_bold_font;
				autopilotTextPostsCampaignTextButton.Click 					+= delegate 
				{
					UpdateCampaigns();
				};

				autopilotCurrentCampaignButton.Typeface 					= mContext.main_bold_font;
				// Opens campaign text entry: it hides the summary and the picker, shows the entry,
				// focuses it and forces the keyboard up, mirroring the feed button.
				autopilotCurrentCampaignButton.Click 						+= delegate 
				{
					autopilotCurrentCampaignLayout.Visibility 				= ViewStates.Gone;
					autopilotCampaignPicker.Visibility 						= ViewStates.Gone;
					autopilotCampaignTextLayout.Visibility 					= ViewStates.Visible;
					autopilotCampaignText.RequestFocus();      
					InputMethodManager inputMethodManager 				= (InputMethodManager)mContext.GetSystemService (Context.InputMethodService);
					inputMethodManager.ShowSoftInput (autopilotCampaignText, ShowFlags.Forced);
					inputMethodManager.ToggleSoftInput(ShowFlags.Forced,HideSoftInputFlags.ImplicitOnly);
				};

				autopilotTextPostsCampaignsTitle.Clickable 				= true;
				autopilotTextPostsCampaignsTitle.Typeface 				= mContext.main_bold_font;

				autopilotCurrentCampaignLayout.Clickable 				= true;
				// Unlike the feed summary handler, this also hides the text-entry layout, so the
				// picker list is the only campaign control shown after the tap.
				autopilotCurrentCampaignLayout.Click 					+= delegate 
				{
					autopilotCampaignPicker.Visibility 					= ViewStates.Visible;
					autopilotCurrentCampaignLayout.Visibility 			= ViewStates.Gone;
					autopilotCampaignTextLayout.Visibility 				= ViewStates.Gone;
				};

				// Autopilot Article Hashtags
				LinearLayout autopilotHashtagsLayout 				= mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout> (Resource.Id.autopilotHashtagsLayout);
				// Hidden on first setup. The toggle below treats this layout's visibility as the
				// on/off state.
				autopilotHashtagsLayout.Visibility 					= ViewStates.Gone;

				TextView autopilotHashtagsTitle 					= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotHashtagTitle);
				autopilotHashtagsTitle.Typeface 					= mContext.main_bold_font;				
				Button autopilotHashtagsToggle 						= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.textviewAutopilotHashtagToggle);
				autopilotHashtagsToggle.Typeface 					= mContext.main_bold_font;
				// `hashtags` is created on first use, so it can be null until the toggle is
				// tapped. The branch is chosen by the layout's visibility, not by
				// `hashtags.active`. For example, the first tap sees Gone, so it sets `active` to
				// 1, labels the button "ON" and shows the layout. A second tap sets `active` to 0,
				// labels it "OFF" and hides the layout again.
				autopilotHashtagsToggle.Click += delegate 
				{
					if (hashtags == null)
					{
						hashtags 			= new AutopilotHashtags ();
					}
					if (autopilotHashtagsLayout.Visibility == ViewStates.Gone)
					{
						hashtags.active 	= 1;
						autopilotHashtagsToggle.Text 					= "ON";
						autopilotHashtagsLayout.Visibility 				= ViewStates.Visible;
					}
					else
					{
						hashtags.active 	= 0;
						autopilotHashtagsToggle.Text 					= "OFF";
						autopilotHashtagsLayout.Visibility 				= ViewStates.Gone;
					}
				};

				EditText autopilotHashtagsEntry 					= mAlvoRoCloud.mPlayerActivity.FindViewById<EditText> (Resource.Id.autopilotHashtagsEntry);
				autopilotHashtagsEntry.Typeface					= mContext.main_font;
				// Next or Done adds the typed hashtag through `AddHashtag` and then closes the
				// keyboard. `Handled` stays false, so the keyboard's default action still runs as
				// well.
				autopilotHashtagsEntry.EditorAction 				+= delegate(object sender, TextView.EditorActionEventArgs e) 
				{
					e.Handled = false;  
					MondoAndroidHelper.LogDebug("AlvoRoCloud autopilotFeedText EditorAction  " );
					if (e.ActionId == ImeAction.Next ||
						e.ActionId == ImeAction.Done)
					{
						AddHashtag();
						InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
						inputManager.HideSoftInputFromWindow(autopilotHashtagsEntry.WindowToken, HideSoftInputFlags.None);
					} 
				};
				TextView autopilotHashtagsButton					= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.textviewAutopilotHashtagAdd);
				autopilotHashtagsButton.Typeface 					= mContext.main_bold_font;
				autopilotHashtagsButton.Clickable 					= true;
				// Tap equivalent of the Next/Done action: the same `AddHashtag` call, followed by
				// the same keyboard dismissal through the entry's token.
				autopilotHashtagsButton.Click += delegate 
				{
					AddHashtag();
					InputMethodManager inputManager = (InputMethodManager)mAlvoRoCloud.mPlayerActivity.GetSystemService(Context.InputMethodService);
					inputManager.HideSoftInputFromWindow(autopilotHashtagsEntry.WindowToken, HideSoftInputFlags.None);
				};

				TextView autopilotEditHashtagTitle 					= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotEditHashtagTitle);
				autopilotEditHashtagTitle.Typeface 					= mContext.main_bold_font;
				Button autopilotEditHashtagNextButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotEditHashtagNextButton);
				autopilotEditHashtagNextButton.Typeface 			= mContext.main_bold_font;
				// The hashtag edit panel's buttons forward to dedicated members: Next to
				// `AddHashtagNext`, and Save to `SaveHashtag`. Close and Cancel both call
				// `EditHashtagClose`, so the two are interchangeable.
				autopilotEditHashtagNextButton.Click += delegate
				{    
					AddHashtagNext();
				};
				Button autopilotEditHashtagCloseButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotEditHashtagCloseButton);
				autopilotEditHashtagCloseButton.Typeface 			= mContext.main_font;
				autopilotEditHashtagCloseButton.Click += delegate
				{    
					EditHashtagClose();
				};
				TextView autopilotEditHashtagText 					= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotEditHashtagText);
				autopilotEditHashtagText.Typeface 					= mContext.main_bold_font;
				TextView autopilotEditHashtagDescriptionTitle 		= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotEditHashtagDescriptionTitle);
				autopilotEditHashtagDescriptionTitle.Typeface 		= mContext.main_font;
				TextView autopilotEditHashtagGroupTitle 			= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotEditHashtagGroupTitle);
				autopilotEditHashtagGroupTitle.Typeface 			= mContext.main_font;
				Button autopilotEditHashtagSaveButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotEditHashtagSaveButton);
				autopilotEditHashtagSaveButton.Typeface 			= mContext.main_font;
				autopilotEditHashtagSaveButton.Click += delegate
				{    
					SaveHashtag();
				};
				Button autopilotEditHashtagCancelButton 			= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotEditHashtagCancelButton);
				autopilotEditHashtagCancelButton.Typeface 			= mContext.main_font;
				autopilotEditHashtagCancelButton.Click += delegate
				{    
					EditHashtagClose();
				};

				// This second confirm set (`autopilotDeleteConfirm*` ids) is separate from the
				// `autopilotConfirmDelete` panel used for deleting the whole autopilot. Its
				// buttons go to `DeleteConfirmCancel` and `DeleteConfirmConfirm` and do not touch
				// the screen's containers here.
				TextView autopilotConfirmDeleteTitle 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotConfirmDeleteTitle);
				autopilotConfirmDeleteTitle.Typeface 				= mContext.main_bold_font;
				TextView autopilotDeleteConfirmTitle 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotDeleteConfirmTitle);
				autopilotDeleteConfirmTitle.Typeface 				= mContext.main_bold_font;
				TextView autopilotDeleteConfirmMessage 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotDeleteConfirmText);
				autopilotDeleteConfirmMessage.Typeface 				= mContext.main_font;
				Button autopilotDeleteConfirmNoButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotDeleteConfirmCancel);
				autopilotDeleteConfirmNoButton.Typeface 			= mContext.main_font;
				autopilotDeleteConfirmNoButton.Click += delegate
				{    
					DeleteConfirmCancel();
				};
				Button autopilotDeleteConfirmYesButton 				= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotDeleteConfirmDelete);
				autopilotDeleteConfirmYesButton.Typeface 			= mContext.main_font;
				autopilotDeleteConfirmYesButton.Click += delegate
				{    
					DeleteConfirmConfirm();
				};

				TextView autopilotEmailConfirmTitle 				= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotEmailConfirmTitle);
				autopilotEmailConfirmTitle.Typeface 				= mContext.main_bold_font;
				TextView autopilotEmailConfirmMsg 					= mAlvoRoCloud.mPlayerActivity.FindViewById<TextView> (Resource.Id.autopilotEmailConfirmText);
				autopilotEmailConfirmMsg.Typeface 					= mContext.main_font;
				Button autopilotEmailConfirmBtn 					= mAlvoRoCloud.mPlayerActivity.FindViewById<Button> (Resource.Id.autopilotEmailConfirmButton);
				autopilotEmailConfirmBtn.Typeface 					= mContext.main_font;
				autopilotEmailConfirmBtn.Clickable 					= true;
				// The email confirmation button only calls `ConfirmEmail`. Showing or hiding the
				// confirmation views is not done in this method.
				autopilotEmailConfirmBtn.Click += delegate
				{    
					ConfirmEmail ();
				};
			}
		}
	}
}
