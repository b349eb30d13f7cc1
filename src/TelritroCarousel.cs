/*
 * Builds and keeps up a scrollable strip of media tiles over the player activity, with one tile
 * for each entry in the app's media list. The strip runs horizontally in landscape and vertically
 * in portrait. DrawCarousel picks how many tiles fit on screen, attaches the toolbar button
 * handlers on its first call, and sizes the buttons and holder for the orientation. It then clears
 * the strip and calls UpdateCarousel, which creates the scroll view when needed and appends tiles
 * from cur_count up to the list count, so repeated calls add only new items. The instance listens
 * to its own scroll views: scrolling restarts the UI timeout and redraws the page dots, while
 * overscrolling past the end adds a Loading tile and asks for more media. Timer callbacks run on
 * pool threads and post their view work back through RunOnUiThread.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Views;
using Android.Text;
using Android.Content;
using Android.Text.Method;
using Android.Content.PM;
using Android.Views.InputMethods;
using System.Timers;
using System.Linq;


namespace ElbeRel
{
    /// <summary>
    /// Implements the scroll and overscroll listener interfaces of both the horizontal and the
    /// vertical observable scroll views, so that one instance can register on whichever scroll view
    /// the current orientation creates.
    /// </summary>
    class TelritroCarousel : com.alvoro.caldenor.ObservableHorizontalScrollView.OnOverScrolledListener, com.alvoro.caldenor.ObservableHorizontalScrollView.OnScrollListener,
    com.alvoro.caldenor.ObservableVerticalScrollView.OnOverScrolledListener, com.alvoro.caldenor.ObservableVerticalScrollView.OnScrollListener
    {
        /// <summary>
        /// Shared application object, reached through a cast of the static context. It supplies the
        /// media list, PlayIndex, SoundOn, IsQAList and the fonts used on the tiles.
        /// </summary>
        private CaldeNorApp mContext = (CaldeNorApp)CaldeNorApp.Context;
        /// <summary>
        /// Stays null until the first DrawCarousel and doubles as the first-call flag: the button
        /// click handlers are attached only while it is null, so they are wired once per instance.
        /// </summary>
        private Activity mPlayerActivity = null;
        /// <summary>
        /// Set only on the first DrawCarousel. UpdateCarousel, the scroll listeners and every
        /// handler dereference it, so none of them may run before DrawCarousel has been called
        /// once.
        /// </summary>
        private WebViewClientGuiControls mWebViewClientGui = null;
        /// <summary>
        /// Number of tiles meant to fill one screen length. DrawCarousel recomputes it as 3, 5 or
        /// 7; the tile sizes, the scroll views and the dot count in DrawCircles all derive from it.
        /// </summary>
        private int display_objects = 3;
        
        // Layout parameters for the MediaItem's
        private LinearLayout carouselLayout;
        /// <summary>
        /// Inner layout that holds the tiles in list order. Null means no strip exists;
        /// EraseCarousel clears it and UpdateCarousel builds a new one.
        /// </summary>
        private LinearLayout carouselObjectLayout;
        /// <summary>
        /// Container from the activity layout that holds the scroll view. EraseCarousel empties it,
        /// which also drops the old scroll view.
        /// </summary>
        private LinearLayout carouselScrollContainer;
        /// <summary>
        /// Placeholder tile added on an end overscroll. While it is non-null no second placeholder
        /// is added, and UpdateCarousel removes it before appending real tiles.
        /// </summary>
        private LinearLayout loading_object = null;
        /// <summary>
        /// Only one of these two is built for a given strip: horizontal in landscape and vertical
        /// in portrait.
        /// </summary>
        private com.alvoro.caldenor.ObservableHorizontalScrollView carouselScrollView;
        private com.alvoro.caldenor.ObservableVerticalScrollView carouselScrollViewVertical;

        /// <summary>
        /// Each toolbar button gets a new one-shot timer on every click. The timer puts back the
        /// unpressed image after 300 ms, and the field keeps only the timer from the most recent
        /// click.
        /// </summary>
        private Timer edit_timer = null;
        private Timer share_timer = null;
        private Timer dom_timer = null;
        private Timer mute_timer = null;
        private Timer options_timer = null;
        private Timer search_timer = null;
        private Timer scroll_timer = null;
        
        /// <summary>
        /// Media captured at each DrawCarousel. The share button passes this captured value, while
        /// the interaction it records reads the currently playing media afresh.
        /// </summary>
        private MondoMedia mMedia;
        /// <summary>
        /// Count of list items already turned into tiles. UpdateCarousel appends items from this
        /// index onward and EraseCarousel resets it to 0.
        /// </summary>
        private int cur_count = 0;
        /// <summary>
        /// Screen size in pixels, read again from DisplayMetrics on every DrawCarousel and every
        /// UpdateCarousel.
        /// </summary>
        private int overall_width;
        private int overall_height;
        /// <summary>
        /// Tile slot sizes in pixels. In landscape, a 1280 px width with 5 tiles gives object_width
        /// 256, object_margin (int)30.72 = 30 and object_height (int)(196 * 1.4) = 274.
        /// </summary>
        private int object_width;
        private int object_height;
        private int object_margin;
        /// <summary>
        /// Orientation the strip was last built for. UpdateCarousel compares the live orientation
        /// against it to detect a rotation.
        /// </summary>
        private bool is_landscape;
        
        // Circles navigator
        private int circle_count;
        private int circle_on;
        /// <summary>
        /// Re-entry guard for DrawCircles. It is set before the work is posted to the UI thread and
        /// cleared on each exit path of that posted action.
        /// </summary>
        private bool drawing_circles = false;
        
        /// <summary>
        /// Only logs. The instance holds no activity or views until DrawCarousel runs.
        /// </summary>
        public TelritroCarousel()
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel instanced");
        }
        
        
        /// <summary>
        /// Drops the current strip so that the next UpdateCarousel rebuilds it and adds every item
        /// again from index 0. carouselScrollContainer must already be set, which DrawCarousel does
        /// on its first call before it calls this.
        /// </summary>
        public void EraseCarousel()
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel erased");
            carouselObjectLayout = null;
            carouselScrollView = null;
            carouselScrollViewVertical = null;
            carouselScrollContainer.RemoveAllViews();
            loading_object = null;
            carouselScrollContainer.RequestLayout();
            cur_count = 0;
        }
        
        /// <summary>
        /// Draws the carousel from scratch. It refreshes the media and screen metrics, picks the
        /// tile count, wires the buttons on the first call, lays out the buttons and holder for the
        /// orientation, and rebuilds the strip. It then scrolls to the playing item. Only the first
        /// call stores guicontrol and carouselView; later calls keep the ones from that call.
        /// </summary>
        public void DrawCarousel(WebViewClientGuiControls guicontrol, View carouselView)
        {
            ImageButton carousel_edit_button;
            ImageButton carousel_share_button;
            ImageButton carousel_dom_button;
            ImageButton carousel_mute_button;
            ImageButton carousel_options_button;
            ImageButton carousel_search_button;
            ImageButton carousel_close_button;
        
            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel started");
            mMedia = mContext.GetCurrentPlayingMedia();
            // Starts a new, empty deselect list on every draw. UpdateCarousel's rotation path
            // saves the list around its call here and restores it afterwards.
            guicontrol.interaction_deselect = new List<String>();
            
            // With fewer than six items a fetch is requested first. Items that arrive later become
            // tiles when UpdateCarousel runs again, because it appends everything beyond
            // cur_count.
            if (mContext.mMediaList.MediaCount < 6)
            {
                MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel fetching more media (count = " + mContext.mMediaList.MediaCount + ")");
                guicontrol.GetMoreMediaList();
            }
            
            overall_width = Application.Context.Resources.DisplayMetrics.WidthPixels;
            overall_height = Application.Context.Resources.DisplayMetrics.HeightPixels;
            is_landscape = (overall_width > overall_height);
            
            // Pixels per dp; dividing a pixel size by it gives the size in dp.
            float scaleFactorHt = Application.Context.Resources.DisplayMetrics.Density;

            // The width in landscape or the height in portrait, which is the longer side, picks
            // the tile count: at least 720 dp gives 7, more than 520 dp gives 5, anything else
            // gives 3. For example, 1280 px at density 2 is 640 dp, which gives 5.
            if ((is_landscape && (((float)overall_width / scaleFactorHt) >= 720)) || (!is_landscape && (((float)overall_height / scaleFactorHt) >= 720)))
            {
                display_objects = 7;
            }
            else if ((is_landscape && (((float)overall_width / scaleFactorHt) > 520)) || (!is_landscape && (((float)overall_height / scaleFactorHt) > 520)))
            {
                display_objects = 5;
            }
            else
            {
                display_objects = 3;
            }
            

            
            // First call only. It stores the gui controller and activity, finds the layouts and
            // attaches every click handler. The handlers capture this call's button variables and
            // carouselView.
            if (mPlayerActivity == null)
            {
                mWebViewClientGui = guicontrol;
                mPlayerActivity = carouselView.Context as Activity;
                carouselLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.carouselLayout);
                carouselScrollContainer = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.carouselScrollContainer);
                
                MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel display size " + overall_width + " " + overall_height + " " + display_objects + " - " + object_width + " " + object_height);
                
                // The UI state is set to full page view only on this first draw.
                mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.FullPageView;
                
                carousel_edit_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_edit_button);
                // Each button follows this pattern: show the pressed image, start a one-shot 300
                // ms timer, and let its Elapsed event, which runs off the UI thread, post the
                // unpressed image back through RunOnUiThread. The button's action then runs at
                // once. This one restarts the UI timeout and opens the edit screen with mode 6 and
                // the current notification alert id.
                carousel_edit_button.Click += (sender, e) =>
                {
                    carousel_edit_button.SetImageResource(Resource.Drawable.btnBottomDScanDown);
                    edit_timer = new Timer();
                    edit_timer.AutoReset = false;
                    edit_timer.Interval = 300;
                    edit_timer.Enabled = false;
                    edit_timer.Elapsed += (Object obj, ElapsedEventArgs elapsed) =>
                    {
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel edit button timer stopped");
                        mPlayerActivity.RunOnUiThread(() => carousel_edit_button.SetImageResource(Resource.Drawable.btnBottomDScanUp));
                        edit_timer.Stop();
                    };
                    edit_timer.Start();
                    
                    mWebViewClientGui.updateUITimeout(carouselLayout);
                    mWebViewClientGui.OpenEditScreen(carouselView, 6, mWebViewClientGui.mNotificationAlertId);
                };

				// The share button is shown and wired only when the stored isAccountTrial flag is
				// false or absent, since it defaults to false. The flag is read once, so later
				// draws keep the visibility set here.
				ISharedPreferences prefs = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);

				carousel_share_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_share_button);
				if (!prefs.GetBoolean("isAccountTrial", false))
				{
					carousel_share_button.Visibility = ViewStates.Visible;
					carousel_share_button.Click += (sender, e) =>
					{
						carousel_share_button.SetImageResource(Resource.Drawable.btnBottomTelritroDScanDown);
						share_timer = new Timer();
						share_timer.AutoReset = false;
						share_timer.Interval = 300;
						share_timer.Enabled = false;
						share_timer.Elapsed += (Object obj, ElapsedEventArgs elapsed) =>
						{
							MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel share button timer stopped");
							mPlayerActivity.RunOnUiThread(() => carousel_share_button.SetImageResource(Resource.Drawable.btnBottomTelritroDScanUp));
							share_timer.Stop();
						};
						share_timer.Start();

						// The interaction is recorded with the playing media's ID and finish code
						// 2, and it is sent before the share screen opens for mMedia.
						mWebViewClientGui.interaction_object = mContext.GetCurrentPlayingMedia().ID.ToString();
						mWebViewClientGui.interaction_finish = 2;
						mWebViewClientGui.send_interaction();
						mWebViewClientGui.updateUITimeout(carouselLayout);

						mWebViewClientGui.GoToShare(mMedia);
					};
				}
				else
				{
					carousel_share_button.Visibility = ViewStates.Gone;
				}


                carousel_dom_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_dom_button);
                // This handler closes the carousel UI before it starts DOM mode, and it sends the
                // interaction afterwards.
                carousel_dom_button.Click += (sender, e) =>
                {
                    carousel_dom_button.SetImageResource(Resource.Drawable.btnBottomDomDScanDown);
                    dom_timer = new Timer();
                    dom_timer.AutoReset = false;
                    dom_timer.Interval = 300;
                    dom_timer.Enabled = false;
                    dom_timer.Elapsed += (Object obj, ElapsedEventArgs elapsed) =>
                    {
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel dom button timer stopped");
                        mPlayerActivity.RunOnUiThread(() => carousel_dom_button.SetImageResource(Resource.Drawable.btnBottomDomDScanUp));
                        dom_timer.Stop();
                    };
                    dom_timer.Start();
                    
                    mWebViewClientGui.updateUITimeout(carouselLayout);
                    CloseCarousel();
                    mWebViewClientGui.StartDomMode();
                    mWebViewClientGui.send_interaction();
                };
                
                carousel_mute_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_mute_button);
                // The initial image matches the current sound state. The click toggles mute first,
                // so the SoundOn check below reads the state after the toggle. When the timer
                // fires, ShowMuteStatus sets the unpressed image for that state.
                ShowMuteStatus(carousel_mute_button);
                carousel_mute_button.Click += (sender, e) =>
                {
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel mute button timer started");
                    mWebViewClientGui.toggleMute(carouselView);
                    if (mContext.SoundOn)
                    {
                        carousel_mute_button.SetImageResource(Resource.Drawable.btnBottomSoundOffDScanDown);
                    }
                    else
                    {
                        carousel_mute_button.SetImageResource(Resource.Drawable.btnBottomSoundOnDScanDown);
                    }
                    mute_timer = new Timer();
                    mute_timer.AutoReset = false;
                    mute_timer.Interval = 300;
                    mute_timer.Enabled = false;
                    mute_timer.Elapsed += (Object obj, ElapsedEventArgs elapsed) =>
                    {
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel mute button timer stopped");
                        mPlayerActivity.RunOnUiThread(() => ShowMuteStatus(carousel_mute_button));
                        mute_timer.Stop();
                    };
                    mute_timer.Start();
                    
                    mWebViewClientGui.updateUITimeout(carouselLayout);
                };
                
                carousel_options_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_options_button);
                // This handler hides the carousel layout directly, marks the options screen as
                // current, sends the interaction and opens the tag cloud in mode 5. The search
                // button below does the same with mode 6, except that it leaves mCurrentScreen
                // alone and sends the interaction after opening.
                carousel_options_button.Click += (sender, e) =>
                {
                    carousel_options_button.SetImageResource(Resource.Drawable.btnBottomOptionsDScanDown);
                    options_timer = new Timer();
                    options_timer.AutoReset = false;
                    options_timer.Interval = 300;
                    options_timer.Enabled = false;
                    options_timer.Elapsed += (Object obj, ElapsedEventArgs elapsed) =>
                    {
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel options button timer stopped");
                        mPlayerActivity.RunOnUiThread(() => carousel_options_button.SetImageResource(Resource.Drawable.btnBottomOptionsDScanUp));
                        options_timer.Stop();
                    };
                    options_timer.Start();
                    
                    mWebViewClientGui.updateUITimeout(carouselLayout);
                    carouselLayout.Visibility = ViewStates.Gone;
                    mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.options;
                    mWebViewClientGui.send_interaction();
                    mWebViewClientGui.OpenTagCloud(carouselView, 5);
                };
                
                carousel_search_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_search_button);
                carousel_search_button.Click += (sender, e) =>
                {
                    carousel_search_button.SetImageResource(Resource.Drawable.btnBottomSearchDScanDown);
                    search_timer = new Timer();
                    search_timer.AutoReset = false;
                    search_timer.Interval = 300;
                    search_timer.Enabled = false;
                    search_timer.Elapsed += (Object obj, ElapsedEventArgs elapsed) =>
                    {
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel search button timer stopped");
                        mPlayerActivity.RunOnUiThread(() => carousel_search_button.SetImageResource(Resource.Drawable.btnBottomSearchDScanUp));
                        search_timer.Stop();
                    };
                    search_timer.Start();
                    
                    mWebViewClientGui.updateUITimeout(carouselLayout);
                    carouselLayout.Visibility = ViewStates.Gone;
                    mWebViewClientGui.OpenTagCloud(carouselView, 6);
                    mWebViewClientGui.send_interaction();
                    
                };
                
                carousel_close_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carouselCloseButton);
                // Closes the UI through CloseCarousel, then sends the interaction.
                carousel_close_button.Click += (sender, e) =>
                {
                    CloseCarousel();
                    mWebViewClientGui.send_interaction();
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel click  x");
                };
            }
            else
            {
                // On later calls the handlers are not attached again. The buttons are only looked
                // up so that the layout code below can resize them, and the frame asks for a fresh
                // layout.
                FrameLayout screen_frame = mPlayerActivity.FindViewById<FrameLayout>(Resource.Id.viewFlipper);
                
                carousel_edit_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_edit_button);
                carousel_share_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_share_button);
                carousel_dom_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_dom_button);
                carousel_mute_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_mute_button);
                carousel_options_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_options_button);
                carousel_search_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carousel_search_button);
                carousel_close_button = mPlayerActivity.FindViewById<ImageButton>(Resource.Id.carouselCloseButton);
                
                screen_frame.RequestLayout();
            }
            
            // Get parent layouts
            var paddingLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.paddingLayout);
            var holder = mPlayerActivity.FindViewById<RelativeLayout>(Resource.Id.holder);
            var shadowUp = mPlayerActivity.FindViewById<ImageView>(Resource.Id.shadowingUpCarousel);

            // Landscape uses 50 dp square buttons, which is 100 px at density 2, and a 104 dp edit
            // button centred at the bottom. The other buttons form a chain to the left starting
            // from close at the parent's right edge, so they read share, dom, mute, options,
            // search, close from left to right.
            if (is_landscape)
            {
                int button_size = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 50, Application.Context.Resources.DisplayMetrics));
                int edit_button_width = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 104, Application.Context.Resources.DisplayMetrics));
                shadowUp.Visibility = ViewStates.Gone;

                RelativeLayout.LayoutParams cbp = new RelativeLayout.LayoutParams(edit_button_width, button_size);
                cbp.AddRule(LayoutRules.AlignParentBottom);
                cbp.AddRule(LayoutRules.CenterHorizontal);
                carousel_edit_button.LayoutParameters = cbp;

                RelativeLayout.LayoutParams cpp1 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpp1.AddRule(LayoutRules.LeftOf, carousel_dom_button.Id);
                carousel_share_button.LayoutParameters = cpp1;
                
                RelativeLayout.LayoutParams cpp2 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpp2.AddRule(LayoutRules.LeftOf, carousel_mute_button.Id);
                carousel_dom_button.LayoutParameters = cpp2;
                
                RelativeLayout.LayoutParams cpp3 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpp3.AddRule(LayoutRules.LeftOf, carousel_options_button.Id);
                carousel_mute_button.LayoutParameters = cpp3;
                
                RelativeLayout.LayoutParams cpn1 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpn1.AddRule(LayoutRules.LeftOf, carousel_search_button.Id);
                carousel_options_button.LayoutParameters = cpn1;
                
                RelativeLayout.LayoutParams cpn2 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpn2.AddRule(LayoutRules.LeftOf, carousel_close_button.Id);
                carousel_search_button.LayoutParameters = cpn2;
                
                RelativeLayout.LayoutParams cn = new RelativeLayout.LayoutParams(button_size, button_size);
                cn.AddRule(LayoutRules.AlignParentRight);
                carousel_close_button.LayoutParameters = cn;
                
                LinearLayout.LayoutParams pl = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                paddingLayout.LayoutParameters = pl;
                paddingLayout.SetBackgroundColor(Color.ParseColor("#00000000"));

                // The holder is 270 dp wide. Its height is 105 dp plus an eighth of the screen
                // height, and the same eighth becomes its bottom padding. On a 720 px high screen
                // that adds 90 px to both. The other paddings are 20 raw pixels.
                int carousel_height = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 105, Application.Context.Resources.DisplayMetrics));

                LinearLayout.LayoutParams hl = new LinearLayout.LayoutParams(
                    Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 270, Application.Context.Resources.DisplayMetrics)), 
                    carousel_height + overall_height / 8);
                holder.LayoutParameters = hl;
                holder.SetPadding(20, 20, 20, overall_height / 8);

                // Landscape tiles split the screen width evenly. A 20% smaller tile width would
                // shrink the margins and height in proportion, because both are derived from
                // object_width.
                object_width = overall_width / display_objects;
                object_margin = (int) (object_width * 0.12);
                object_height = (int) ((object_width-2*object_margin) * 1.4);
                
            }
            else
            {

                // Portrait keeps the same button chain but uses 40 dp buttons and an 84 dp edit
                // button, and it shows the upper shadow.
                int button_size = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 40, Application.Context.Resources.DisplayMetrics));
                int edit_button_width = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 84, Application.Context.Resources.DisplayMetrics));
                shadowUp.Visibility = ViewStates.Visible;
                
                RelativeLayout.LayoutParams cbp = new RelativeLayout.LayoutParams(edit_button_width, button_size);
                cbp.AddRule(LayoutRules.AlignParentBottom);
                cbp.AddRule(LayoutRules.CenterHorizontal);
                carousel_edit_button.LayoutParameters = cbp;

                RelativeLayout.LayoutParams cpp1 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpp1.AddRule(LayoutRules.LeftOf, carousel_dom_button.Id);
                carousel_share_button.LayoutParameters = cpp1;
                
                RelativeLayout.LayoutParams cpp2 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpp2.AddRule(LayoutRules.LeftOf, carousel_mute_button.Id);
                carousel_dom_button.LayoutParameters = cpp2;
                
                RelativeLayout.LayoutParams cpp3 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpp3.AddRule(LayoutRules.LeftOf, carousel_options_button.Id);
                carousel_mute_button.LayoutParameters = cpp3;
                
                RelativeLayout.LayoutParams cpn1 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpn1.AddRule(LayoutRules.LeftOf, carousel_search_button.Id);
                carousel_options_button.LayoutParameters = cpn1;
                
                RelativeLayout.LayoutParams cpn2 = new RelativeLayout.LayoutParams(button_size, button_size);
                cpn2.AddRule(LayoutRules.LeftOf, carousel_close_button.Id);
                carousel_search_button.LayoutParameters = cpn2;
                
                RelativeLayout.LayoutParams cn = new RelativeLayout.LayoutParams(button_size, button_size);
                cn.AddRule(LayoutRules.AlignParentRight);
                carousel_close_button.LayoutParameters = cn;

                // In portrait the padding layout is a full-height column, 220 dp wide and centred
                // horizontally.
                LinearLayout.LayoutParams pl = new LinearLayout.LayoutParams(Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 220, Application.Context.Resources.DisplayMetrics)), LinearLayout.LayoutParams.MatchParent);
                pl.Gravity = GravityFlags.CenterHorizontal;
                paddingLayout.LayoutParameters = pl;
                paddingLayout.SetBackgroundColor(Color.ParseColor("#ffcccccc"));

                int carousel_height = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 110, Application.Context.Resources.DisplayMetrics));
                LinearLayout.LayoutParams hl = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, carousel_height);
                holder.LayoutParameters = hl;
                holder.SetPadding(20, 20, 20, 20);
                
                // Portrait tiles split the screen height, while their width is fixed at 180 dp. At
                // 1920 px high with 5 tiles, object_height is 384, object_margin is 46, and at
                // density 3 the width is 540 px, so each tile is 448 px wide.
                object_height = (overall_height) / display_objects;
                object_margin = (int) (object_height * 0.12);
                object_width = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 180, Application.Context.Resources.DisplayMetrics));
                
            }
        
            // carouselObjectLayout has just been cleared, so UpdateCarousel takes its build branch
            // rather than the rotation redraw, and every item gets a new tile.
            EraseCarousel();
            carouselLayout.Visibility = ViewStates.Visible;
            mWebViewClientGui.mCurrentScreen = WebViewClientGuiControls.player_screens.carousel;
            UpdateCarousel();
            
            // Scrolls so that the playing item's slot begins at the left or top edge. With
            // PlayIndex 3 and object_width 256, the target is 768 px.
            if (is_landscape)
            {
                carouselScrollView.SmoothScrollTo(mContext.PlayIndex * object_width, 0);
            }
            else
            {
                carouselScrollViewVertical.SmoothScrollTo(0, mContext.PlayIndex * object_height);
            }
            
        }
        
        private class ProfileViewHolder : Java.Lang.Object
        {
            public int index { get; set; }
        }
        
        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored on a tile view with SetTag. It
        /// carries the media ID that the tile's click handlers read back.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public string MediaID { get; set; }
        }
        
        /// <summary>
        /// Sets the unpressed mute image that matches SoundOn. The pressed variants are set only
        /// inside the click handler.
        /// </summary>
        private void ShowMuteStatus(ImageButton button)
        {
            if (mContext.SoundOn)
            {
                button.SetImageResource(Resource.Drawable.btnBottomSoundOffScan);
            }
            else
            {
                button.SetImageResource(Resource.Drawable.btnBottomSoundOnScan);
            }
        }
        

        /// <summary>
        /// Brings the strip up to date with the media list. It restarts the UI timeout, removes any
        /// loading tile, and redraws everything if the shown carousel has rotated. It builds a
        /// scroll view for the orientation when none exists, appends tiles for new items, updates
        /// the highlight and schedules the dots. DrawCarousel must have run once first.
        /// </summary>
        public void UpdateCarousel()
        {
        
            mWebViewClientGui.updateUITimeout(carouselLayout);
            mWebViewClientGui.UITimeoutTimerStart();
        
            // The layouts are looked up again on every call, rather than relying on the references
            // kept from the first draw.
            carouselLayout = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.carouselLayout);
            carouselScrollContainer = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.carouselScrollContainer);
            var circleNavigator = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.circleNavigator);
            
            // remove loader if there yet. at the end we should see the next media object being there.
            if (loading_object != null)
            {
                // The placeholder is always the last child, since it was appended after the real
                // tiles. Removing it here means new tiles follow the last real item directly.
                carouselObjectLayout.RemoveView(loading_object);
                loading_object = null;
            }
                
            overall_width = Application.Context.Resources.DisplayMetrics.WidthPixels;
            overall_height = Application.Context.Resources.DisplayMetrics.HeightPixels;
            Boolean landscape = (overall_width > overall_height);
            
            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel updating  " + cur_count + " - " + mContext.mMediaList.MediaCount);

            // A shown carousel rotated since the last draw is drawn again in full, so the tiles get the
            // new orientation's sizes, the old strip goes and every item is added again. The boxes
            // unticked since it opened still count.
            if (carouselObjectLayout != null && landscape != is_landscape && carouselLayout.Visibility == ViewStates.Visible)
            {
                List<String> deselect = mWebViewClientGui.interaction_deselect;
                DrawCarousel(mWebViewClientGui, carouselLayout);
                mWebViewClientGui.interaction_deselect = deselect;
                return;
            }

            // Runs when no strip exists, or when the orientation changed while the carousel was
            // hidden. It records the new orientation and builds a fresh scroll view and inner
            // layout for it, using the tile sizes from the last DrawCarousel.
            if (carouselObjectLayout == null || landscape != is_landscape)
            {
                is_landscape = landscape;
                
                if (is_landscape)
                {
                    // set main layout parameters
                    RelativeLayout.LayoutParams mp = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
                    mp.AddRule(LayoutRules.AlignParentTop);
                    carouselScrollContainer.LayoutParameters = mp;
                    
                    int circleNavigatorHeight = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, Application.Context.Resources.DisplayMetrics));
                    
                    RelativeLayout.LayoutParams le = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, circleNavigatorHeight);
                    le.AddRule(LayoutRules.Below, carouselScrollContainer.Id);
                    circleNavigator.LayoutParameters = le;

                    circleNavigator.Orientation = Orientation.Horizontal;
                    circleNavigator.SetGravity(GravityFlags.CenterHorizontal);

                    // add the carousel horizontal scroll view element (for landscape)
                    carouselScrollView = new com.alvoro.caldenor.ObservableHorizontalScrollView(mContext);
                    Android.Widget.FrameLayout.LayoutParams csp = new Android.Widget.FrameLayout.LayoutParams(Android.Widget.FrameLayout.LayoutParams.MatchParent, Android.Widget.FrameLayout.LayoutParams.WrapContent);
                    carouselScrollView.HorizontalScrollBarEnabled = false;
                    int carouselScrollPeakHeight = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Application.Context.Resources.DisplayMetrics));
                    carouselScrollView.SetPadding(0, 0, 0, carouselScrollPeakHeight);
                    carouselScrollView.LayoutTransition = null;
                    carouselScrollView.window_width = overall_width;
                    carouselScrollView.object_width = object_width;
                    carouselScrollView.display_objects = display_objects;
                    carouselScrollView.current_object = mContext.PlayIndex;
                    
                    // The inner row wraps its width, so it grows by one slot with each added tile.
                    // It goes into the scroll view, and the scroll view goes into the container at
                    // index 0.
                    carouselObjectLayout = new LinearLayout(mContext);
                    LinearLayout.LayoutParams liy = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
                    carouselObjectLayout.Orientation = Orientation.Horizontal;
                    carouselScrollView.AddView(carouselObjectLayout, 0, liy);
                    carouselScrollContainer.AddView(carouselScrollView, 0, csp);
                    
                    // Registers this instance so that scrolls redraw the dots and end overscrolls
                    // load more.
                    carouselScrollView.SetOnOverScrolledListener(this);
                    carouselScrollView.SetOnScrollListener(this);
                    
                    
                }
                else
                {
                    // add the carousel element
                    RelativeLayout.LayoutParams mph = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.MatchParent);
                    mph.AddRule(LayoutRules.AlignParentRight);
                    carouselScrollContainer.LayoutParameters = mph;
                    
                    int circleNavigatorWidth = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, Application.Context.Resources.DisplayMetrics));
                    RelativeLayout.LayoutParams lex = new RelativeLayout.LayoutParams(circleNavigatorWidth, RelativeLayout.LayoutParams.MatchParent);
                    lex.AddRule(LayoutRules.LeftOf, carouselScrollContainer.Id);
                    circleNavigator.LayoutParameters = lex;
                    
                    circleNavigator.Orientation = Orientation.Vertical;
                    circleNavigator.SetGravity(GravityFlags.CenterVertical);

                    // add the carousel vertical scroll view element (for portrait)
                    carouselScrollViewVertical = new com.alvoro.caldenor.ObservableVerticalScrollView(mContext);
                    FrameLayout.LayoutParams cspv = new FrameLayout.LayoutParams(Android.Widget.FrameLayout.LayoutParams.WrapContent, Android.Widget.FrameLayout.LayoutParams.MatchParent);
                    carouselScrollViewVertical.VerticalScrollBarEnabled = false;
                    cspv.Gravity = GravityFlags.CenterHorizontal;
                    int carouselScrollPeakWidth = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 35, Application.Context.Resources.DisplayMetrics));
                    // The left padding is a quarter of the 35 dp used on the right. At density 2
                    // that is 70 / 4 = 17 px on the left and 70 px on the right.
                    carouselScrollViewVertical.SetPadding(carouselScrollPeakWidth/4, 0, carouselScrollPeakWidth, 0);
                    carouselScrollViewVertical.LayoutTransition = null;
                    carouselScrollViewVertical.window_height = overall_height;
                    carouselScrollViewVertical.object_height = object_height;
                    carouselScrollViewVertical.display_objects = display_objects;
                    carouselScrollViewVertical.current_object = mContext.PlayIndex;

                    carouselObjectLayout = new LinearLayout(mContext);
                    LinearLayout.LayoutParams lyv = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                    lyv.Gravity = GravityFlags.CenterHorizontal;
                    carouselObjectLayout.Orientation = Orientation.Vertical;
                    carouselScrollViewVertical.AddView(carouselObjectLayout, 0, lyv);
                    carouselScrollContainer.AddView(carouselScrollViewVertical, 0, cspv);
                    
                    carouselScrollViewVertical.SetOnOverScrolledListener(this);
                    carouselScrollViewVertical.SetOnScrollListener(this);
                    
                }
            
            }
            
            // Appends only items not shown yet. With cur_count 10 and 15 items, tiles 10 to 14 are
            // added; with no new items the loop does not run.
            for (int i = cur_count; i < mContext.mMediaList.MediaCount; i++)
            {
                MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel adding object  " + mContext.mMediaList.MediaItems[i].Title);
                LayoutInflater li = mPlayerActivity.LayoutInflater;
                // The tile is inflated against the inner layout for its layout params but is not
                // attached. It is added with its own params at the end of the loop.
                LinearLayout cntrl = li.Inflate(Resource.Layout.carousel_item, carouselObjectLayout, false) as LinearLayout;
                
                // In landscape, the width plus both side margins equals object_width exactly (196
                // + 30 + 30 = 256), so each tile's horizontal stride is one slot. In portrait the
                // tile is centred, with margins above and below.
                var carousel_item_lp = new LinearLayout.LayoutParams(object_width - 2 * object_margin, ViewGroup.LayoutParams.WrapContent);
                if (is_landscape)
                {
                    carousel_item_lp.SetMargins(object_margin, 4, object_margin, 0);
                }
                else
                {
                    carousel_item_lp.Gravity = GravityFlags.CenterHorizontal;
                    carousel_item_lp.SetMargins(4, object_margin, 0, object_margin);
                }

                // The media ID is stored on the tile root under the carousel_image_view key. The
                // handlers find it by walking up from the clicked view rather than capturing the
                // loop index.
                ViewHolder viewHolder = new ViewHolder();
                viewHolder.MediaID = mContext.mMediaList.MediaItems[i].ID + "";
                cntrl.SetTag(Resource.Id.carousel_image_view, viewHolder);

                CheckBox box = cntrl.FindViewById<CheckBox>(Resource.Id.carousel_image_deselect);
                // The checkbox starts from the item's stored Deselected flag.
                box.Checked = mContext.mMediaList.MediaItems[i].Deselected;
                box.Clickable = true;
                box.Click += ((sender, e) =>
                {
                    // The tag is read from the checkbox's grandparent, so the checkbox must sit
                    // two levels below the tile root. The title and details handlers read their
                    // direct parent, so those views must be direct children of the root.
                    var x = (ViewHolder)((View)(sender as CheckBox).Parent.Parent).GetTag(Resource.Id.carousel_image_view);
                    ToggleSelected(x.MediaID);
                    MondoAndroidHelper.LogDebug("TelritroCarousel object selected click  " + x.MediaID);
                });


                TextView carousel_title_text = cntrl.FindViewById<TextView>(Resource.Id.carousel_title);
                carousel_title_text.Typeface = mContext.main_bold_font;
                // The title is parsed as HTML in legacy mode, and LinkMovementMethod makes any
                // links in it respond to taps.
                carousel_title_text.TextFormatted = Html.FromHtml(mContext.mMediaList.MediaItems[i].Title, FromHtmlOptions.ModeLegacy);
                carousel_title_text.MovementMethod = LinkMovementMethod.Instance;
                // Tapping the title or the details plays that item and closes the carousel, then
                // sends an interaction with the item's ID and finish code 1.
                carousel_title_text.Click += ((sender, e) =>
                {
                    var x = (ViewHolder)((View)(sender as View).Parent).GetTag(Resource.Id.carousel_image_view);
                    mWebViewClientGui.PlayMediaByID(x.MediaID);
                    CloseCarousel();
                    mWebViewClientGui.interaction_object = x.MediaID;
                    mWebViewClientGui.interaction_finish = 1;
                    mWebViewClientGui.send_interaction();
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel click  " + x.MediaID);
                });

                TextView details_text = cntrl.FindViewById<TextView>(Resource.Id.carousel_details);
                details_text.Typeface = mContext.main_font;
                // The details line shows the item's reference URL after it passes through
                // TrimHostName.
                details_text.Text = Android_MondoPhoneLib.MondoUrlHelper.TrimHostName(mContext.mMediaList.MediaItems[i].ReferenceURL);
                details_text.Clickable = true;
                details_text.Click += ((sender, e) =>
                {
                    var x = (ViewHolder)((View)(sender as View).Parent).GetTag(Resource.Id.carousel_image_view);
                    mWebViewClientGui.PlayMediaByID(x.MediaID);
                    CloseCarousel();
                    mWebViewClientGui.interaction_object = x.MediaID;
                    mWebViewClientGui.interaction_finish = 1;
                    mWebViewClientGui.send_interaction();
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel click  " + x.MediaID);
                });

                carouselObjectLayout.AddView(cntrl, carousel_item_lp);
            }

            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel child count " + carouselObjectLayout.ChildCount);
            
            for (int i = 0; i < carouselObjectLayout.ChildCount; i++)
            {
                MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel child " + i + ": " + carouselObjectLayout.GetChildAt(i).MeasuredWidth + " " + carouselObjectLayout.GetChildAt(i).Width + " "
                    + carouselObjectLayout.GetChildAt(i).Height + " " + carouselObjectLayout.GetChildAt(i).Top + " " + carouselObjectLayout.GetChildAt(i).Left);
            }
            
            // Every current list item now has a tile. The loading tile is never counted here.
            cur_count = mContext.mMediaList.MediaCount;
            
            // Allow media to highlight
            HighlightCurrentObject();
            
            // One-shot 1 s timer that draws the dots after the new views have had time to lay out.
            // If the scroll view still has zero size at that point, DrawCircles returns without
            // drawing.
            System.Timers.Timer circle_timeout = new System.Timers.Timer();
            circle_timeout.Interval = 1000;
            circle_timeout.Enabled = false;
            circle_timeout.AutoReset = false;
            circle_timeout.Elapsed += (sender, e) => 
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud click catcher removed");
                DrawCircles();
                circle_timeout.Stop();
            };
            circle_timeout.Start();

            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel layout children " + carouselObjectLayout.ChildCount);
            
        }

        /// <summary>
        /// Redraws the page dots. The number of dots is MediaCount / display_objects + 1, capped at
        /// 7. The active dot is the scroll offset divided by the full strip length, times the
        /// number of dots. For example, 20 items with 5 per screen give 5 dots; with 256 px slots
        /// the strip is 5120 px, so ScrollX 2048 gives 2048 / 5120 * 5 = 2, the third dot.
        /// </summary>
        public void DrawCircles()
        {
            // A call made while an earlier one is still queued on the UI thread returns at once,
            // so a burst of scroll events is handled by a single pass.
            if (drawing_circles)
            {
                return;
            }

            drawing_circles = true;
            
            mPlayerActivity.RunOnUiThread(() =>
                {
                    var circleNavigator = mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.circleNavigator);
                    
                    int dot_count = mContext.mMediaList.MediaCount / display_objects + 1;
                    
                    if (dot_count > 7)
                    {
                        dot_count = 7;
                    }
                    
                    float circle_temp_on;
                    
                    // A scroll view with zero size has not been laid out yet. The guard is
                    // released without drawing, so a later scroll or timer can try again.
                    if (is_landscape)
                    {
                        if (carouselScrollView.Width == 0)
                        {
                            drawing_circles = false;
                            return;
                        }
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCircles " + carouselScrollView.ScrollX + " - " + (mContext.mMediaList.MediaCount * object_width));
                        circle_temp_on = (float) carouselScrollView.ScrollX / ((float) mContext.mMediaList.MediaCount * (float) object_width) * (float) dot_count;
                    }
                    else
                    {
                        if (carouselScrollViewVertical.Height == 0)
                        {
                            drawing_circles = false;
                            return;
                        }
                        MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCircles " + carouselScrollViewVertical.ScrollY + " - " + (mContext.mMediaList.MediaCount * object_height));
                        circle_temp_on = (float) carouselScrollViewVertical.ScrollY / ((float) mContext.mMediaList.MediaCount * (float) object_height) * (float) dot_count;
                    }
                    
                    // Scrolling to the very end can reach dot_count itself, so it is clamped to
                    // the last dot.
                    if ((int) circle_temp_on >= dot_count)
                    {
                        circle_temp_on = dot_count - 1;
                    }
                    
                    // Nothing is rebuilt when both the dot count and the active dot match the last
                    // drawing.
                    if (circle_count == dot_count && circle_on == (int) circle_temp_on)
                    {
                        drawing_circles = false;
                        return;
                    }
                    
                    // All dots are replaced. The stored count and active index are updated first,
                    // so the next call can compare against them.
                    circleNavigator.RemoveAllViews();
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCircles " + dot_count + " - " + circle_temp_on);
                    circle_count = dot_count;
                    circle_on = (int) circle_temp_on;
                    
                    for (int i = 0; i < circle_count; i++)
                    {
                        // draw the circles
                        ImageView circle = new ImageView(mContext);
                        if (circle_on == i)
                        {
                            circle.SetImageResource(Resource.Drawable.circle_dot_on);
                            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCircles add circle off");
                        }
                        else
                        {
                            circle.SetImageResource(Resource.Drawable.circle_dot_off);
                            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCircles add circle on");
                        }
                        circleNavigator.AddView(circle);
                    }

                    circleNavigator.RequestLayout();
                    
                    drawing_circles = false;
                });
        }    
        

        /// <summary>
        /// Flips the media ID's membership in the shared deselect list, then flips the Deselected
        /// flag of the first item with that ID and returns the flag's new value. If no item
        /// matches, it returns false and only the list changes. Deselecting one of the last two
        /// items, for example index 10 or 11 when there are 12, also requests more media.
        /// </summary>
        public bool ToggleSelected(string media_id)
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel.ToggleSelected " + media_id);

            if (mWebViewClientGui.interaction_deselect.Contains(media_id))
            {
                mWebViewClientGui.interaction_deselect.Remove(media_id);
            }
            else
            {
                mWebViewClientGui.interaction_deselect.Add(media_id);
            }

            for (int i = 0; i < mContext.mMediaList.MediaCount; i++)
            {
                if (mContext.mMediaList.MediaItems[i].ID == media_id) 
                {
                    
                    MondoAndroidHelper.LogDebug("TelritroCarousel.ToggleSelected  item " + i.ToString() + " - " + mContext.mMediaList.MediaItems[i].Deselected.ToString());
                    bool v = !mContext.mMediaList.MediaItems[i].Deselected;
                    mContext.mMediaList.MediaItems[i].Deselected = v;

                    if (i >= (mContext.mMediaList.MediaCount - 2) && v)
                    {
                        mWebViewClientGui.GetMoreMediaList();
                    }
                    
                    return v;
                }
            }

            return false;

        }
        
        /// <summary>
        /// Colours every child of the strip: the child at PlayIndex gets one colour and the rest
        /// get another, including a loading tile if one is present. This relies on child i being
        /// list item i, which holds because tiles are appended in list order from 0.
        /// </summary>
        public void HighlightCurrentObject()
        {
            for (int i = 0; i < carouselObjectLayout.ChildCount; i++)
            {
                if (i == mContext.PlayIndex)
                {
                    carouselObjectLayout.GetChildAt(i).SetBackgroundColor(Color.ParseColor("#A7A9AB"));
                }
                else
                {
                    carouselObjectLayout.GetChildAt(i).SetBackgroundColor(Color.ParseColor("#4FC6BD"));
                }
            }
        }
        
        public void BeforeCloseCarousel()
        {
        }
        
        /// <summary>
        /// Closing goes through the gui controller's CloseUI, which the button handlers, the tile
        /// handlers and the dom handler all share.
        /// </summary>
        private void CloseCarousel()
        {
            mWebViewClientGui.CloseUI();
        }

        #region OnScrollListener implementation
        /// <summary>
        /// Any horizontal scroll restarts the UI timeout and refreshes the dots.
        /// </summary>
        public void OnScrollChanged(com.alvoro.caldenor.ObservableHorizontalScrollView view)
        {
            mWebViewClientGui.updateUITimeout(carouselLayout);
            DrawCircles();
        }
        #endregion

        #region OnOverScrolledListener implementation
        /// <summary>
        /// Acts only when the scroll is clamped at the far end; ScrollX &gt; 0 excludes the start.
        /// The first such overscroll adds a loading tile sized like a real tile and scrolls towards
        /// it. Every such overscroll, unless the list is a QA list, requests more media and redraws
        /// the dots.
        /// </summary>
        public void OnOverScrolled(com.alvoro.caldenor.ObservableHorizontalScrollView view)
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel overscrolled  " + view.ScrollX + " - " + view.ClampedX);
            
            if (view.ClampedX && view.ScrollX > 0)
            {
                if (loading_object == null)
                {
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel draw Loading...");
                    LayoutInflater li = mPlayerActivity.LayoutInflater;
                    loading_object = li.Inflate(Resource.Layout.carousel_item, carouselObjectLayout, false) as LinearLayout;

                    var carousel_item_lp = new LinearLayout.LayoutParams(object_width - 2 * object_margin, ViewGroup.LayoutParams.WrapContent);
                    if (is_landscape)
                    {
                        carousel_item_lp.SetMargins(object_margin, 4, object_margin, 0);
                    }
                    else
                    {
                        carousel_item_lp.Gravity = GravityFlags.CenterHorizontal;
                        carousel_item_lp.SetMargins(4, object_margin, 0, object_margin);
                    }

                    TextView carousel_title_text = loading_object.FindViewById<TextView>(Resource.Id.carousel_title);
                    carousel_title_text.Typeface = mContext.main_bold_font;
                    carousel_title_text.SetTypeface(null, TypefaceStyle.Bold);
                    // The leading line breaks push the Loading text down inside the tile.
                    carousel_title_text.Text = "\n\n\nLoading...";

                    TextView details_text = loading_object.FindViewById<TextView>(Resource.Id.carousel_details);
                    details_text.Typeface = mContext.main_bold_font;
                    details_text.Text = "";
                    
                    loading_object.SetBackgroundColor(Color.ParseColor("#39B2AE"));
                    // The placeholder follows the last real tile and stays out of cur_count, so
                    // the next UpdateCarousel removes it before adding the fetched items.
                    carouselObjectLayout.AddView(loading_object, carousel_item_lp);
                    
                    carouselObjectLayout.RequestLayout();
                    
                    carouselScrollView.RequestLayout();
                    
                    // After 50 ms the strip scrolls two slots further so the new loading tile
                    // comes into view. The delay lets the layout requests above take effect first.
                    // The timer holds the strip it was started for, which a redraw in the meantime
                    // may have replaced.
                    mPlayerActivity.RunOnUiThread(() =>
                    {
                        scroll_timer = new System.Timers.Timer();
                        scroll_timer.Interval = 50;
                        scroll_timer.Enabled = false;
                        scroll_timer.Elapsed += (sender, e) => 
                        {
                            // The target is read from the view's ScrollX when the timer fires. At
                            // ScrollX 3840 with 256 px slots, the target is 4352.
                            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel scroll to " + (view.ScrollX + 2 * object_width));
                            scroll_timer.Stop();
                            mPlayerActivity.RunOnUiThread(() => view.SmoothScrollTo(view.ScrollX + 2 * object_width, 0));
                        };
                        scroll_timer.Start();
                    });
                    
                }
                // For a QA list no more media is requested, so the placeholder stays until
                // UpdateCarousel next runs.
                if (!mContext.IsQAList)
                {
                    mWebViewClientGui.GetMoreMediaList();
                    DrawCircles();
                }
                
            }
        }
        #endregion


        #region OnScrollListener implementation
        /// <summary>
        /// Any vertical scroll restarts the UI timeout and refreshes the dots, matching the
        /// horizontal handler.
        /// </summary>
        public void OnScrollChanged(com.alvoro.caldenor.ObservableVerticalScrollView view)
        {
            mWebViewClientGui.updateUITimeout(carouselLayout);
            DrawCircles();
        }
        #endregion
        
        #region OnOverScrolledListener implementation
        /// <summary>
        /// Portrait version of the end overscroll. It checks ClampedY and ScrollY instead, waits 75
        /// ms instead of 50, and scrolls down by two object heights, while the loading tile and the
        /// more-media request are handled the same way.
        /// </summary>
        public void OnOverScrolled(com.alvoro.caldenor.ObservableVerticalScrollView view)
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel overscrolled");
            
            if (view.ClampedY && view.ScrollY > 0)
            {
                
                if (loading_object == null)
                {
                    MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel draw Loading...");
                    LayoutInflater li = mPlayerActivity.LayoutInflater;
                    loading_object = li.Inflate(Resource.Layout.carousel_item, carouselObjectLayout, false) as LinearLayout;

                    var carousel_item_lp = new LinearLayout.LayoutParams(object_width - 2 * object_margin, ViewGroup.LayoutParams.WrapContent);
                    if (is_landscape)
                    {
                        carousel_item_lp.SetMargins(object_margin, 4, object_margin, 0);
                    }
                    else
                    {
                        carousel_item_lp.Gravity = GravityFlags.CenterHorizontal;
                        carousel_item_lp.SetMargins(4, object_margin, 0, object_margin);
                    }

                    TextView carousel_title_text = loading_object.FindViewById<TextView>(Resource.Id.carousel_title);
                    carousel_title_text.Typeface = mContext.main_bold_font;
                    carousel_title_text.SetTypeface(null, TypefaceStyle.Bold);
                    carousel_title_text.Text = "\n\n\nLoading...";

                    TextView details_text = loading_object.FindViewById<TextView>(Resource.Id.carousel_details);
                    details_text.Typeface = mContext.main_bold_font;
                    details_text.Text = "";
                    
                    loading_object.SetBackgroundColor(Color.ParseColor("#39B2AE"));
                    carouselObjectLayout.AddView(loading_object, carousel_item_lp);
                    
                    carouselObjectLayout.RequestLayout();
                    
                    carouselScrollViewVertical.RequestLayout();
                    
                    mPlayerActivity.RunOnUiThread(() =>
                    {
                        scroll_timer = new System.Timers.Timer();
                        scroll_timer.Interval = 75;
                        scroll_timer.Enabled = false;
                        scroll_timer.Elapsed += (sender, e) => 
                        {
                            MondoAndroidHelper.LogDebug("TelritroCarousel.DrawCarousel scroll to " + (view.ScrollY + 2 * object_height));
                            scroll_timer.Stop();
                            // The target is read from ScrollY when the timer fires. At ScrollY
                            // 1536 with 384 px slots, the target is 2304.
                            mPlayerActivity.RunOnUiThread(() => view.SmoothScrollTo(0, view.ScrollY + 2 * object_height));
                        };
                        scroll_timer.Start();
                    });
                }
                
                if (!mContext.IsQAList)
                {
                    mWebViewClientGui.GetMoreMediaList();
                    DrawCircles();
                }
                
            }
        }
        #endregion
    }
}
