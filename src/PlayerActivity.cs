/*
 * Plays a list of media pages in two overlapping player WebViews. The app object exposes their
 * states as player and preloader, and a transparent GUI WebView layer driven by
 * WebViewClientGuiControls sits on top. OnCreate builds the views, subscribes the GUI and the
 * player view-client events to handlers here, and creates a set of System.Timers timers; timer
 * callbacks run on pool threads and hand view work to RunOnUiThread. Playback goes from
 * DoPlayCurrentMedia or DoPreloadNextMedia into LoadMedia, and advancing goes from PlayNextMedia
 * into DoPlayNextMedia, which swaps player and preloader when the preloader holds a usable item.
 * The integer UiState of the GUI controls gates most actions, and the static PlayerInForeground
 * flag, written by the lifecycle methods, gates most timer callbacks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Android.Media;
using Android.Accounts;
using Android.Animation;
using Android.App.Admin;
using Android.Gms.Analytics;

namespace ElbeRel
{
    /// <summary>
    /// Declaring orientation and screen-size changes keeps the activity alive on rotation, so
    /// OnConfigurationChanged resizes the GUI instead of the activity being rebuilt with new
    /// WebViews. SingleTask launch mode means a later launch while an instance exists delivers its
    /// extras through OnNewIntent rather than OnCreate.
    /// </summary>
    [Activity(Label = "CaldeNor"
        , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
        , LaunchMode = LaunchMode.SingleTask
        , Exported = true
        , WindowSoftInputMode = SoftInput.AdjustPan)]
    public class PlayerActivity : Activity, View.IOnTouchListener
    {
        //------------------ Constants -------------------
        const int MinTimeUiState2ShownAfterExitingInSeconds = 8;
        const int MaxTimeUiState2ShownFirstAfterSearchInSeconds = 120;
        /// <summary>
        /// ShowUiState2 multiplies this by 1000 for its hide timer, so the info banner for a normal
        /// item stays up 90000 ms unless something hides it sooner. The UI-timeout timer reads
        /// MinTimeUiState2ShownAfterExitingInSeconds, the 8-second grace after the last
        /// interaction.
        /// </summary>
        const int MaxTimeUiState2ShownNormalInSeconds = 90;
        const int MaxTimeCurtainShownFirstAfterSearchInSeconds = 45;
        const int MaxTimeCurtainShownNormalInSeconds = 20;

        /// <summary>
        /// Alpha limits for the navigation buttons, from 0.1 up to 0.6, with a floor of 0.4 for the
        /// top row of buttons.
        /// </summary>
        const float MaxNavigationButtonAlpha = 0.6f;
        const float MaxNavigationButtonAlphaTopButtons = 0.6f;
        const float MinNavigationButtonAlpha = 0.1f;
        const float MinNavigationButtonAlphaTopButtons = 0.4f;

        //------------------ Privates --------------------
        System.Timers.Timer navigation_timer;

        //------------------ Fixed Controls --------------
        Android.Widget.FrameLayout mLayoutPlayer = null;
        /// <summary>
        /// Layers found by id in OnCreate: the overlay, the info banner (UI state 2), the ad
        /// banner, the carousel, the tag cloud and the frame holding both player WebViews. The GUI
        /// code switches their Visibility rather than removing them, so the references stay valid
        /// for the life of the activity.
        /// </summary>
        Android.Widget.FrameLayout mLayoutOverlay = null;
        Android.Widget.FrameLayout mLayoutUiState2 = null;
        Android.Widget.FrameLayout mLayoutUiStateAd = null;
        Android.Widget.LinearLayout mCarouselLayout = null;
        Android.Widget.FrameLayout mTagCloudLayout = null;
        Android.Widget.FrameLayout mLayoutWebView = null;
        /// <summary>
        /// Container for the hamburger, edit, bulk and search buttons; show_navigation_buttons
        /// makes it visible and hide_navigation_buttons sets it Gone together with the two arrow
        /// views below.
        /// </summary>
        Android.Widget.RelativeLayout navigate_open_buttons = null;
        Android.Widget.ImageView mHamburgerView = null;
        Android.Widget.ImageView edit_open_button = null;
        Android.Widget.ImageView bulk_open_button = null;
        Android.Widget.ImageView search_open_button = null;
        /// <summary>
        /// Previous and next arrows; their click handlers act only in loading, playing or ad-ready
        /// states, but any tap restarts the button display.
        /// </summary>
        Android.Widget.ImageView mNavigatePrevView = null;
        Android.Widget.ImageView mNavigateNextView = null;

        /// <summary>
        /// Load watch timers, one for the GUI layer and one for each player WebView. Each ticks
        /// every 5000 ms and stops itself once its client reports LoadingUrl or once TimeLoadUrl is
        /// more than 10 seconds old.
        /// </summary>
        private System.Timers.Timer mTimerLoadUrlGui;
        private System.Timers.Timer mTimerLoadUrl1;
        /// <summary>
        /// Retry timers for locating the media element, 2000 ms for the first WebView and 1000 ms
        /// for the second; they are handed to the player states and started through the state's
        /// StartDelayLoadTimer.
        /// </summary>
        private System.Timers.Timer mTimerDelayedLoad1;
        private System.Timers.Timer mTimerLoadUrl2;
        private System.Timers.Timer mTimerDelayedLoad2;
        private System.Timers.Timer mTimerFrameVideo;
        /// <summary>
        /// Re-entry guard for the frame-video tick. It is read and written only inside the
        /// UI-thread lambda, so a tick that arrives while an earlier one is still inside its body
        /// skips its work.
        /// </summary>
        private Boolean mTimerFrameVideoElapsing = false;
        private System.Timers.Timer mTimerVideoEnding;
        private System.Timers.Timer mTimerVideoUnplayablePending;
        /// <summary>
        /// Caller tag saved by PlayNextMedia when it defers an advance; the deferred timer passes
        /// it to DoPlayNextMedia, where it is logged and sent with the GoNext tracking event. A
        /// second deferral before the first runs overwrites it.
        /// </summary>
        private String mDelayedPlayNextMediaMessage = "";
        private System.Timers.Timer mTimerDelayedPreload;

        /// <summary>
        /// ui_timeout_date holds whole Unix seconds (UTC) of the last UI interaction, stamped by
        /// UpdateUITimout; each tick of mTimerUITimeout compares the current Unix seconds against
        /// it.
        /// </summary>
        public System.Timers.Timer mTimerUITimeout;
        public int ui_timeout_date = 0;
        /// <summary>
        /// Latest busy-animation timer and a tick counter that every such timer shares;
        /// ShowAnimationUntilPageLoad replaces the field on each call, and whichever timer ends
        /// resets the count to 0.
        /// </summary>
        public System.Timers.Timer mBusyTimer;
        public int mBusyTimerCount = 0;
        /// <summary>
        /// Records whether the screen was wider than tall when the info banner was last shown or
        /// hidden.
        /// </summary>
        private bool mUiState2Landscape = false;
        /// <summary>
        /// Hide timer for the info banner; ShowUiState2 stops the previous one before creating a
        /// fresh one, so only the newest banner's timeout hides it.
        /// </summary>
        System.Timers.Timer mShowUiState2Timeout;

        /// <summary>
        /// Time of the last PauseVideoPlaying call; DateTime.MaxValue until the first pause.
        /// </summary>
        DateTime mDateTimeActivityPaused = DateTime.MaxValue;
        private System.Timers.Timer mTimerDelayedPlayNextMedia;
        /// <summary>
        /// Ticks once per second while an ad is counting down, updating the countdown label from
        /// mCountDownAd.
        /// </summary>
        private System.Timers.Timer mTimerCountdownAd;
        /// <summary>
        /// Countdown state for ads. ShowUiStateAd loads its TimeOutInSeconds from the media, and
        /// each countdown tick calls Count and shows CountDownString.
        /// </summary>
        private CountDown mCountDownAd;
        private System.Timers.Timer mTimerOrientationTimeout;
        /// <summary>
        /// One-shot timers for the callout: the first hides it after 10000 ms, the second sets its
        /// views Gone 1000 ms after the fade starts.
        /// </summary>
        System.Timers.Timer mTimerPopupTimeout;
        System.Timers.Timer mTimerPopupFadeTimeout;

        //------------------ On Load Controls --------------
        public Android.Widget.LinearLayout mWebViewGui;

        /// <summary>
        /// Default user agent of the first player WebView, read in OnCreate before any strategy
        /// changes it. LoadMedia falls back to it when a strategy yields a blank agent, and
        /// StartDomMode puts it back for direct page use.
        /// </summary>
        string mWebViewPlayerNativeUserAgentString = "";
        /// <summary>
        /// Billing helper created in OnCreate; its setup runs on a pool thread there and again on
        /// the UI thread in OnActivityResult.
        /// </summary>
        public CaldeNorSubscribe subscribe;
        /// <summary>
        /// Found by id in OnCreate before FInitializeWebViewClientGui subscribes to its purchase,
        /// complete and close events, so that order in OnCreate has to be kept.
        /// </summary>
        BillingFragment billing_fragment;

        //------------------ GUI controls after full view -------------
        WebViewClientGuiControls mWebViewClientGui = null;
        /// <summary>
        /// Created near the end of OnCreate, after both player WebViews; handlers reaching them
        /// before that point would find null.
        /// </summary>
        BusyAnimation mBusyAnimation = null;
        MessageScreenLayout mLayoutMessageScreen = null;

        /// <summary>
        /// Creates the GUI controls object and subscribes its events to handlers in this activity,
        /// plus the three billing fragment events. It reads billing_fragment, subscribe and
        /// mWebViewGui, so OnCreate must have set all three before calling it. Handlers that change
        /// views either marshal with RunOnUiThread or call helpers that do.
        /// </summary>
        void FInitializeWebViewClientGui()
        {
            
            mWebViewClientGui = new WebViewClientGuiControls();
            // Closing a GUI page returns the screen to playback through HideUiState5_6_7, which
            // posts its view changes to the UI thread.
            mWebViewClientGui.OnPageClosing += (object sender, EventArgs e) => 
            {
                HideUiState5_6_7();
            };
            // Selection changes are only logged here; playback of the chosen item starts on
            // OnCurrentMediaChanged through PlaySelectedMedia.
            mWebViewClientGui.OnMediaSelectedChanged += (object sender, EventArgsSelection e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("OnMediaSelectedChanged started");
                    MondoAndroidHelper.LogDebug("OnMediaSelectedChanged ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("mWebViewClientGui.OnMediaSelectedChanged", e1);
                }
            };
            // A change of current item goes to PlaySelectedMedia, which reloads both WebViews only
            // if the app accepts the selection.
            mWebViewClientGui.OnCurrentMediaChanged += (object sender, EventArgs e) => 
            {
                try
                {
                    MondoAndroidHelper.LogDebug("OnCurrentMediaChanged started");
                    PlaySelectedMedia();
                    MondoAndroidHelper.LogDebug("OnCurrentMediaChanged ended");
                }
                catch (Exception exc1)
                {
                    MondoAndroidHelper.LogException("mWebViewClientGui.OnCurrentMediaChanged", exc1 );
                }
            };
            // Runs a search. On success it returns to playback and reloads both WebViews with the
            // new list; on failure it shows a toast and reopens the tag cloud. The caption shown
            // while searching is built from the term: quotes are removed, _allfavorites shows as
            // All Favorites, any other term starting with an underscore shows Searching..., and
            // while a notification alert id other than "0" is set, the alert title is shown
            // instead.
            mWebViewClientGui.OnSearchTermChanged += async (object sender, EventArgsUI e) =>
            {
                try
                {
                    // Only the displayed caption loses its quotes. Example: a term typed with
                    // quotes around red cars shows red cars as the caption, while the quoted form
                    // is stored in mCurrentSearchTerm and sent to ManualSearch.
                    string display_search_term = e.SearchTerm.Replace("\"", "");
                    mWebViewClientGui.mCurrentSearchTerm = e.SearchTerm;
                    if (e.SearchTerm == "_allfavorites")
                    {
                        display_search_term = "All Favorites";
                    }
                    else if (e.SearchTerm.StartsWith("_"))
                    {
                        display_search_term = "Searching...";
                    }
                    else if (mWebViewClientGui.mNotificationAlertId != "0")
                    {
                        display_search_term = mWebViewClientGui.mNotificationAlertTitle;
                    }

                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    MondoAndroidHelper.LogDebug( "Manual Search: " + e.ManualSearch.ToString() + " Search Term: " + e.SearchTerm );
                    // Screen-view tracking applies only to the first search from the tag cloud
                    // (UiState SelectTag), split by whether the user typed the term or tapped a
                    // tag.
                    if (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.SelectTag)
                    {
                        if( e.ManualSearch )
                        {
                            app.TrackScreenView( "InitialManualSearch" );
                        }
                        else
                        {
                            app.TrackScreenView( "InitialTagSearch" );
                        }
                        
                    }
                    // This stays empty in this handler, so a failed search clears the busy caption
                    // rather than restoring an earlier one.
                    string previousAnimationCaption = string.Empty;
                    if (app != null)
                    {
                        // The busy animation starts before the search is awaited, so it covers the
                        // network wait as well as the page load that follows.
                        ShowAnimationUntilPageLoad( display_search_term, true );
                        // The notification id from the launching intent travels with the alert id,
                        // sort flag and previously-posted flag from the event; code after the
                        // await still marshals its view changes to the UI thread.
                        if( await app.ManualSearch(e.SearchTerm, mNotificationSearchId, e.AlertId, e.sort_by_date, e.include_previously_posted  ) )
                        {
                            if( mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.SelectTag )
                            {
                                app.TrackScreenView( "InitialSearchSuccess" );
                            }
                            HideUiState5_6_7();
                            app.TrackEvent("PlayerActivity", "GoNext", "FirstAfterSearch");
                            // Unloading with loadNextVideo set sends each WebView through
                            // WebViewLoadNextVideo: the player plays the new current item at once,
                            // and the preloader starts its load 5000 ms later through the
                            // delayed-preload timer.
                            DoUnloadCurrentMedia(app.PlayerStatePlayer, false);
                            DoUnloadCurrentMedia(app.PlayerStatePreloader, true);
                        }
                        else
                        {
                            if (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.SelectTag)
                            {
                                app.TrackScreenView( "InitialSearchFailed" );
                                app.TrackScreenView( "InitialTagCloud" );
                            }
                            RunOnUiThread(() =>
                            {
                                mBusyAnimation.AnimationCaption = previousAnimationCaption;
                                Toast toast1 = Toast.MakeText(app, display_search_term + " Not Found", ToastLength.Long);
                                toast1.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
                                toast1.Show();
                                // The search closed the tag cloud; it comes back for another try, over
                                // the item still playing if there is one.
                                if (app.PlayerStatePlayer.Media == null)
                                {
                                    DoGoToUiState7();
                                }
                                else
                                {
                                    mWebViewClientGui.OpenTagCloud(mWebViewGui, (int)WebViewClientGuiControls.UIState.EditScreen);
                                }
                            });
                        }

                        // Only typed searches refresh the tag cloud text, passing true to
                        // GetTagCloudText; tag taps leave it as it is.
                        if( e.ManualSearch )
                        {
                            MondoAndroidHelper.LogDebug( "Manual Search performed. Reload Cloud Tag");
                            await app.GetTagCloudText(true);
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("Tag Search performed.");
                        }
                        
                    }
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("mWebViewClientGui.OnGTermChanged", e1);
                }
            };
            // Fetches more items unless the app is working through a QA list, and refreshes the
            // carousel only when the fetch succeeds. The busy animation is shown before the fetch
            // and hidden after it whatever the result, unless an exception skips the hide.
            mWebViewClientGui.OnGetMoreMediaList += async (object sender, EventArgs e) =>
            {
                try
                {
                    RunOnUiThread(() =>
                    {
                        mBusyAnimation.show_busy_animation(true, false);
                    });
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    if ((app != null) && (!app.IsQAList))
                    {
                        bool result = await app.GetMoreMediaList();
                        if (result)
                        {
                            RunOnUiThread(() =>
                            {
                                mWebViewClientGui.UpdateObjectList(mWebViewGui);
                            });
                        }
                    }
                    RunOnUiThread(() =>
                    {
                        mBusyAnimation.show_busy_animation(false);
                    });
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.GetMoreMediaList", e1);
                }
            };
            // Parses the options string from the GUI into the app's option details and saves them,
            // showing a Saving Options caption meanwhile. The work is an async lambda passed to
            // Task.Factory.StartNew, which returns a Task<Task>; the continuation is attached to
            // that outer task and restores the caption on the UI thread.
            mWebViewClientGui.OnSaveOptions += (object sender, EventArgs e) =>
            {

                try
                {
                    string previousAnimationCaption = string.Empty;
                    Task.Factory.StartNew(async () =>
                    {
                        RunOnUiThread(() =>
                        {
                            // The earlier caption is captured on the UI thread so the continuation
                            // can put it back once the save finishes.
                            previousAnimationCaption = mBusyAnimation.AnimationCaption;
                            mBusyAnimation.AnimationCaption = "Saving Options";
                            mBusyAnimation.show_busy_animation(true, false);
                        });
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        try
                        {
                            MondoOptionDetails aOptions = app.OptionDetails;
                            // UiOptions is a comma-separated list where "1" means on, and
                            // positions 0 to 6 are read, so fewer than seven fields throws and is
                            // logged by the inner catch. Example: "1,0,1,1,0,1,0" sets wifi-only
                            // on, roaming off, push on, email on, autoplay off, field 5
                            // (thumbnails-only) on and field 6 (buffer) off.
                            string[] options = mWebViewClientGui.UiOptions.Split(',' );
                            aOptions.VideoPlayingOnlyDuringWifi = (options[0] == "1");
                            aOptions.VideoPlayingDuringRoaming = (options[1] == "1");
                            aOptions.PushNotificationAllowed = (options[2] == "1");
                            aOptions.EmailNotificationAllowed = (options[3] == "1");
                            aOptions.AutoPlayAllowed = (options[4] == "1");
                            aOptions.UseBuffer = (options[6] == "1");
                            aOptions.OnlyPostVideosWithThumbnails = (options[5] == "1");
                            await app.SetOptDetails(aOptions, true);
                        }
                        catch (Exception e2)
                        {
                            MondoAndroidHelper.LogException("PlayerActivity.OnSaveOptions", e2);
                        }

                    }).ContinueWith((Task<Task> task) =>
                    {
                        RunOnUiThread(() =>
                        {
                            // On the tag cloud screen the save leaves the page open; on any other
                            // screen the save also returns to playback.
                            if (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.SelectTag)
                            {
                                HideUiState5_6_7();
                            }
                            mBusyAnimation.AnimationCaption = previousAnimationCaption;
                            mBusyAnimation.show_busy_animation(false);
                        });
                    });
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.OnSaveOptions", e1);
                }
            };
            // Opening billing from the GUI hides the navigation buttons and shows the billing
            // window on its first page.
            mWebViewClientGui.OnOpenBilling += (object sender, EventArgs e1) =>
            {
                this.OpenBilling();
            };
            billing_fragment.OnBuyMonthlySubscription += (object sender, EventArgs e1) =>
            {
                subscribe.BuySubscription(0);
            };

            billing_fragment.OnCompleteSubscription += (object sender, EventArgs e1) =>
            {
            };
            billing_fragment.OnCloseSubscription += (object sender, EventArgs e1) =>
            {
            };
            // Clears the search history for the app's registration key and reloads the tag cloud,
            // under a Clearing History caption. A failed clear shows its own toast from the inner
            // lambda, and the History Cleared toast in the continuation is shown only when the
            // result is true.
            mWebViewClientGui.OnClearHistory += (object sender, EventArgs e) =>
            {
                try
                {
                    string previousAnimationCaption = string.Empty;
                    Task.Factory.StartNew(() =>
                    {
                        RunOnUiThread(() =>
                        {
                            previousAnimationCaption = mBusyAnimation.AnimationCaption;
                            mBusyAnimation.AnimationCaption = "Clearing History";
                            mBusyAnimation.show_busy_animation(true, false);
                        });
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        // The history clear runs as an async lambda on the UI thread. The outer
                        // task waits for ClearSearchHistory and the tag cloud reload, so the
                        // continuation learns whether the clear succeeded.
                        var cleared = new TaskCompletionSource<bool>();
                        RunOnUiThread( async () =>
                        {

                            MondoAccountHelper account = new MondoAccountHelper();
                            bool result = await account.ClearSearchHistory( app.RegistrationKey );
                            if( ! result )
                            {
                                Toast toast1 = Toast.MakeText(app, "Search History Failed to Clear", ToastLength.Long);
                                toast1.SetGravity(GravityFlags.Center, 0, 0);
                                toast1.Show();
                            }
                            await app.GetTagCloudText( true );
                            cleared.SetResult(result);
                        });
                        // The wait blocks this pool thread, not the UI thread, until the UI lambda
                        // sets the result after both awaits, and the bool then flows to the
                        // continuation as task.Result.
                        return cleared.Task.Result;
                    }).ContinueWith((System.Threading.Tasks.Task<bool> task) =>
                    {
                        RunOnUiThread(() =>
                        {
                            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                            Toast toast1 = Toast.MakeText(app, "History Cleared", ToastLength.Long);
                            toast1.SetGravity(GravityFlags.Center, 0, 0);
                            if (task.Result)
                                toast1.Show();
                            mBusyAnimation.AnimationCaption = previousAnimationCaption;
                            mBusyAnimation.show_busy_animation(false);
                        });
                    });
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.OnClearHistory", e1);
                }
            };
            // StartDomMode is posted to the UI thread from a pool task, so it runs as a separate
            // UI-thread message rather than inside the GUI callback that raised the event.
            mWebViewClientGui.OnDomModeStarted += (object sender, EventArgs e1) =>
            {
                Task.Factory.StartNew(() =>
                {
                    RunOnUiThread(() =>
                    {
                        this.StartDomMode();
                    });

                });
            };
            // Previous and next requests from the GUI are tagged GUIGoPrevMedia and GUIGoNextMedia
            // for logging and tracking.
            mWebViewClientGui.OnGoPrevMedia += (object sender, EventArgs e1) =>
            {
                PlayPrevMedia("GUIGoPrevMedia");
            };
            mWebViewClientGui.OnGoNextMedia += (object sender, EventArgs e1) =>
            {
                PlayNextMedia("GUIGoNextMedia");
            };
            mWebViewClientGui.OnToggleMediaMute += (object sender, EventArgs e1) =>
            {
                ToggleMediaMute();
            };
            // The GUI restamps and starts or stops the UI-timeout timer through these three
            // events.
            mWebViewClientGui.OnUpdateUITimeout += (object sender, EventArgs e1) =>
            {
                UpdateUITimout();
            };
            mWebViewClientGui.OnUITimeoutTimerStart += (object sender, EventArgs e1) =>
            {
                UITimeoutTimerStart();
            };

            mWebViewClientGui.OnUITimeoutTimerStop += (object sender, EventArgs e1) =>
            {
                UITimeoutTimerStop();
            };


            // Orientation requests from the GUI are only logged here.
            mWebViewClientGui.OnSetOrientation += (Object sender, EventArgsOrientation e) =>
            {
                MondoAndroidHelper.LogDebug("PlayActivity OnSetOrientation - " + e.requested_orientation + " - " + e.screen_orientation );
            };

            // Closing the edit panel moves straight to the Playing state and shows the navigation
            // buttons.
            mWebViewClientGui.OnCloseEditPanel += (object sender, EventArgs e1) =>
            {
                DoGoToUiState3();
            };

            // A fully transparent background lets the player WebView beneath the GUI layer show
            // through.
            mWebViewGui.SetBackgroundColor(Android.Graphics.Color.Argb(0, 0, 0, 0));
        }

        /// <summary>
        /// Builds three 5000 ms load watch timers that share one rule. While the activity is in the
        /// foreground, a tick stops its timer once the client reports LoadingUrl, or once
        /// TimeLoadUrl is more than 10 seconds old. Example: a URL requested at second 0 whose
        /// client never reports LoadingUrl is stopped on the tick at second 15, because at second
        /// 10 the limit is not yet strictly passed or has only just passed. A tick in the
        /// background does nothing and leaves the timer running.
        /// </summary>
        private void FInitializeTimerLoadUrl()
        {
            mTimerLoadUrlGui = new System.Timers.Timer();
            mTimerLoadUrlGui.Interval = 5000;
            mTimerLoadUrlGui.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerLoadUrlGui Elapsed.");
                    if (PlayerInForeground)
                    {
                        if (mWebViewClientGui.LoadingUrl)
                        {
                            mTimerLoadUrlGui.Stop();
                        }
                        else
                        {
                            // Past the limit the GUI watch only stops itself and logs; no reload
                            // is attempted.
                            if (mWebViewClientGui.TimeLoadUrl.AddSeconds(10) < DateTime.Now)
                            {
                                mTimerLoadUrlGui.Stop();
                                MondoAndroidHelper.LogDebug("TimerLoadUrlGui loading after 10 second");
                            }
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerLoadUrlGui.Elapsed", e1);
                }
            };

            mTimerLoadUrl1 = new System.Timers.Timer();
            mTimerLoadUrl1.Interval = 5000;
            mTimerLoadUrl1.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerLoadUrl1 Elapsed.");
                    if (PlayerInForeground)
                    {
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        if (app != null)
                        {
                            // This timer watches PlayerState1, the state bound to the first
                            // WebView in OnCreate; mTimerLoadUrl2 below does the same for
                            // PlayerState2.
                            CaldeNorState playerState = app.PlayerState1;
                            if (playerState != null)
                            {
                                if (playerState.ViewClient != null)
                                {
                                    WebViewClientPlayer view_client = playerState.ViewClient;
                                    if (view_client.LoadingUrl)
                                    {
                                        mTimerLoadUrl1.Stop();
                                    }
                                    else
                                    {
                                        if (view_client.TimeLoadUrl.AddSeconds(10) < DateTime.Now)
                                        {
                                            mTimerLoadUrl1.Stop();
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerLoadUrl1.Elapsed", e1);
                }
            };

            mTimerLoadUrl2 = new System.Timers.Timer();
            mTimerLoadUrl2.Interval = 5000;
            mTimerLoadUrl2.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerLoadUrl2 Elapsed.");
                    if (PlayerInForeground)
                    {
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        if (app != null)
                        {
                            CaldeNorState playerState = app.PlayerState2;
                            if (playerState != null)
                            {
                                if (playerState.ViewClient != null)
                                {
                                    WebViewClientPlayer view_client = playerState.ViewClient;
                                    if (view_client.LoadingUrl)
                                    {
                                        mTimerLoadUrl2.Stop();
                                    }
                                    else
                                    {
                                        if (view_client.TimeLoadUrl.AddSeconds(10) < DateTime.Now)
                                        {
                                            mTimerLoadUrl2.Stop();
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerLoadUrl2.Elapsed", e1);
                }
            };
        }
        /// <summary>
        /// Builds the retry timers that call LocateMediaElement on each player WebView with the
        /// current sound state. A tick in the foreground stops its timer first and restarts it only
        /// when LocateMediaElement returns false, so retries repeat every interval until the
        /// element is found or UnloadWebView stops the timer. A tick in the background, or with no
        /// WebView on the state, does nothing and leaves the timer running.
        /// </summary>
        private void FInitializeTimerDelayedLoad()
        {
            mTimerDelayedLoad1 = new System.Timers.Timer();
            mTimerDelayedLoad1.Interval = 2000;
            mTimerDelayedLoad1.Enabled = false;
            mTimerDelayedLoad1.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerDelayedLoad1 Elapsed.");
                    if (PlayerInForeground)
                    {
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        if (app != null)
                        {
                            CaldeNorState playerState = app.PlayerState1;
                            if (playerState != null)
                            {
                                if (playerState.WebView != null)
                                {
                                    // Stopped before the call so a slow LocateMediaElement is not
                                    // overlapped by the next tick; the restart below resumes the
                                    // retries only on failure.
                                    mTimerDelayedLoad1.Stop();
                                    bool resutlt = playerState.ViewClient.LocateMediaElement(playerState.WebView, MondoAndroidSoundHelper.HasSound, "DelayedLoad1.Elapsed" );
                                    MondoAndroidHelper.LogDebug("TimerDelayedLoad1 LocateMediaElement returns: " + resutlt.ToString() );
                                    if (! resutlt )
                                    {
                                        mTimerDelayedLoad1.Start();
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerDelayedLoad1.Elapsed", e1);
                }
            };

            mTimerDelayedLoad2 = new System.Timers.Timer();
            mTimerDelayedLoad2.Interval = 1000;
            mTimerDelayedLoad2.Enabled = false;
            mTimerDelayedLoad2.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerDelayedLoad2 Elapsed.");
                    if (PlayerInForeground)
                    {
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        if (app != null)
                        {
                            CaldeNorState playerState = app.PlayerState2;
                            if (playerState != null)
                            {
                                if (playerState.WebView != null)
                                {
                                    mTimerDelayedLoad2.Stop();
                                    if (!playerState.ViewClient.LocateMediaElement(playerState.WebView, MondoAndroidSoundHelper.HasSound, "DelayedLoad2.Elapsed"))
                                    {
                                        mTimerDelayedLoad2.Start();
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerDelayedLoad2.Elapsed", e1);
                }
            };
        }
        /// <summary>
        /// Every 2000 ms, on the UI thread, asks the current player's view client to update
        /// frame-video status while the activity is in the foreground. The timer stops itself once
        /// the player state reports VideoEnded or MediaNotSet, and OnStartFrameVideoUpdate starts
        /// it again for the next frame video.
        /// </summary>
        private void FInitializeTimerFrameVideo()
        {
            mTimerFrameVideo = new System.Timers.Timer();
            mTimerFrameVideo.Interval = 2000;
            mTimerFrameVideo.Enabled = false;
            mTimerFrameVideo.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                RunOnUiThread(() =>
                {
                    try
                    {
                        // The try/finally clears the guard even when the update throws, so a
                        // single failure does not silence later ticks.
                        if (!mTimerFrameVideoElapsing)
                        {
                            try
                            {
                                mTimerFrameVideoElapsing = true;
                                MondoAndroidHelper.LogDebug("TimerFrameVideo Elapsed.");
                                if (PlayerInForeground)
                                {
                                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                                    if (app != null)
                                    {
                                        CaldeNorState playerState = app.PlayerStatePlayer;
                                        if (playerState != null)
                                        {
                                            WebViewClientPlayer viewClient = playerState.ViewClient;
                                            Android.Webkit.WebView currentWebView = playerState.WebView;
                                            if ((playerState.VideoState == CaldeNorVideoState.VideoEnded) ||
                                                (playerState.VideoState == CaldeNorVideoState.MediaNotSet))
                                            {
                                                mTimerFrameVideo.Stop();
                                            }
                                            else if ((currentWebView != null) && (viewClient != null))
                                            {
                                                viewClient.UpdateFrameVideoStatus(currentWebView, MondoAndroidSoundHelper.HasSound, "FrameVideo.Elapsed" );
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                mTimerFrameVideoElapsing = false;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        MondoAndroidHelper.LogException("TimerFrameVideo.Elapsed", e1);
                    }
                });
            };
        }
        /// <summary>
        /// Grace period of 4000 ms after OnVideoEnding. If the player is still VideoEnding when a
        /// foreground tick arrives, the state becomes VideoEnded, frame polling stops and playback
        /// advances. An OnVideoStarted in between stops this timer, treating the ending as the end
        /// of a pre-roll. A background tick leaves the timer running, so the check repeats 4000 ms
        /// later.
        /// </summary>
        private void FInitializeTimerVideoEnding()
        {
            mTimerVideoEnding = new System.Timers.Timer();
            mTimerVideoEnding.Interval = 4000;
            mTimerVideoEnding.Enabled = false;
            mTimerVideoEnding.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerVideoEnding Elapsed.");
                    if (PlayerInForeground)
                    {
                        mTimerVideoEnding.Stop();

                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        if (app.PlayerStatePlayer.VideoState == CaldeNorVideoState.VideoEnding)
                        {
                            app.PlayerStatePlayer.VideoState = CaldeNorVideoState.VideoEnded;
                            mTimerFrameVideo.Stop();
                            // Play next video
                            PlayNextMedia("OnVideoEnding");
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerVideoEnding.Elapsed", e1);
                }
            };
        }
        /// <summary>
        /// Waits 10000 ms after OnVideoUnplayablePending; if the player is still
        /// VideoUnplayablePending on a foreground tick, it is handled as unplayable and playback
        /// moves on. OnVideoStarted stops this timer when the video starts in the meantime.
        /// </summary>
        private void FInitializeTimerVideoUnplayablePending()
        {
            mTimerVideoUnplayablePending = new System.Timers.Timer();
            mTimerVideoUnplayablePending.Interval = 10000;
            mTimerVideoUnplayablePending.Enabled = false;
            mTimerVideoUnplayablePending.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerVideoUnplayablePending Elapsed.");
                    if (PlayerInForeground)
                    {
                        mTimerVideoUnplayablePending.Stop();

                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        if (app.PlayerStatePlayer.VideoState == CaldeNorVideoState.VideoUnplayablePending)
                        {
                            HandleUnplayableVideo(app.PlayerStatePlayer);
                        }
                    }

                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerVideoUnplayablePending.Elapsed", e1);
                }
            };
        }
        /// <summary>
        /// Holds back an advance requested while the tag cloud or edit screen is open. Every 1000
        /// ms it checks UiState and, once neither screen is showing, stops itself and runs
        /// DoPlayNextMedia with the saved caller tag. It does not check the foreground flag.
        /// </summary>
        private void FInitializeTimerDelayedPlayNextMedia()
        {
            mTimerDelayedPlayNextMedia = new System.Timers.Timer();
            mTimerDelayedPlayNextMedia.Interval = 1000;
            mTimerDelayedPlayNextMedia.Enabled = false;
            mTimerDelayedPlayNextMedia.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerDelayedSwap Elapsed.");
                    if ((mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.SelectTag) && (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.EditScreen))
                    {
                        mTimerDelayedPlayNextMedia.Stop();
                        // Play next video
                        DoPlayNextMedia(mDelayedPlayNextMediaMessage);
                    }
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerHideUiState2.Elapsed", e1);
                }
            };
        }
        /// <summary>
        /// Ticks once per second on the UI thread, writing CountDownString to the ad label. When
        /// Count returns 0 or less, the label is cleared, UiState moves to WaitForAdReady and the
        /// timer stops; in that state the previous and next arrows start to act. Nothing happens on
        /// a tick when the label view is missing.
        /// </summary>
        private void FInitializeTimerCountDownAd()
        {
            mTimerCountdownAd = new System.Timers.Timer();
            mTimerCountdownAd.Interval = 1000;
            mTimerCountdownAd.Enabled = false;
            mTimerCountdownAd.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                MondoAndroidHelper.LogDebug("mTimerCountdownAd Elapsed.");
                RunOnUiThread(() =>
                {
                    try
                    {
                        CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                        TextView ad_countdown_label = FindViewById<TextView>(Resource.Id.ad_countdown_label);
                        if (ad_countdown_label != null)
                        {
                            int remaining_count = mCountDownAd.Count();
                            ad_countdown_label.Text = mCountDownAd.CountDownString;
                            if (remaining_count <= 0)
                            {
                                ad_countdown_label.Text = "";
                                mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.WaitForAdReady;
                                mTimerCountdownAd.Stop();
                            }
                            ad_countdown_label.Invalidate();
                        }
                    }
                    catch (Exception e1)
                    {
                        MondoAndroidHelper.LogException("TimerHideUiState2.Elapsed", e1);
                    }
                });
            };
        }
        /// <summary>
        /// Each Start gives one preload 5000 ms later: the tick stops the timer before posting
        /// DoPreloadNextMedia to the UI thread. Playback paths start it after reloading the player,
        /// so the preloader does not compete with the player's own page load.
        /// </summary>
        private void FInitializeTimerDelayedPreload()
        {
            mTimerDelayedPreload = new System.Timers.Timer();
            mTimerDelayedPreload.Interval = 5000;
            mTimerDelayedPreload.Enabled = false;
            mTimerDelayedPreload.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                mTimerDelayedPreload.Stop();
                RunOnUiThread(() =>
                {
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    DoPreloadNextMedia(app, "Delayed Preload");
                });
            };
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, truncated by the int cast; the same formula
        /// is used in the timeout tick so the two can be compared.
        /// </summary>
        public void UpdateUITimout()
        {
            ui_timeout_date = ((int)(System.DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
        }
        /// <summary>
        /// Stamping first gives the user the full 8-second grace from this moment, rather than from
        /// an older interaction.
        /// </summary>
        public void UITimeoutTimerStart()
        {
            UpdateUITimout();
            mTimerUITimeout.Start();
        }

        public void UITimeoutTimerStop()
        {
            mTimerUITimeout.Stop();
        }

        private void SetTimerUITimeout()
        {

           
            // Builds mTimerUITimeout, a 3000 ms timer created disabled; UITimeoutTimerStart starts
            // it and UITimeoutTimerStop stops it.
            mTimerUITimeout = new System.Timers.Timer();
            mTimerUITimeout.Interval = 3000;
            mTimerUITimeout.Enabled = false;
            mTimerUITimeout.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("TimerUITimeout Elapsed.");
                    int now = ((int)(System.DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
                    // Only the full-page and edit screens close by timeout. Example: with
                    // ui_timeout_date at 1000, ticks at 1003 and 1006 keep the UI and the tick at
                    // 1009, the first past 1008, closes it through send_interaction then CloseUI
                    // on the UI thread. The timer keeps running afterwards, and its ticks do
                    // nothing once UiState has left those two screens.
                    if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.FullPageView) || (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.EditScreen))
                    {
                        if (now > (ui_timeout_date + MinTimeUiState2ShownAfterExitingInSeconds))
                        {
                            MondoAndroidHelper.LogDebug("TimerUITimeout closing UI.");
                            RunOnUiThread(() =>
                            {
                                mWebViewClientGui.send_interaction();
                                mWebViewClientGui.CloseUI();
                            });
                        }
                    }
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("TimerUITimeout.Elapsed", e1);
                }
            };
        }

        /// <summary>
        /// Reports whole milliseconds elapsed since mDateTimePlayerStart, floored, when the current
        /// time is after refTime. The one caller passes mDateTimePlayerStart itself, which stays
        /// DateTime.MaxValue until a load is started, so nothing is sent before the first play.
        /// Example: a start 2.4567 s earlier sends 2456.
        /// </summary>
        void AppTrackTiming( DateTime refTime, string cat, string name, string label )
        {
            MondoAndroidHelper.LogDebug("AppTrackTiming(" + cat + "," + name + "," + label + ")" );

            DateTime now = DateTime.Now;

            if( now > refTime )
            {
                TimeSpan elapsed = now.Subtract( this.mDateTimePlayerStart );
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                long millis = (long)Math.Floor( elapsed.TotalMilliseconds );
                app.TrackTiming( cat, millis, name, label );
            }
        }

        /// <summary>
        /// Wires one player WebView. It subscribes the view client's playback events to handlers
        /// here, binds the view, both clients and the two timers into the given player state,
        /// initializes both clients with that state, applies player settings and attaches the
        /// clients to the view. OnCreate calls it once per WebView with the prefixes [1] and [2],
        /// which tag the log lines. Handlers that need a state take it from sender rather than from
        /// the playerState parameter.
        /// </summary>
        private void FInitializeWebViewPlayer(string viewName, Android.Webkit.WebView webView, WebChromeClientPlayer chromeClient, WebViewClientPlayer viewClient, System.Timers.Timer timerDelayLoad, System.Timers.Timer timerLoadUrl, CaldeNorState playerState, string logPrefix)
        {
            viewClient.OnVideoUnplayable += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoUnplayable started");
                    // A sender that is not a CaldeNorState becomes null through the as cast, and
                    // HandleUnplayableVideo then does nothing.
                    CaldeNorState playerState1 = sender as CaldeNorState;
                    HandleUnplayableVideo(playerState1);
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoUnplayable ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnVideoUnplayable", e1);
                }
            };
            viewClient.OnVideoNotFound += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoNotFound started");
                    CaldeNorState playerState1 = sender as CaldeNorState;
                    HandleVideoNotFound(playerState1);
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoNotFound ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnVideoNotFound", e1);
                }
            };
            viewClient.OnVideoUnplayablePending += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoUnplayablePending started on WebView");
                    // The pending and ending events each start one shared timer; a timer already
                    // running is left as it is, so repeated events do not restart its wait.
                    if (!mTimerVideoUnplayablePending.Enabled)
                    {
                        mTimerVideoUnplayablePending.Start();
                    }
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoUnplayablePending ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnVideoUnplayablePending", e1);
                }
            };
            viewClient.OnVideoEnding += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoEnding started on WebView");
                    if (!mTimerVideoEnding.Enabled)
                    {
                        mTimerVideoEnding.Start();
                    }
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoEnding ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnVideoEnding", e1);
                }
            };
            // Cancels both pending checks, reports start timing labelled ID_ParentID_AdID, clears
            // the busy animation and, for QA lists, awaits UpdateQAList with result code 1. Then a
            // normal item waiting in WaitForPageReady goes through ExitingUiState2, and an ad
            // waiting in WaitForAdMediaPageReady starts its countdown.
            viewClient.OnVideoStarted += async (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoStarted started");
                    if (mTimerVideoEnding.Enabled)
                    {
                        MondoAndroidHelper.LogDebug(logPrefix + "Cancel VideoEnding - presume Video Started after Ads.");
                        mTimerVideoEnding.Stop();
                    }
                    if (mTimerVideoUnplayablePending.Enabled)
                    {
                        MondoAndroidHelper.LogDebug(logPrefix + "Cancel Unplayable Pending.");
                        mTimerVideoUnplayablePending.Stop();
                    }
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    MondoMedia media = app.PlayerStatePlayer.Media;
                    // Example label: ID 42, ParentID 7 and an empty AdID give "42_7_".
                    AppTrackTiming( this.mDateTimePlayerStart, "Media", "VideoStarted", media.ID + "_" + media.ParentID + "_" + media.AdID );
                    RunOnUiThread(() =>
                    {
                        mBusyAnimation.show_busy_animation(false);
                        mLayoutPlayer.Invalidate();
                    });
                    MondoAndroidHelper.LogDebug(logPrefix + " VideoStarted: UiState = " + mWebViewClientGui.UiState.ToString());
                    if( app.IsQAList )
                    {
                        await UpdateQAList(1);
                    }
                    if (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady)
                    {
                        ExitingUiState2();
                    }
                    else if (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdMediaPageReady)
                    {
                        StartAdCountDown();
                    }
                    CaldeNorState ps = app.PlayerStatePlayer;
                    if ((ps != null) && (ps.WebView != null))
                    {
                        MondoAndroidHelper.LogDebug(logPrefix + "OnVideoStarted WebView.IsHardwareAccelerated=" + ps.WebView.IsHardwareAccelerated.ToString());
                    }
                    MondoAndroidHelper.LogDebug(logPrefix + "OnVideoStarted ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnVideoStarted", e1);
                }
            };
            viewClient.OnRefreshPlayer += (object sender, EventArgs e) =>
            {
                RunOnUiThread(() =>
                {
                    CaldeNorState playerState1 = sender as CaldeNorState;
                    if (playerState1 != null)
                    {
                        if (playerState1.WebView != null)
                        {
                            playerState1.WebView.Invalidate();
                        }
                    }
                    mLayoutPlayer.Invalidate();
                });
            };
            // Delayed loads go through the state's own retry timer, the one
            // FInitializeWebViewPlayer bound to it.
            viewClient.OnDelayedLoad += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnDelayedLoad started");
                    CaldeNorState playerState1 = sender as CaldeNorState;
                    if (playerState1 != null)
                    {
                        playerState1.StartDelayLoadTimer();
                    }
                    MondoAndroidHelper.LogDebug(logPrefix + "OnDelayedLoad ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnDelayedLoad", e1);
                }
            };
            viewClient.OnStartFrameVideoUpdate += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnStartFrameVideoUpdate started");
                    if (!mTimerFrameVideo.Enabled)
                    {
                        mTimerFrameVideo.Start();
                    }
                    MondoAndroidHelper.LogDebug(logPrefix + "OnStartFrameVideoUpdate ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnStartFrameVideoUpdate", e1);
                }
            };
            // A frame video that ends advances playback through the same path as an ending HTML5
            // video, tagged with this view's prefix.
            viewClient.OnFrameVideoEnded += (object sender, EventArgs e) =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug(logPrefix + "OnFrameVideoEnded started");
                    PlayNextMedia(logPrefix + "HandleFrameVideoEnded");
                    MondoAndroidHelper.LogDebug(logPrefix + "OnFrameVideoEnded ended");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException(logPrefix + "OnFrameVideoEnded", e1);
                }
            };
            // The state receives the view, clients and timers before both clients are initialized
            // with it; the clients are attached to the WebView only after its settings are
            // applied.
            playerState.InitializeWebView(viewName, webView, viewClient, chromeClient, timerDelayLoad, timerLoadUrl);
            chromeClient.Initialize(this, playerState);
            viewClient.Initialize(playerState);
            viewClient.DeviceDensity = this.Resources.DisplayMetrics.Density;
            ConfigureWebViewPlayer(webView);
            webView.SetWebViewClient(viewClient);
            webView.SetWebChromeClient(chromeClient);
        }
        /// <summary>
        /// Player WebView settings: JavaScript and DOM storage on, wide viewport with overview
        /// mode, pinch zoom without on-screen controls, plugins off, no cache and a black
        /// background. A null view is ignored.
        /// </summary>
        private void ConfigureWebViewPlayer(Android.Webkit.WebView view)
        {
            if (view != null)
            {
                view.Settings.JavaScriptEnabled = true;
                view.Settings.UseWideViewPort = true;
                view.Settings.LoadWithOverviewMode = true;
                view.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
                view.ScrollbarFadingEnabled = true;
                view.Settings.DomStorageEnabled = true;
                view.Settings.AllowContentAccess = true;
                view.Settings.SetSupportZoom(true);
                view.Settings.DisplayZoomControls = false;
                view.Settings.SetPluginState(WebSettings.PluginState.Off);
                view.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                view.Settings.CacheMode = CacheModes.NoCache;
                // Autoplay without a user gesture is set inside its own try, so a failure there is
                // logged while the black background below still applies.
                try
                {
                    view.Settings.MediaPlaybackRequiresUserGesture = false;
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.ConfigureWebViewPlayer", e1);
                }
                view.SetBackgroundColor(Android.Graphics.Color.Argb(255, 0, 0, 0));
            }
        }
        /// <summary>
        /// Starts ExiterActivity in a new, cleared task kept out of recents; OnDestroy calls this
        /// only when mExitOnDestory was set by Back or by the error dialog.
        /// </summary>
        private void FinishAndHide()
        {
            Intent intent = new Intent(this, typeof(ExiterActivity));
            intent.AddFlags(ActivityFlags.ExcludeFromRecents | ActivityFlags.NewTask | ActivityFlags.ClearTask);
            StartActivity(intent);
        }

        /// <summary>
        /// Set just before FinishAffinity so that OnDestroy, which runs later, knows to start
        /// ExiterActivity.
        /// </summary>
        bool mExitOnDestory = false;

        /// <summary>
        /// Back quits the whole task while a video is loading or playing, or when the tag cloud is
        /// the current screen in the SelectTag state. In every other state Back is passed to the
        /// GUI controls.
        /// </summary>
        public override void OnBackPressed()
        {
            MondoAndroidHelper.LogDebug("PlayActivity OnBackPressed...");

            if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing) ||
                ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.SelectTag) && 
                 (mWebViewClientGui.mCurrentScreen == WebViewClientGuiControls.player_screens.tagcloud) ))
            {
                    mExitOnDestory = true;
                    // FinishAffinity finishes this activity together with those below it in the
                    // same task.
                    this.FinishAffinity();
                    MondoAndroidHelper.LogDebug("PlayActivity OnBackPressed Done");
            }
            else
            {
                mWebViewClientGui.BackPressed();
            }
        }

        OrientationHelper mOrientationHelper;

        /// <summary>
        /// Builds the activity in an order that matters: the window feature is requested before the
        /// layout is set, the layout before any FindViewById, billing_fragment and mWebViewGui
        /// before FInitializeWebViewClientGui subscribes to them, the GUI controls before intent
        /// extras are written into them, and the timers before the player WebViews receive theirs.
        /// Any exception is logged and the remaining setup is skipped, leaving later fields null.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                mOrientationHelper = new OrientationHelper(Android.App.Application.Context);
                mOrientationHelper.SetDevice();
                MondoAndroidHelper.LogDebug("PlayActivity OnCreate...");
                base.OnCreate(bundle);
                MondoAndroidHelper.LogDebug("PlayActivity set TelritroAndroidSoundHelper.PlayerAudioManager");
                // The sound helper holds the audio service and this activity through type-level
                // members, used by SetMuted and HasSound elsewhere in this class.
                MondoAndroidSoundHelper.PlayerAudioManager = (AudioManager)this.GetSystemService(Context.AudioService);
                MondoAndroidHelper.LogDebug("PlayActivity set TelritroAndroidSoundHelper.PlayerActivity");
                MondoAndroidSoundHelper.PlayerActivity = this;
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                MondoAndroidHelper.LogDebug("PlayActivity set mWifiConnectivity");
                mWifiConnectivity = new AndroidWifiConnectivity();
                MondoAndroidHelper.LogDebug("PlayActivity set mWifiConnectivity.NetworkStatusChanged");
                // Network changes are routed to WifiStatusChanged, which shows or hides the
                // cannot-play message.
                mWifiConnectivity.NetworkStatusChanged += (sender, e) => {
                    MondoAndroidHelper.LogDebug("PlayActivity event WifiStatusChanged");
                    WifiStatusChanged(sender, e);
                };
                MondoAndroidHelper.LogDebug("PlayActivity Remove title bar");
                // RequestWindowFeature has to come before SetContentView; Android rejects window
                // feature requests after content has been added.
                this.RequestWindowFeature(WindowFeatures.NoTitle);
                MondoAndroidHelper.LogDebug("PlayActivity SetContentView");
                SetContentView(Resource.Layout.Screen_PlayerOrient );
                TextView slabel1 = FindViewById<TextView>(Resource.Id.UiSate2LblDomainName);
                TextView slabel2 = FindViewById<TextView>(Resource.Id.UiSate2LblMediaTitle);
                TextView slabel3 = FindViewById<TextView>(Resource.Id.UiSate2LblMediaUpdated);
                TextView slabel4 = FindViewById<TextView>(Resource.Id.lbl_edit_bulk_live_notice);
                TextView ad_domain_label = FindViewById<TextView>(Resource.Id.ad_domain_label);
                TextView ad_title_label = FindViewById<TextView>(Resource.Id.ad_title_label);
                TextView ad_media_info_label = FindViewById<TextView>(Resource.Id.ad_media_info_label);
                TextView ad_countdown_label = FindViewById<TextView>(Resource.Id.ad_countdown_label);
                // Every banner label gets the app's bold font once here; later updates only change
                // their text.
                slabel1.Typeface = app.main_bold_font;
                slabel2.Typeface = app.main_bold_font;
                slabel3.Typeface = app.main_bold_font;
                slabel4.Typeface = app.main_bold_font;
                ad_domain_label.Typeface = app.main_bold_font;
                ad_title_label.Typeface = app.main_bold_font;
                ad_media_info_label.Typeface = app.main_bold_font;
                ad_countdown_label.Typeface = app.main_bold_font;
                MondoAndroidHelper.LogDebug("OK1");
                mLayoutPlayer = FindViewById<Android.Widget.FrameLayout>(Resource.Id.MainView);
                mLayoutOverlay = FindViewById<Android.Widget.FrameLayout>(Resource.Id.layoutOverlay);
                mWebViewGui = FindViewById<Android.Widget.LinearLayout>(Resource.Id.LayoutWebViewGui);
                MondoAndroidHelper.LogDebug("OK2");
                mLayoutUiState2 = FindViewById<Android.Widget.FrameLayout>(Resource.Id.UiState2);
                mLayoutUiStateAd = FindViewById<Android.Widget.FrameLayout>(Resource.Id.UiStateAd);
                mCarouselLayout = FindViewById<Android.Widget.LinearLayout>(Resource.Id.carouselLayout);
                mTagCloudLayout = FindViewById<Android.Widget.FrameLayout>(Resource.Id.tagCloudLayout);
                MondoAndroidHelper.LogDebug("OK3");
                MondoAndroidHelper.LogDebug("OK4");
                mCountDownAd = new CountDown();
                MondoAndroidHelper.LogDebug("OK5");
				
                this.billing_fragment = this.FragmentManager.FindFragmentById<BillingFragment> (Resource.Id.billingFragment1);
                subscribe = new CaldeNorSubscribe();
                // Billing setup runs on a pool thread so it does not delay creation; the subscribe
                // object exists before the GUI wiring connects the purchase event to it.
                System.Threading.ThreadPool.QueueUserWorkItem(o => subscribe.BillingSetup(this));

                FInitializeWebViewClientGui();

                Bundle extras = Intent.Extras;

                // Notification extras: the search terms, notification id and alert id default to
                // empty strings when absent, and each key is read twice, once for the null test
                // and once for the value. OpenTripwire set to true asks OnResume to open billing
                // once; with no extras at all the flag keeps its initial false.
                if (extras != null)
                {
                    mNotificationSearchTerm = extras.GetString("search_terms") != null ? extras.GetString("search_terms") : string.Empty;
                    mNotificationSearchId = extras.GetString("notificationId") != null ? extras.GetString("notificationId") : string.Empty;
                    mWebViewClientGui.mNotificationAlertId = extras.GetString("alertId") != null ? extras.GetString("alertId") : string.Empty;
                    if( extras.GetBoolean( "OpenTripwire" ) )
                    {
                        mOpenTriggerOnStart = true;
                    }
                    else
                    {
                        mOpenTriggerOnStart = false;
                    }
                }
                else
                {
                    MondoAndroidHelper.LogDebug("OnCreate: Intent.Extras = null");
                    mNotificationSearchTerm = string.Empty;
                    mNotificationSearchId = string.Empty;
                    mWebViewClientGui.mNotificationAlertId = string.Empty;
                }
                MondoAndroidHelper.LogDebug("OnCreate: search_terms=" + mNotificationSearchTerm);
                MondoAndroidHelper.LogDebug("OnCreate: notificationId=" + mNotificationSearchId);
                MondoAndroidHelper.LogDebug("OnCreate: alertId=" + mWebViewClientGui.mNotificationAlertId);
                if (mWebViewClientGui != null)
                {
                    MondoAndroidHelper.LogDebug("OnCreate: UIState=" + mWebViewClientGui.UiState);
                }
                else
                {
                    MondoAndroidHelper.LogDebug("OnCreate: UIState=null");
                }
                // All playback timers are built here, after FInitializeWebViewClientGui and before
                // the player WebViews, which receive the two delay-load and two load-URL timers.
                FInitializeTimerLoadUrl();
                FInitializeTimerDelayedLoad();
                FInitializeTimerFrameVideo();
                FInitializeTimerVideoEnding();
                FInitializeTimerVideoUnplayablePending();
                FInitializeTimerDelayedPlayNextMedia();
                FInitializeTimerCountDownAd();
                FInitializeTimerDelayedPreload();
                MondoAndroidHelper.LogDebug("OK6");
                // The close button ends DOM mode, and a tap on the ad image opens the ad's target.
                ImageButton imgBtnClose = FindViewById<ImageButton>(Resource.Id.imgBntCloseWebView );
                imgBtnClose.Click += (object sender, EventArgs e) =>
                {
                    EndDomMode();
                };
                ImageButton imgBtnAd = FindViewById<ImageButton>(Resource.Id.ad_target_image );
                imgBtnAd.Click += (object sender, EventArgs e) =>
                {
                    AdTargetClicked();
                };
                MondoAndroidHelper.LogDebug("OK7");

                navigate_open_buttons = FindViewById<RelativeLayout>( Resource.Id.navigate_open_buttons );

                mHamburgerView = FindViewById<ImageView>(Resource.Id.hamburger_open_button);
                edit_open_button = FindViewById<ImageView>(Resource.Id.edit_open_button);
                bulk_open_button = FindViewById<ImageView>(Resource.Id.bulk_open_button);
                search_open_button = FindViewById<ImageView>(Resource.Id.search_open_button);

                mNavigatePrevView = FindViewById<ImageView>(Resource.Id.btn_goto_prev_video);
                mNavigateNextView = FindViewById<ImageView>(Resource.Id.btn_goto_next_video);
                mNavigatePrevView.Click += (object sender, EventArgs e) =>
                {
                    // The arrows act only while a video is playing or loading, or once an ad's
                    // countdown has ended. Any tap still restarts the button display.
                    if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                        (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing) ||
                        (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdReady))
                    {
                        mWebViewClientGui.HandleSwipeRight(this);
                    }
                    show_navigation_buttons();
                };
                // The right arrow goes through HandleSwipeLeft and the left arrow through
                // HandleSwipeRight, under the same state rule as the left arrow above.
                mNavigateNextView.Click += (object sender, EventArgs e) =>
                {
                    if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                        (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing) ||
                        (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdReady))
                    {
                        mWebViewClientGui.HandleSwipeLeft(this);
                    }
                    show_navigation_buttons();
                };

                // Outside the loading and playing states the top buttons close whatever GUI screen
                // is open. While loading or playing, the hamburger opens the carousel and hides
                // the navigation buttons; inside that branch UiState is one of those two states,
                // so OpenCarousel runs on each such click.
                mHamburgerView.Click += (object sender, EventArgs e) =>
                {
                    MondoAndroidHelper.LogDebug("OnHandleSwipeTop sender "+sender.GetType());
                    if ((mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.WaitForPageReady) &&
                        (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.Playing))
                    {
                        mWebViewClientGui.CloseUI();
                    }
                    else
                    {
                        WebViewClientPlayer view_client = app.PlayerStatePlayer.ViewClient;

                        if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                            (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing))
                        {
                            mWebViewClientGui.OpenCarousel(mWebViewGui);
                        }
                        hide_navigation_buttons();
                    }
                };

                // Opens the edit panel and then the carousel, under the same state rule as the
                // hamburger.
                edit_open_button.Click += (object sender, EventArgs e) =>
                {
                    MondoAndroidHelper.LogDebug("OnHandleSwipeTop sender " + sender.GetType());
                    if ((mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.WaitForPageReady) &&
                        (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.Playing))
                    {
                        mWebViewClientGui.CloseUI();
                    }
                    else
                    {
                        mWebViewClientGui.OpenEditPanel();
                        WebViewClientPlayer view_client = app.PlayerStatePlayer.ViewClient;

                        if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                            (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing))
                        {
                            mWebViewClientGui.OpenCarousel(mWebViewGui);
                        }
                        hide_navigation_buttons();
                    }
                };

                // Opens the approved edit screen in the GUI layer while loading or playing;
                // elsewhere it closes the open GUI.
                bulk_open_button.Click += (object sender, EventArgs e) =>
                {
                    MondoAndroidHelper.LogDebug("bulk_open_button.click sender " + sender.GetType());
                    if ((mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.WaitForPageReady) &&
                        (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.Playing))
                    {
                        mWebViewClientGui.CloseUI();
                    }
                    else
                    {
                        WebViewClientPlayer view_client = app.PlayerStatePlayer.ViewClient;
                        if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                            (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing))
                        {
                            mWebViewClientGui.OpenEditScreenApproved(mWebViewGui);
                        }
                        hide_navigation_buttons();
                    }
                };

                // Opens the tag cloud over playback with EditScreen as the state argument, where
                // DoGoToUiState7 passes SelectTag for the start screen.
                search_open_button.Click += (object sender, EventArgs e) =>
                {
                    MondoAndroidHelper.LogDebug("search_open_button.click sender " + sender.GetType());
                    if ((mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.WaitForPageReady) &&
                        (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.Playing))
                    {
                        mWebViewClientGui.CloseUI();
                    }
                    else
                    {
                        mWebViewClientGui.OpenTagCloud(mWebViewGui, (int)WebViewClientGuiControls.UIState.EditScreen);
                        hide_navigation_buttons();
                    }
                };

                MondoAndroidHelper.LogDebug("OK8");
                mLayoutWebView = FindViewById<Android.Widget.FrameLayout>(Resource.Id.webview_layout);
                // Both player WebViews fill webview_layout with one shared layout params object;
                // the first starts Visible and the second Invisible, so they overlap with only the
                // first showing at start.
                Android.Widget.FrameLayout.LayoutParams parms = new Android.Widget.FrameLayout.LayoutParams(Android.Widget.FrameLayout.LayoutParams.MatchParent, Android.Widget.FrameLayout.LayoutParams.MatchParent);
                Android.Webkit.WebView webView1 = new Android.Webkit.WebView(this);
                webView1.LayoutParameters = parms;
                webView1.Visibility = ViewStates.Visible;
                // The activity is the touch listener of both player WebViews, so OnTouch sees
                // touches on the player area.
                webView1.SetOnTouchListener(this);
                mLayoutWebView.AddView(webView1);
                // Read from the first WebView before LoadMedia can overwrite the agent from a
                // strategy, so it keeps the device's own default.
                mWebViewPlayerNativeUserAgentString = webView1.Settings.UserAgentString;
                WebChromeClientPlayer chromeClient1 = new WebChromeClientPlayer();
                WebViewClientPlayer viewClient1 = new WebViewClientPlayer();
                FInitializeWebViewPlayer("WebViewPlayer1", webView1, chromeClient1, viewClient1, mTimerDelayedLoad1, mTimerLoadUrl1, app.PlayerState1, "[1]");
                Android.Webkit.WebView webView2 = new Android.Webkit.WebView(this);
                webView2.LayoutParameters = parms;
                webView2.Visibility = ViewStates.Invisible;
                webView2.SetOnTouchListener(this);
                mLayoutWebView.AddView(webView2);
                WebChromeClientPlayer chromeClient2 = new WebChromeClientPlayer();
                WebViewClientPlayer viewClient2 = new WebViewClientPlayer();
                FInitializeWebViewPlayer("WebViewPlayer2", webView2, chromeClient2, viewClient2, mTimerDelayedLoad2, mTimerLoadUrl2, app.PlayerState2, "[2]");
                // Both views are added before one layout pass is requested.
                mLayoutWebView.RequestLayout();
                MondoAndroidHelper.LogDebug("OK9");

                mBusyAnimation = new BusyAnimation(this);
                mLayoutMessageScreen = new MessageScreenLayout(this);

                // The message screen starts hidden; it is shown later for cannot-play reasons, QA
                // progress or the end of the list.
                mLayoutMessageScreen.HideMessage();
                MondoAndroidHelper.LogDebug("PlayActivity OnCreate...Done");
                app.TrackEvent("PlayerActivity", "Created", string.Empty);
                // Built last, so mTimerUITimeout is null until OnCreate reaches this line.
                SetTimerUITimeout();
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnCreate", e1);
            }
        }

        /// <summary>
        /// Shows the four top buttons and both arrows with their normal images, except in
        /// FullPageView, where it returns without changes. Each call creates a new one-shot 15000
        /// ms timer that later runs dim_navigation_buttons on the UI thread; an earlier timer is
        /// not stopped, so repeated calls each schedule their own dim.
        /// </summary>
        public void show_navigation_buttons()
        {
            if (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.FullPageView)
            {
                return;
            }
            MondoAndroidHelper.LogDebug("PlayActivity show_navigation_buttons ");
            navigate_open_buttons.Visibility = ViewStates.Visible;
            mHamburgerView.SetImageResource(Resource.Drawable.hamburger_open_button_normal);
            mHamburgerView.Invalidate();
            edit_open_button.SetImageResource(Resource.Drawable.edit_open_button_normal);
            edit_open_button.Invalidate();
            bulk_open_button.SetImageResource(Resource.Drawable.bulk_open_button_normal);
            bulk_open_button.Invalidate();
            search_open_button.SetImageResource(Resource.Drawable.search_open_button_normal);
            search_open_button.Invalidate();

            mNavigatePrevView.Visibility = ViewStates.Visible;
            mNavigatePrevView.SetImageResource(Resource.Drawable.arrow_left_button_normal);
            mNavigatePrevView.Invalidate();
            mNavigateNextView.Visibility = ViewStates.Visible;
            mNavigateNextView.SetImageResource(Resource.Drawable.arrow_right_button_normal);
            mNavigateNextView.Invalidate();

            navigation_timer = new System.Timers.Timer();
            navigation_timer.AutoReset = false;
            navigation_timer.Interval = 15000;
            navigation_timer.Enabled = false;
            navigation_timer.Elapsed += (object obj, System.Timers.ElapsedEventArgs elapsed) => {
                RunOnUiThread(() =>
                {
                    dim_navigation_buttons();
                });
                navigation_timer.Stop();
            };
            navigation_timer.Start();
        }

        public void dim_navigation_buttons()
        {
        }

        /// <summary>
        /// Gone rather than Invisible, so the hidden buttons take no space and receive no taps.
        /// </summary>
        public void hide_navigation_buttons()
        {
            MondoAndroidHelper.LogDebug("PlayActivity hide_navigation_buttons ");
            navigate_open_buttons.Visibility = ViewStates.Gone;
            mNavigatePrevView.Visibility = ViewStates.Gone;
            mNavigateNextView.Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// Shows a one-time callout: the share callout on the first call, the edit callout on the
        /// next, and nothing once both flags are set. Each shown callout sets its flag and saves
        /// the options without awaiting, so it is not shown again on a later start. A tap on the
        /// callout or a one-shot 10000 ms timer calls hide_popup.
        /// </summary>
        public void show_popup()
        {
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            if (app.OptionDetails.ShowedShareCallout && app.OptionDetails.ShowedEditCallout) 
            {
                return;
            }
            ImageView popup_pointer = FindViewById<ImageView>(Resource.Id.popup_pointer);
            ImageView popup_pointer_2 = FindViewById<ImageView>(Resource.Id.popup_pointer_2);
            ImageView popup_content = FindViewById<ImageView>(Resource.Id.popup_content);

            // Alphas are reset to 1 because hide_popup fades the same views to 0 and leaves them
            // there.
            popup_pointer.Alpha = 1f;
            popup_pointer_2.Alpha = 1f;
            popup_content.Alpha = 1f;

            if (!app.OptionDetails.ShowedShareCallout)
            {
                popup_pointer.Visibility = ViewStates.Visible;
                popup_pointer_2.Visibility = ViewStates.Invisible;
                popup_content.Visibility = ViewStates.Visible;
                popup_content.SetImageResource( Resource.Drawable.popup_content_1 );
                popup_content.Clickable = true;
                popup_content.Click += (object sender, EventArgs e) => 
                {
                    RunOnUiThread(() =>
                    {
                        hide_popup();
                    });
                };
                MondoOptionDetails option_details = app.OptionDetails;
                option_details.ShowedShareCallout = true;
                // Passes false where the options page passes true, and is not awaited, so the UI
                // thread goes on while the save runs.
                app.SetOptDetails(option_details, false);
            }
            else
            {
                popup_pointer.Visibility = ViewStates.Invisible;
                popup_pointer_2.Visibility = ViewStates.Visible;
                popup_content.Visibility = ViewStates.Visible;
                popup_content.SetImageResource(Resource.Drawable.popup_content_2);
                popup_content.Clickable = true;
                popup_content.Click += (object sender, EventArgs e) =>
                {
                    RunOnUiThread(() =>
                    {
                        hide_popup();
                    });
                };
                MondoOptionDetails option_details = app.OptionDetails;
                option_details.ShowedEditCallout = true;
                app.SetOptDetails(option_details, false);
            }
            mTimerPopupTimeout = new System.Timers.Timer();
            mTimerPopupTimeout.AutoReset = false;
            mTimerPopupTimeout.Interval = 10000;
            mTimerPopupTimeout.Enabled = false;
            mTimerPopupTimeout.Elapsed += (object obj, System.Timers.ElapsedEventArgs elapsed) => {
                MondoAndroidHelper.LogDebug("PlayActivity show_popup timeout ");
                RunOnUiThread(() =>
                {
                    hide_popup();
                });
                mTimerPopupTimeout.Stop();
            };
            mTimerPopupTimeout.Start();
        }

        /// <summary>
        /// Cancels the auto-hide timer, fades the three callout views from alpha 1 to 0 over 1000
        /// ms, then after a further one-shot 1000 ms timer sets them Gone on the UI thread. The
        /// views are looked up again by id, so this works whichever callout is showing.
        /// </summary>
        public void hide_popup()
        {
            if (mTimerPopupTimeout != null)
            {
                mTimerPopupTimeout.Stop();
            }
            ImageView popup_pointer = FindViewById<ImageView>(Resource.Id.popup_pointer);
            ImageView popup_pointer_2 = FindViewById<ImageView>(Resource.Id.popup_pointer_2);
            ImageView popup_content = FindViewById<ImageView>(Resource.Id.popup_content);
            // Each animator update copies the animated float to all three alphas; halfway through
            // the 1000 ms, all three are near 0.5.
            ValueAnimator colorAnimation = ValueAnimator.OfFloat(1f, 0f);
            colorAnimation.SetDuration(1000);
            colorAnimation.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) => {
                popup_pointer.Alpha = (float)e.Animation.AnimatedValue;
                popup_pointer_2.Alpha = (float)e.Animation.AnimatedValue;
                popup_content.Alpha = (float)e.Animation.AnimatedValue;
            };
            colorAnimation.Start();
            mTimerPopupFadeTimeout = new System.Timers.Timer();
            mTimerPopupFadeTimeout.AutoReset = false;
            mTimerPopupFadeTimeout.Interval = 1000;
            mTimerPopupFadeTimeout.Enabled = false;
            mTimerPopupFadeTimeout.Elapsed += (object obj, System.Timers.ElapsedEventArgs elapsed) => {
                MondoAndroidHelper.LogDebug("PlayActivity hide_popup timeout ");
                RunOnUiThread(() =>
                {
                    popup_pointer.Visibility = ViewStates.Gone;
                    popup_pointer_2.Visibility = ViewStates.Gone;
                    popup_content.Visibility = ViewStates.Gone;
                });
                mTimerPopupFadeTimeout.Stop();
            };
            mTimerPopupFadeTimeout.Start();
        }

        AndroidWifiConnectivity mWifiConnectivity = null;

        /// <summary>
        /// Runs instead of recreation for the rotation and size changes declared in the Activity
        /// attribute; the GUI elements are re-laid out for the new size.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            MondoAndroidHelper.LogDebug("PlayActivity OnConfigurationChanged " + newConfig.Orientation + " - " + mOrientationHelper.requested_orientation );
            mWebViewClientGui.ResizeScreenElements(this);
        }
        /// <summary>
        /// A relaunch of this single-task activity delivers its extras here. The values are only
        /// stored; OnResume, which Android calls after this, runs the notification search.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayActivity OnNewIntent...");
                base.OnNewIntent(intent);
                Bundle extras = intent.Extras;
                if (extras != null)
                {
                    mNotificationSearchTerm = extras.GetString("search_terms") != null ? extras.GetString("search_terms") : string.Empty;
                    mNotificationSearchId = extras.GetString("notificationId") != null ? extras.GetString("notificationId") : string.Empty;
                    mWebViewClientGui.mNotificationAlertId = extras.GetString("alertId") != null ? extras.GetString("alertId") : string.Empty;
                }
                else
                {
                    MondoAndroidHelper.LogDebug("OnNewIntent: Intent.Extras = null");
                    mNotificationSearchTerm = string.Empty;
                    mNotificationSearchId = string.Empty;
                    mWebViewClientGui.mNotificationAlertId = string.Empty;
                }
                MondoAndroidHelper.LogDebug("OnNewIntent: search_terms=" + mNotificationSearchTerm);
                MondoAndroidHelper.LogDebug("OnNewIntent: notificationId=" + mNotificationSearchId);
                MondoAndroidHelper.LogDebug("OnNewIntent: alertId=" + mWebViewClientGui.mNotificationAlertId);
                if (mWebViewClientGui != null)
                {
                    MondoAndroidHelper.LogDebug("OnNewIntent: UIState=" + mWebViewClientGui.UiState);
                }
                else
                {
                    MondoAndroidHelper.LogDebug("OnNewIntent: UIState=null");
                }
                MondoAndroidHelper.LogDebug("PlayActivity OnNewIntent...Done");
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                app.TrackEvent("PlayerActivity", "NewItent", mNotificationSearchTerm);
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnNewIntent", e1);
            }
        }
        /// <summary>
        /// Clears PlayerStopped and sets PlayerInForeground before anything else, so the timer
        /// callbacks resume their work; network monitoring starts with the activity.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayActivity Started");
                PlayerStopped = false;
                PlayerInForeground = true;
                mWifiConnectivity.OnStartUp();
                base.OnStart();
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                app.TrackEvent("PlayerActivity", "Started", string.Empty);
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnStart", e1);
            }
        }
        public override void OnLowMemory()
        {
            MondoAndroidHelper.LogDebug("PlayerActivity.OnLowMemory called.");
            base.OnLowMemory();
            // Forces a managed collection in addition to the base handling, releasing managed
            // objects that have become unreachable.
            GC.Collect();
            MondoAndroidHelper.LogDebug("PlayerActivity.OnLowMemory done.");
        }

        /// <summary>
        /// Marks the activity as background and, unless PlayerStopped is already set, clears the
        /// mute and stops playback: an ad is dropped with its banner hidden and flagged for the
        /// next resume, while any other item goes through PauseVideoPlaying. This guard is
        /// independent of OnPause's foreground check, so after a pause this can run
        /// PauseVideoPlaying a second time; OnStart clears the flag again.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                base.OnStop();
                mWifiConnectivity.OnStop();
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if (app != null)
                {
                    MondoAndroidHelper.LogDebug("PlayActivity Stopped at " + DateTime.Now.ToLongTimeString());
                    MondoAndroidHelper.LogDebug("PlayActivity Stopped Player[" + app.PlayerStatePlayer.VideoState.ToString() + "]");
                    MondoAndroidHelper.LogDebug("PlayActivity Stopped Preloader[" + app.PlayerStatePreloader.VideoState.ToString() + "]");
                    PlayerInForeground = false;
                    if (!PlayerStopped)
                    {
                        PlayerStopped = true;
                        // Clears the mute through the sound helper, so a mute chosen in the player
                        // is lifted when it leaves the screen.
                        MondoAndroidSoundHelper.SetMuted(false);
                        if (app.PlayerStatePlayer.Media != null)
                        {
                            if (app.PlayerStatePlayer.Media.IsAdMedia)
                            {
                                mPlayNextMediaOnResume = true;
                                DoHideLayoutUiStateAd();
                            }
                            else
                            {
                                PauseVideoPlaying(false);
                            }
                        }
                    }
                    app.TrackEvent("PlayerActivity", "Stopped", string.Empty);
                }
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnStop", e1);
            }
        }
        /// <summary>
        /// Only base state saving plus logging; no player state is written to the bundle, so a
        /// recreated activity starts playback from the app's own state.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            MondoAndroidHelper.LogDebug("PlayActivity SaveInstanceState...");
            try
            {
                base.OnSaveInstanceState(outState);
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnSaveInstanceState", e1);
            }
            finally
            {
                MondoAndroidHelper.LogDebug("PlayActivity SaveInstanceState...Done");
            }
        }
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            MondoAndroidHelper.LogDebug("PlayActivity RestoreInstanceState...");
            try
            {
                base.OnRestoreInstanceState(savedInstanceState);
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnRestoreInstanceState", e1);
            }
            finally
            {
                MondoAndroidHelper.LogDebug("PlayActivity RestoreInstanceState...Done");
            }
        }

        bool mResumeFromNotification = false;

        /// <summary>
        /// Each resume resets the GUI to the tag cloud in SelectTag, then opens billing once if the
        /// launching intent asked for it, then runs any pending notification search. The term and
        /// id are cleared after DoSearch so a later resume does not repeat the search.
        /// PlayerInForeground is set here as well as in OnStart because OnPause clears it.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                PlayerInForeground = true;
                DoGoToUiState7();
                if (mOpenTriggerOnStart)
                {
                    mOpenTriggerOnStart = false;
                    OpenBilling();
                }
                if (mNotificationSearchTerm != string.Empty)
                {
                    mWebViewClientGui.DoSearch(mNotificationSearchTerm, mWebViewClientGui.mNotificationAlertId, false, 0, 0);
                    mNotificationSearchTerm = string.Empty;
                    mNotificationSearchId = string.Empty;
                }
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnResume", e1);
            }
        }

        bool mOpenTriggerOnStart = false;
        /// <summary>
        /// Results for request code 1001 go to the billing handler, billing is set up again on the
        /// UI thread, and the billing fragment then shows page 2 when the account is now
        /// subscribed, or closes otherwise. Results for other request codes are ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == 1001)
            { // Pass on the activity result to the helper for handling during play
                subscribe._serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
                
					subscribe.BillingSetup(this);
                BillingFragment bfr1 = (BillingFragment)FragmentManager.FindFragmentById<BillingFragment>(Resource.Id.billingFragment1);
                if (subscribe.isAccountSubscribed)
                {
                    bfr1.OpenPage(2);
                }
                else
                {
                    bfr1.CloseBilling();
                }
            }
        }

        /// <summary>
        /// Stops playback with duringDestroy set, so both WebViews are blanked and reset without
        /// loading anything further, stops the load watch and UI-timeout timers, disconnects
        /// billing, and after base.OnDestroy starts ExiterActivity if the exit flag was set by Back
        /// or by the error dialog.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayActivity Destroyed");
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if (app != null)
                {
                    PlayerInForeground = false;
                    if (!PlayerStopped)
                    {
                        PlayerStopped = true;
                        MondoAndroidSoundHelper.SetMuted(false);
                    }
                    // With duringDestroy true, PauseVideoPlaying takes its teardown branch
                    // whatever the video state, since the in-place pause requires it to be false.
                    PauseVideoPlaying(true);
                    mTimerLoadUrl1.Stop();
                    mTimerLoadUrl2.Stop();
                    mTimerLoadUrlGui.Stop();
                    mTimerUITimeout.Stop();
                    app.TrackEvent("PlayerActivity", "Destroyed", string.Empty);
                }

               
                if (subscribe._serviceConnection != null)
                    subscribe._serviceConnection.Disconnect();
                
                base.OnDestroy();

                if (mExitOnDestory)
                {
                    FinishAndHide();
                }
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnDestroy", e1);
            }
        }
        protected override void OnRestart()
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayActivity Restarted");
                base.OnRestart();
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                app.TrackEvent("PlayerActivity", "Restarted", string.Empty);
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnRestart", e1);
            }
        }
        /// <summary>
        /// Chooses what a freshly blanked WebView does next. On the tag cloud (SelectTag) nothing
        /// happens. Otherwise the state becomes MediaNotSet, and a playing state plays the app's
        /// current item at once while a preloading state starts the 5000 ms delayed-preload timer.
        /// </summary>
        private void WebViewLoadNextVideo(CaldeNorState thePlayerState)
        {
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            if ((app != null) && (thePlayerState != null) && (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.SelectTag))
            {
                PlayerStateLogDebug(thePlayerState, "WebViewLoadNextVideo started: VideoState=" + thePlayerState.VideoState.ToString());
                PlayerStateLogDebug(thePlayerState, "WebViewLoadNextVideo started: PreloadMode=" + thePlayerState.PreloadMode.ToString());
                {
                    thePlayerState.VideoState = CaldeNorVideoState.MediaNotSet;
                    if (!thePlayerState.PreloadMode)
                    {
                        DoPlayCurrentMedia(app);
                    }
                    else
                    {
                        mTimerDelayedPreload.Start();
                    }
                }
                PlayerStateLogDebug(thePlayerState, "WebViewLoadNextVideo ended: VideoState=" + thePlayerState.VideoState.ToString());
            }
        }

        /// <summary>
        /// Posts to the UI thread, where it stops the state's delay-load and load-URL timers,
        /// navigates the WebView to about:blank and resets the state. Then, unless called during
        /// destroy, it either moves on through WebViewLoadNextVideo or blanks the view again. The
        /// WebView is read again from the state after ResetEverything and null-checked before that
        /// second blank.
        /// </summary>
        private void UnloadWebView(CaldeNorState playerState, bool duringDestory, bool loadNextVideo)
        {
            RunOnUiThread(() =>
            {
                if (playerState != null)
                {
                    if (playerState.WebView != null)
                    {
                        Android.Webkit.WebView webView = playerState.WebView;
                        WebViewClientPlayer viewClient = playerState.ViewClient;
                        WebChromeClientPlayer clientChrome = playerState.ChromeClient;
                        string viewName = playerState.ViewName;
                        System.Timers.Timer timerDelayLoad = playerState.TimerDelayLoad;
                        System.Timers.Timer timerLoadUrl = playerState.TimerLoadUrl;
                        if (timerDelayLoad != null)
                        {
                            // Stopping both timers first keeps a pending retry or load watch from
                            // acting on the blank page that follows.
                            timerDelayLoad.Stop();
                        }
                        if (timerLoadUrl != null)
                        {
                            timerLoadUrl.Stop();
                        }
                        if (webView != null)
                        {
                            webView.LoadUrl("about:blank");
                        }
                        playerState.ResetEverything();
                        if (!duringDestory)
                        {
                            if (loadNextVideo)
                            {
                                WebViewLoadNextVideo(playerState);
                            }
                            else
                            {
                                if (playerState.WebView != null)
                                {
                                    playerState.WebView.LoadUrl("about:blank");
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Records the pause time, then either pauses a started HTML5 video in place or tears down
        /// both players. The in-place pause applies only when the player's video has started, it is
        /// not a frame video and the activity is not being destroyed. In every other case, frame
        /// videos included, both states are reset, both WebViews blanked through UnloadWebView, the
        /// info and ad banners hidden, and the ending, frame and unplayable timers stopped.
        /// </summary>
        private void PauseVideoPlaying(bool duringDestroy)
        {
            MondoAndroidHelper.LogDebug("PlayerActivity.PauseVideoPlaying Starting...During Destroy=" + duringDestroy.ToString());
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            mDateTimeActivityPaused = DateTime.Now;
            if ((app.PlayerStatePlayer.VideoState == CaldeNorVideoState.VideoStarted) && (!duringDestroy))
            {
                if (app.PlayerStatePlayer.IsFrameVideo)
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.PauseVideoPlaying: Frame Video Detected: Cleaning Up WebView and Timers.");
                    // ResetEverything runs here on the calling thread and again inside the
                    // UI-thread work that UnloadWebView posts.
                    app.PlayerState1.ResetEverything();
                    UnloadWebView(app.PlayerState1, duringDestroy, false);
                    app.PlayerState2.ResetEverything();
                    UnloadWebView(app.PlayerState2, duringDestroy, false);
                    DoHideLayoutUiState2();
                    DoHideLayoutUiStateAd();
                    mTimerVideoEnding.Stop();
                    mTimerFrameVideo.Stop();
                    mTimerVideoUnplayablePending.Stop();
                }
                else
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.PauseVideoPlaying: PauseHTML5Video.");
                    app.PlayerStatePlayer.ViewClient.PauseHTML5Video(app.PlayerStatePlayer.WebView);
                }
            }
            else
            {
                MondoAndroidHelper.LogDebug("PlayerActivity.PauseVideoPlaying: Cleaning Up WebView and Timers.");
                app.PlayerState1.ResetEverything();
                UnloadWebView(app.PlayerState1, duringDestroy, false);
                app.PlayerState2.ResetEverything();
                UnloadWebView(app.PlayerState2, duringDestroy, false);
                DoHideLayoutUiState2();
                DoHideLayoutUiStateAd();
                mTimerVideoEnding.Stop();
                mTimerFrameVideo.Stop();
                mTimerVideoUnplayablePending.Stop();
            }
            MondoAndroidHelper.LogDebug("PlayerActivity.PauseVideoPlaying Done.");
        }
        /// <summary>
        /// Acts only when playback is not already stopped and the activity is still marked
        /// foreground: it clears the foreground flag so timer callbacks go idle, clears the mute,
        /// then drops an ad and flags it for the next resume, or pauses any other item through
        /// PauseVideoPlaying.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if (app != null)
                {
                    if (!PlayerStopped)
                    {
                        MondoAndroidHelper.LogDebug("PlayActivity Paused at " + DateTime.Now.ToLongTimeString());
                        MondoAndroidHelper.LogDebug("PlayActivity Paused Player:[" + app.PlayerStatePlayer.VideoState.ToString() + "]");
                        MondoAndroidHelper.LogDebug("PlayActivity Paused Preloader:[" + app.PlayerStatePreloader.VideoState.ToString() + "]");


                        if (PlayerInForeground)
                        {
                            PlayerInForeground = false;
                            MondoAndroidSoundHelper.SetMuted(false);
                            if (app.PlayerStatePlayer.Media != null)
                            {
                                if (app.PlayerStatePlayer.Media.IsAdMedia)
                                {
                                    mPlayNextMediaOnResume = true;
                                    DoHideLayoutUiStateAd();
                                }
                                else
                                {
                                    PauseVideoPlaying(false);
                                }
                            }
                        }
                    }
                    app.TrackEvent("PlayerActivity", "Paused", string.Empty);
                }
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.OnPause", e1);
            }
        }
        /// <summary>
        /// Lets the user work with the media page itself. The player state is marked DomMode, the
        /// close button shown, the GUI layer, busy animation and both banners hidden, zoom controls
        /// turned on, and the current item reloaded with the device's native user agent in place of
        /// any strategy agent. With no player WebView, only the DomMode flag changes.
        /// </summary>
        private void StartDomMode()
        {
            try
            {
                MondoAndroidHelper.LogDebug("Enter DOM Mode Started");
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                app.PlayerStatePlayer.DomMode = true;
                Android.Webkit.WebView webView = app.PlayerStatePlayer.WebView;
                if (webView != null)
                {
                    WebViewClientPlayer view_client = app.PlayerStatePlayer.ViewClient;
                    ImageButton imgBtnClose = FindViewById<ImageButton>(Resource.Id.imgBntCloseWebView);
                    if (imgBtnClose != null)
                    {
                        imgBtnClose.Visibility = ViewStates.Visible;
                    }
                    mWebViewGui.Visibility = ViewStates.Gone;
                    mBusyAnimation.show_busy_animation(false);

                    DoHideLayoutUiState2();
                    DoHideLayoutUiStateAd();
                    webView.Settings.DisplayZoomControls = true;

                    // The native agent is set before the reload, and DoReloadCurrentMedia does not
                    // touch the agent, so the page opens as the device's own browser view would.
                    webView.Settings.UserAgentString = mWebViewPlayerNativeUserAgentString;
                    DoReloadCurrentMedia(app.PlayerStatePlayer, app.Strategies);
                }
                MondoAndroidHelper.LogDebug("Enter DOM Mode Done");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.StartDomMode", e1);
            }
        }

        /// <summary>
        /// Shows an error dialog whose button sets the exit flag and finishes the task, so
        /// OnDestroy then starts ExiterActivity.
        /// </summary>
        void PromptEndApp()
        {
            FragmentTransaction transaction1 = FragmentManager.BeginTransaction();
            AlertDialogFragment aFragment1 = new AlertDialogFragment()
            {
                DialogTitle = "CaldeNor",
                DialogMessage = "Sorry ... Something went wrong!",
                OKText = "Close App"
            };
            aFragment1.OnOKClicked += (object sender, EventArgs e) =>
            {
                mExitOnDestory = true;
                this.FinishAffinity();
            };
            aFragment1.Show(transaction1, "CaldeNorAlert");
        }

        /// <summary>
        /// Reverses StartDomMode: hides the close button, shows the GUI layer, sets UiState to
        /// Playing, turns zoom controls off, stops loading and clears the page history, then plays
        /// the current item again through DoPlayCurrentMedia and LoadMedia, which reapplies the
        /// strategy user agent when one is found.
        /// </summary>
        private void EndDomMode()
        {
            try
            {
                MondoAndroidHelper.LogDebug("Leaving DOM Mode Started");
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                app.PlayerStatePlayer.DomMode = false;
                Android.Webkit.WebView webView = app.PlayerStatePlayer.WebView;
                if (webView != null)
                {
                    ImageButton imgBtnClose = FindViewById<ImageButton>(Resource.Id.imgBntCloseWebView);
                    if (imgBtnClose != null)
                    {
                        imgBtnClose.Visibility = ViewStates.Gone;
                    }
                    mWebViewGui.Visibility = ViewStates.Visible;
                    mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.Playing;
                    webView.Settings.DisplayZoomControls = false;
                    webView.StopLoading();
                    webView.ClearHistory();
                    DoPlayCurrentMedia(app);
                }
                MondoAndroidHelper.LogDebug("Leaving DOM Mode Done");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.EndDomMode", e1);
            }
        }

        /// <summary>
        /// Opens the ad's target through an ACTION_VIEW intent, handled outside this app, only when
        /// the current player item is an ad with a non-blank AdID; other items ignore the tap.
        /// </summary>
        private void AdTargetClicked()
        {
            try
            {
                RunOnUiThread(() =>
                {
                    MondoAndroidHelper.LogDebug("Ad Target Clicked started");
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    MondoMedia media = app.PlayerStatePlayer.Media;
                    if ((media != null) && media.IsAdMedia && (!string.IsNullOrWhiteSpace(media.AdID)))
                    {
                        var uri = Android.Net.Uri.Parse("http://www.media-ads.example/ad?id=" + media.AdID);
                        MondoAndroidHelper.LogDebug("Launch Browser session for " + uri.ToString());
                        Intent intent = new Intent(Intent.ActionView, uri);
                        this.StartActivity(intent);
                    }
                    MondoAndroidHelper.LogDebug("Ad Target Clicked ended");
                });
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.EndDomMode", e1);
            }
        }

        /// <summary>
        /// Returns to the tag cloud from scratch: clears the app's media list, unloads each player
        /// state that holds media, stops the ending, frame and unplayable timers, hides the busy
        /// animation and both banners, and opens the tag cloud. It is async void, so callers cannot
        /// await it and errors are handled by its own catch.
        /// </summary>
        public async void ShowUiState7(string where)
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayerActivity.ShowUiState7 Started from " + where);
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                // Characters other than digits and dots are removed from the release string before
                // splitting. Example: "8.1.0" gives "8", "1" and "0"; a release with no digits
                // gives a single empty part, which the check below skips.
                string[] apiVersionArray = Regex.Replace(Android.OS.Build.VERSION.Release, "[^0-9.]", "").Split('.');
                MondoAndroidHelper.LogDebug("PlayerActivity.ShowUiState7 version " + Android.OS.Build.VERSION.Release + " - " + apiVersionArray[0] );
                if (apiVersionArray[0] != "")
                {
                    Int16 apiVersion = Convert.ToInt16(apiVersionArray[0]);
                }
                await app.ClearMediaList("Before Showing Ui State 7");
                // Only states that are not already MediaNotSet are reset and blanked; an idle
                // WebView is left alone.
                if (app.PlayerState1.VideoState != CaldeNorVideoState.MediaNotSet)
                {
                    app.PlayerState1.VideoState = CaldeNorVideoState.MediaNotSet;
                    app.PlayerState1.ResetEverything();
                    UnloadWebView(app.PlayerState1, false, false);

                }
                if (app.PlayerState2.VideoState != CaldeNorVideoState.MediaNotSet)
                {
                    app.PlayerState2.VideoState = CaldeNorVideoState.MediaNotSet;
                    app.PlayerState2.ResetEverything();
                    UnloadWebView(app.PlayerState2, false, false);
                }
                if (mTimerVideoEnding != null)
                {
                    mTimerVideoEnding.Stop();
                    mTimerFrameVideo.Stop();
                }
                mTimerVideoUnplayablePending.Stop();

                mBusyAnimation.show_busy_animation(false);
                DoHideLayoutUiState2();
                DoHideLayoutUiStateAd();
                DoGoToUiState7();

                MondoAndroidHelper.LogDebug("PlayerActivity.ShowUiState7 Done");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.ShowUiState7", e1);
            }
        }

        /// <summary>
        /// Sends the QA result for the item just played and moves on. The message screen shows
        /// progress and the player WebView is blanked first. When the send fails or no QA items
        /// remain, it shows No More QA Video and stops; otherwise it reports success, waits one
        /// second, shows the info banner, reloads the player with the next item and starts the
        /// delayed preload. Returns the send result.
        /// </summary>
        public async Task<bool> UpdateQAList(int resultCode)
        {
            bool ret = false;
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            if (app != null)
            {
                RunOnUiThread(() =>
                {
                    mLayoutMessageScreen.ShowMessage("Sending QA Results...");
                });
                // Unloading with loadNextVideo false only blanks the player, so nothing plays
                // while the result is being sent.
                UnloadWebView(app.PlayerStatePlayer, false, false);
                bool result = await app.UpdateQAList(resultCode);
                ret = result;
                if ((!result) || (!app.HasMoreQAMedia))
                {
                    MondoAndroidHelper.LogDebug("No More QA Video. result=" + result.ToString() + " HasMoreQAMedia=" + app.HasMoreQAMedia.ToString());
                    RunOnUiThread(() =>
                    {
                        mLayoutMessageScreen.ShowMessage("No More QA Video.");
                    });
                }
                else
                {
                    MondoAndroidHelper.LogDebug("Launch New QA Media.");
                    RunOnUiThread(() =>
                    {
                        if (result)
                        {
                            mLayoutMessageScreen.ShowMessage("QA Result Sent Successfully.");
                        }
                        else
                        {
                            mLayoutMessageScreen.ShowMessage("QA Result Sent Failed: " + app.LastUpdateAdminQAError );
                        }
                    });
                    await Task.Delay(1000);
                    ShowUiState2();
                    // Unloading with loadNextVideo set makes the player play the app's current
                    // item through WebViewLoadNextVideo.
                    DoUnloadCurrentMedia(app.PlayerStatePlayer, false);
                    mTimerDelayedPreload.Start();
                }
            }
            return ret;
        }

        /// <summary>
        /// With QA items left, a playing view (or a null state) advances and a preloading view
        /// schedules the delayed preload; with none left, it sends result code 1 through
        /// UpdateQAList.
        /// </summary>
        private async void AfterUnplayableQAVideoFound(CaldeNorState playerState)
        {
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            if (app != null)
            {
                if( app.HasMoreQAMedia )
                {
                    if ((playerState == null) || (!playerState.PreloadMode))
                    {
                        PlayNextMedia("AfterUnplayableQAVideoFound");
                    }
                    else
                    {
                        mTimerDelayedPreload.Start();
                    }
                }
                else
                {
                    await this.UpdateQAList(1);
                }
            }
        }

        /// <summary>
        /// Marks the item as not found on the page and its state as VideoEnded, then moves on: QA
        /// lists go through AfterUnplayableQAVideoFound; otherwise a playing state advances and a
        /// preloading state schedules the delayed preload. Runs on the caller's thread, unlike
        /// HandleUnplayableVideo, which posts to the UI thread.
        /// </summary>
        private void HandleVideoNotFound(CaldeNorState playerState)
        {
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            if ((app != null) && (playerState != null))
            {
                playerState.VideoState = CaldeNorVideoState.VideoEnded;

                MondoMedia media = playerState.Media;
                if (media != null)
                {
                    media.MediaNotFoundOnDom = true;
                }
                if (app.IsQAList)
                {
                    AfterUnplayableQAVideoFound(playerState);
                }
                else
                {
                    if ((playerState == null) || (!playerState.PreloadMode))
                    {
                        PlayNextMedia("HandleVideoNotFound");
                    }
                    else
                    {
                        mTimerDelayedPreload.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as HandleVideoNotFound, but records MediaNotFoundOnDom as false, telling a
        /// page where the video would not play apart from one where it was not found, and runs on
        /// the UI thread.
        /// </summary>
        private void HandleUnplayableVideo(CaldeNorState playerState)
        {
            RunOnUiThread(() =>
            {
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if ((app != null) && (playerState != null))
                {
                    MondoMedia media = playerState.Media;
                    playerState.VideoState = CaldeNorVideoState.VideoEnded;
                    if (media != null)
                    {
                        media.MediaNotFoundOnDom = false;
                    }
                    if (app.IsQAList)
                    {
                        AfterUnplayableQAVideoFound(playerState);
                    }
                    else
                    {
                        if ((playerState == null) || (!playerState.PreloadMode))
                        {
                            PlayNextMedia("HandleUnplayableVideo");
                        }
                        else
                        {
                            mTimerDelayedPreload.Start();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns from a GUI screen to playback on the UI thread. Full-page, edit and tag-cloud
        /// states become Playing while other states are kept; the orientation is freed to the
        /// sensor, the carousel hidden and the tag cloud made invisible, the load watch restarted,
        /// navigation buttons shown, the window set fullscreen and the keyboard hidden from the
        /// search box. A one-shot 3000 ms timer requests the sensor orientation once more.
        /// </summary>
        private void HideUiState5_6_7()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.HideUiState5_6_7 Started" );
                    if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.FullPageView) ||
                        (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.EditScreen) ||
                        (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.SelectTag))
                    {
                        mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.Playing;
                    }
                    mWebViewClientGui.ChangeOrientation(OrientationHelper.orientation_settings.Landscape_variable, ScreenOrientation.Sensor );
                    mCarouselLayout.Visibility = ViewStates.Gone;
                    mTagCloudLayout.Visibility = ViewStates.Invisible;
                    mWebViewGui.Visibility = ViewStates.Visible;
                    
                    mWebViewClientGui.LoadingUrl = false;
                    mWebViewClientGui.TimeLoadUrl = DateTime.Now;
                    mTimerLoadUrlGui.Start();

                    mLayoutPlayer.Invalidate();
                    show_navigation_buttons();
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    TextView textboxsearch = FindViewById<TextView>(Resource.Id.txtTagCloud);

                    // ForceNotFullscreen overrides Fullscreen, so it is cleared before Fullscreen
                    // is set.
                    Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);
                    Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                    Window.SetSoftInputMode(SoftInput.AdjustPan);
                    InputMethodManager imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(textboxsearch.WindowToken, 0);
                    RequestedOrientation = ScreenOrientation.Sensor;
                    mTimerOrientationTimeout = new System.Timers.Timer();
                    mTimerOrientationTimeout.AutoReset = false;
                    mTimerOrientationTimeout.Interval = 3000;
                    mTimerOrientationTimeout.Enabled = false;
                    mTimerOrientationTimeout.Elapsed += (object obj, System.Timers.ElapsedEventArgs elapsed) => {
                        MondoAndroidHelper.LogDebug("PlayActivity orientation timer stopped");
                        mTimerOrientationTimeout.Stop();
                        RequestedOrientation = ScreenOrientation.Sensor;
                    };
                    mTimerOrientationTimeout.Start();
                    MondoAndroidHelper.LogDebug("PlayerActivity.HideUiState5_6_7 Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.HideUiState5_6_7", e1);
                }
            });
        }

        /// <summary>
        /// Shows the info banner for a normal item: first the one-time callout on the calling
        /// thread, then on the UI thread the navigation buttons, UiState WaitForPageReady, the load
        /// watch, and the banner with host name, [ID_ParentID] title and updated age, with the ad
        /// banner hidden. A new 90000 ms timer hides the banner, and the previous timer is stopped
        /// first. With no player media, UiState still changes but the banner stays as it was.
        /// </summary>
        private void ShowUiState2()
        {
            mUiState2Landscape = ((Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels > Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels));
            show_popup();
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("ShowUiState2 Started");
                    show_navigation_buttons();
                    mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.WaitForPageReady;
                    mWebViewClientGui.LoadingUrl = false;
                    mWebViewClientGui.TimeLoadUrl = DateTime.Now;
                    mTimerLoadUrlGui.Start();
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    if (app != null)
                    {
                        MondoMedia media = app.PlayerStatePlayer.Media;
                        if (media != null)
                        {
                            TextView textViewUrl = FindViewById<TextView>(Resource.Id.UiSate2LblDomainName);
                            if (textViewUrl != null)
                            {
                                textViewUrl.Text = Android_MondoPhoneLib.MondoUrlHelper.TrimHostName(media.MediaURL);
                                textViewUrl.Invalidate();
                            }
                            TextView textViewTitle = FindViewById<TextView>(Resource.Id.UiSate2LblMediaTitle);
                            if (textViewTitle != null)
                            {
                                // The title is parsed as legacy HTML, so entities and simple tags
                                // render. Example: ID 42, ParentID 7 and title "A &amp; B" show
                                // "[42_7] A & B".
                                textViewTitle.TextFormatted = Html.FromHtml("[" + media.ID + "_" + media.ParentID + "] " + media.Title, FromHtmlOptions.ModeLegacy);
                                textViewTitle.Invalidate();
                            }
                            TextView textViewUpdated = FindViewById<TextView>(Resource.Id.UiSate2LblMediaUpdated);
                            if (textViewUpdated != null)
                            {
                                string updated_string = media.UpdatedAge;
                                // A null or empty age shows Updated n/a instead of a blank line.
                                if (String.IsNullOrEmpty( updated_string ) )
                                {
                                    textViewUpdated.Text = "Updated n/a";
                                }
                                else
                                {
                                    textViewUpdated.Text = updated_string;
                                }
                                textViewUpdated.Invalidate();
                            }
                            mLayoutUiStateAd.Visibility = ViewStates.Gone;
                            mLayoutUiState2.Visibility = ViewStates.Visible;
                            if (mShowUiState2Timeout != null)
                            {
                                mShowUiState2Timeout.Stop();
                            }
                            mShowUiState2Timeout = new System.Timers.Timer();
                            mShowUiState2Timeout.Interval = MaxTimeUiState2ShownNormalInSeconds * 1000;
                            // The tick runs on a pool thread; DoHideLayoutUiState2 posts the
                            // change to the UI thread, and stopping the timer inside the tick
                            // makes it fire once.
                            mShowUiState2Timeout.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) =>
                            {
                                mShowUiState2Timeout.Stop();
                                DoHideLayoutUiState2();
                            };
                            mShowUiState2Timeout.Start();
                            mLayoutPlayer.Invalidate();
                        }
                    }
                    MondoAndroidHelper.LogDebug("ShowUiState2 Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.ShowUiState2", e1);
                }
            });
        }

        /// <summary>
        /// Shows the ad banner: UiState WaitForAdMediaPageReady, the load watch, host name, title
        /// and an Advertisement [ID_ParentID] line, the countdown preset from AdTimeOut, the target
        /// image requested, the info banner hidden and the busy animation on. The countdown timer
        /// is stopped here and started by StartAdCountDown once OnVideoStarted sees this state.
        /// </summary>
        private void ShowUiStateAd()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("ShowUiStateAd Started");
                    mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.WaitForAdMediaPageReady;
                    mWebViewClientGui.LoadingUrl = false;
                    mWebViewClientGui.TimeLoadUrl = DateTime.Now;
                    mTimerLoadUrlGui.Start();
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    if (app != null)
                    {
                        MondoMedia media = app.GetCurrentPlayingMedia();
                        if (media != null)
                        {
                            TextView textViewUrl = FindViewById<TextView>(Resource.Id.ad_domain_label);
                            if (textViewUrl != null)
                            {
                                textViewUrl.Text = Android_MondoPhoneLib.MondoUrlHelper.TrimHostName(media.MediaURL);
                                textViewUrl.Invalidate();
                            }
                            TextView textViewTitle = FindViewById<TextView>(Resource.Id.ad_title_label);
                            if (textViewTitle != null)
                            {
                                textViewTitle.Text = media.Title;
                                textViewTitle.Invalidate();
                            }
                            TextView textViewInfo = FindViewById<TextView>(Resource.Id.ad_media_info_label);
                            if (textViewInfo != null)
                            {
                                textViewInfo.Text = "Advertisement [" + media.ID + "_" + media.ParentID + "]";
                                textViewInfo.Invalidate();
                            }
                            // Only the starting value and its label are set here; the countdown
                            // does not advance until mTimerCountdownAd starts.
                            mCountDownAd.TimeOutInSeconds = media.AdTimeOut;
                            TextView ad_countdown_label = FindViewById<TextView>(Resource.Id.ad_countdown_label);
                            if (ad_countdown_label!=null)
                            {
                                ad_countdown_label.Text = mCountDownAd.CountDownString;
                            }
                            DownloadAndShowTargetImage(media);
                            mLayoutUiState2.Visibility = ViewStates.Gone;
                            mLayoutUiStateAd.Visibility = ViewStates.Visible;
                            mTimerCountdownAd.Stop();
                            mBusyAnimation.show_busy_animation(true, false);
                            mLayoutPlayer.Invalidate();
                        }
                    }
                    MondoAndroidHelper.LogDebug("ShowUiStateAd Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.ShowUiStateAd", e1);
                }
            });
        }
        /// <summary>
        /// Hides the info banner on the UI thread and records whether the screen is currently wider
        /// than tall.
        /// </summary>
        private void DoHideLayoutUiState2()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.DoHideLayoutUiState2 Started");
                    mUiState2Landscape = ((Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels > Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels));
                    mLayoutUiState2.Visibility = ViewStates.Gone;
                    MondoAndroidHelper.LogDebug("PlayerActivity.DoHideLayoutUiState2 Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.DoHideLayoutUiState2", e1);
                }
            });
        }
        /// <summary>
        /// Hiding the ad banner also stops its countdown, so no tick can move UiState to
        /// WaitForAdReady after the ad is gone.
        /// </summary>
        private void DoHideLayoutUiStateAd()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.DoHideLayoutUiStateAd Started");
                    mLayoutUiStateAd.Visibility = ViewStates.Gone;
                    mTimerCountdownAd.Stop();
                    MondoAndroidHelper.LogDebug("PlayerActivity.DoHideLayoutUiStateAd Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.DoHideLayoutUiStateAd", e1);
                }
            });
        }

        /// <summary>
        /// Returns to plain playback from the edit panel. It runs on the calling thread without
        /// RunOnUiThread. show_navigation_buttons is called before and after the state change: the
        /// first call returns early if UiState is still FullPageView, and the second runs with
        /// UiState Playing.
        /// </summary>
        public void DoGoToUiState3()
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayerActivity.DoGoToUiState3 Started (UiState = "
                    + mWebViewClientGui.UiState.ToString() + ")");
                show_navigation_buttons();
                RequestedOrientation = ScreenOrientation.Sensor;
                mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.Playing;

                mCarouselLayout.Visibility = ViewStates.Gone;
                mTagCloudLayout.Visibility = ViewStates.Invisible;
                mWebViewGui.Visibility = ViewStates.Visible;
                
                mWebViewClientGui.LoadingUrl = false;
                mWebViewClientGui.TimeLoadUrl = DateTime.Now;
                mTimerLoadUrlGui.Start();

                mLayoutPlayer.Invalidate();
                show_navigation_buttons();
                MondoAndroidHelper.LogDebug("PlayerActivity.DoGoToUiState3 Done");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.DoGoToUiState3", e1);
            }
        }
        /// <summary>
        /// Shows the start screen: the tag cloud layout is set Gone, UiState becomes SelectTag and
        /// the GUI opens the tag cloud for that state, with the navigation buttons hidden. In
        /// SelectTag, WebViewLoadNextVideo does nothing, so unloaded WebViews stay blank until a
        /// search or selection.
        /// </summary>
        private void DoGoToUiState7()
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlayerActivity.DoGoToUiState7 Started");
                mTagCloudLayout.Visibility = ViewStates.Gone;
                mWebViewClientGui.UiState = (int)WebViewClientGuiControls.UIState.SelectTag;
                mWebViewClientGui.OpenTagCloud(mWebViewGui, (int)WebViewClientGuiControls.UIState.SelectTag);
                hide_navigation_buttons();
                MondoAndroidHelper.LogDebug("PlayerActivity.DoGoToUiState7 Done");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.DoGoToUiState7", e1);
            }
        }
        /// <summary>
        /// Sleeps the calling thread for 1000 ms before posting the tag cloud redraw, so calling it
        /// on the UI thread would freeze the screen for that second.
        /// </summary>
        private void WaitAndForceInvalidate()
        {
            System.Threading.Thread.Sleep(1000);
            RunOnUiThread(() =>
            {
                mTagCloudLayout.Visibility = ViewStates.Visible;
                mTagCloudLayout.Invalidate();
                MondoAndroidHelper.LogDebug("PlayerActivity.WaitAndForceInvalidate Done");
            });
        }

        /// <summary>
        /// Starts the once-per-second ad countdown on the UI thread and hides the busy animation,
        /// since the ad video has started.
        /// </summary>
        private void StartAdCountDown()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.StartAdCountDown Started");
                    mBusyAnimation.show_busy_animation(false);
                    mTimerCountdownAd.Start();
                    MondoAndroidHelper.LogDebug("PlayerActivity.StartAdCountDown Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.StartAdCountDown", e1);
                }
            });
        }
        /// <summary>
        /// Leaving the waiting state only hides the busy animation here.
        /// </summary>
        private void ExitingUiState2()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    MondoAndroidHelper.LogDebug("PlayerActivity.ExitingUiState2 Started");
                    mBusyAnimation.show_busy_animation(false);
                    MondoAndroidHelper.LogDebug("PlayerActivity.ExitingUiState2 Done");
                }
                catch (Exception e1)
                {
                    MondoAndroidHelper.LogException("PlayerActivity.ExitingUiState2", e1);
                }
            });
        }

        /// <summary>
        /// Each touch on a player WebView refreshes the GUI's UI timeout and marks the current
        /// player's view client as touched; returning false leaves the touch to the WebView as
        /// usual. The flag is set on the current player whichever of the two views was touched.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            MondoAndroidHelper.LogDebug("PlayerActivity.webview OnTouch");
            mWebViewClientGui.updateUITimeout(v);
            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
            app.PlayerStatePlayer.ViewClient.UserTouched = true;
            return false;
        }

        private void SetSessionCookie(Android.Webkit.WebView webView, string mediaUrl, string cookieText)
        {
            System.Uri anUri = new System.Uri(mediaUrl);
            string baseUrl = anUri.Scheme + "://" + anUri.Host;
            CookieSyncManager cookieSyncManager = CookieSyncManager.CreateInstance(webView.Context);
            CookieManager cookieManager = CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);
            cookieManager.RemoveSessionCookie();
            cookieManager.SetCookie(baseUrl, cookieText);
            cookieSyncManager.Sync();
            string setCookie = cookieManager.GetCookie(baseUrl);
            MondoAndroidHelper.LogDebug(baseUrl + ": cookie " + (string.IsNullOrEmpty(setCookie) ? "not set" : "set"));
        }

        /// <summary>
        /// Reloads the state's current item without resetting the clients or changing the user
        /// agent: stops loading, sets the cookie, applies the hardware layer and strategy values to
        /// the view client, requests the page with no-cache headers and restarts the load watch.
        /// Nothing is loaded when the state has no media or a blank media URL.
        /// </summary>
        private void DoReloadCurrentMedia(CaldeNorState playerState, MondoStrategies strategies)
        {
            try
            {
                if ((playerState != null) && (strategies != null))
                {
                    Android.Webkit.WebView webView = playerState.WebView;
                    if (webView == null)
                    {
                        PlayerStateLogDebug(playerState, "WebView is null");
                    }
                    else
                    {
                        webView.StopLoading();
                        MondoMedia use_media = playerState.Media;
                        if ((use_media != null) && (!string.IsNullOrWhiteSpace(use_media.MediaURL)))
                        {
                            SetSessionCookie(webView, use_media.MediaURL, strategies.SessionCookies);
                            Dictionary<string, string> extraHeaders = new Dictionary<string, string>();

                            extraHeaders.Add("Pragma","no-cache");
                            extraHeaders.Add("Cache-Control","no-cache");
                            

                            // Strategy value 1 leaves the layer type as it is and any other value
                            // switches to a hardware layer; nothing in this class sets the layer
                            // back, so a view once switched stays hardware for later items.
                            if (use_media.Strategy.HardwareAccelerationStrategy != 1) //None
                            {
                                PlayerStateLogDebug(playerState, "Enable Hardware Acceleration");
                                webView.SetLayerType(LayerType.Hardware, null);
                            }
                            PlayerStateLogDebug(playerState, "WebView LayerType=" + webView.LayerType);
                            WebViewClientPlayer client = playerState.ViewClient;
                            client.MinPageProgress = use_media.Strategy.PageLoadPercent;
                            client.MaxThumbnailLoadingProgress = use_media.Strategy.ThumbnailLoadPercent;
                            client.MouseClickStrategy = use_media.Strategy.MouseClickStrategyIndex;
                            client.VideoReadyStrategy = use_media.Strategy.VideoReadyStrategy;
                            client.VideoCleanUpStrategy = use_media.Strategy.VideoCleanUpStrategy;
                            client.FrameVideoStrategy = use_media.Strategy.FrameVideoStrategy;
                            client.VideoZoomStrategy = use_media.Strategy.VideoZoomStrategy;
                            client.RunJavascriptStrategy = use_media.Strategy.RunJavascriptStrategy;
                            CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                            if (app != null)
                            {
                                client.AutoPlay = app.AutoPlayAllowed;
                            }
                            else
                            {
                                client.AutoPlay = false;
                            }
                            PlayerStateLogDebug(playerState, "LoadUrl:" + use_media.MediaURL);
                            // LoadingUrl is cleared before LoadUrl and TimeLoadUrl stamped after
                            // it, so the load watch measures its 10 seconds from this request.
                            client.LoadingUrl = false;
                            webView.LoadUrl(use_media.MediaURL,extraHeaders);
                            client.TimeLoadUrl = DateTime.Now;
                            playerState.TimerLoadUrl.Start();
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.DoReloadCurrentMedia", e1);
            }
        }

        /// <summary>
        /// Shows the billing window over everything with the navigation buttons hidden and the
        /// fragment on its first page.
        /// </summary>
        public void OpenBilling()
        {
            MondoAndroidHelper.LogDebug("PlayerActivity OpenBilling");
            hide_navigation_buttons();
            RelativeLayout billing_window = FindViewById<RelativeLayout>(Resource.Id.billing_window_wrapper);
            billing_window.Visibility = ViewStates.Visible;
            this.billing_fragment.OpenPage(1);
        }

        /// <summary>
        /// Prefixes a log message with the state's role and view name. Example: a preloading
        /// WebViewPlayer2 logs "[Preloader][WebViewPlayer2]" followed by the message. PreloadMode
        /// wins over DomMode, and a null state logs the bare message.
        /// </summary>
        private void PlayerStateLogDebug(CaldeNorState playerState, string msg)
        {
            StringBuilder LogMessage = new StringBuilder();
            if (playerState != null)
            {
                if (playerState.PreloadMode)
                {
                    LogMessage.Append("[Preloader][");
                }
                else if (playerState.DomMode)
                {
                    LogMessage.Append("[DOM][");
                }
                else
                {
                    LogMessage.Append("[Player][");
                }
                LogMessage.Append(playerState.ViewName);
                LogMessage.Append("]");
            }
            LogMessage.Append(msg);
            MondoAndroidHelper.LogDebug(LogMessage.ToString());
            LogMessage.Clear();
        }

        /// <summary>
        /// Loads one item into a player state's WebView. The URL is rewritten by FinesseUrl and
        /// stored back on the media; the user agent comes from the URL when the strategy index is
        /// PerVideo, otherwise from the strategy table, falling back to the native agent when
        /// blank. Then the state is initialized with the media, the cookie set, both clients reset,
        /// strategy values copied to the view client and the page requested with no-cache headers
        /// while the load watch starts. Nothing loads without media, strategies and a WebView.
        /// </summary>
        private void LoadMedia(MondoMedia media, CaldeNorState playerState, MondoStrategies strategies)
        {
            Android.Webkit.WebView webView = playerState.WebView;
            if ((media != null) && (playerState != null) && (strategies != null) && (webView != null))
            {
                PlayerStateLogDebug(playerState, "Loading MediaURL: " + media.MediaURL);
                PlayerStateLogDebug(playerState, "Loading ReferenceURL: " + media.ReferenceURL);
                string ua_string = string.Empty;
                PlayerStateLogDebug(playerState, "Media UserAgentStrategyIndex: " + media.Strategy.UserAgentStrategyIndex.ToString());
                if (media.Strategy.UserAgentStrategyIndex == (int)TelritroMediaUserAgentStrategy.PerVideo) //Per Video
                {
                    // The rewritten URL replaces MediaURL on the media object, so a later load of
                    // the same item starts from the rewritten form.
                    media.MediaURL = YouTubeVideoHelper.FinesseUrl(media.MediaURL);
                    ua_string = YouTubeVideoHelper.UserAgentStringFromUrl(media.MediaURL, mWebViewPlayerNativeUserAgentString );
                }
                else
                {
                    media.MediaURL = YouTubeVideoHelper.FinesseUrl( media.MediaURL );
                    ua_string = strategies.GetUserAgentString(media.Strategy.UserAgentStrategyIndex);
                    PlayerStateLogDebug(playerState, "Media UserAgentString from Strategy: " + ua_string);
                    if( string.IsNullOrWhiteSpace( ua_string ) )
                    {
                        ua_string = mWebViewPlayerNativeUserAgentString;
                        PlayerStateLogDebug(playerState, "User Device UserAgentString: " + ua_string);
                    }
                }
                // The state takes the media before the clients are reset, so the reset clients and
                // the cookie call work against the new item.
                playerState.InitializePlayerState(media);
                SetSessionCookie(playerState.WebView, media.MediaURL, strategies.SessionCookies);
                Dictionary<string, string> extraHeaders = new Dictionary<string, string>();
                extraHeaders.Add("Pragma", "no-cache");
                extraHeaders.Add("Cache-Control", "no-cache");
                WebViewClientPlayer viewClient = playerState.ViewClient;
                playerState.ChromeClient.Reset();
                viewClient.Reset();
                PlayerStateLogDebug(playerState, "UserAgentString: " + ua_string);
                // A blank agent leaves the WebView's current agent in place, which may be one set
                // for an earlier item.
                if (!string.IsNullOrWhiteSpace( ua_string ) )
                {
                    webView.Settings.UserAgentString = ua_string;
                }
                if (media.Strategy.HardwareAccelerationStrategy != 1) //None
                {
                    PlayerStateLogDebug(playerState, "Enable Hardware Acceleration");
                    webView.SetLayerType(LayerType.Hardware, null);
                }
                PlayerStateLogDebug(playerState, "WebView LayerType=" + webView.LayerType);

                viewClient.MinPageProgress = media.Strategy.PageLoadPercent;
                viewClient.MaxThumbnailLoadingProgress = media.Strategy.ThumbnailLoadPercent;
                viewClient.MouseClickStrategy = media.Strategy.MouseClickStrategyIndex;
                viewClient.VideoReadyStrategy = media.Strategy.VideoReadyStrategy;
                viewClient.VideoCleanUpStrategy = media.Strategy.VideoCleanUpStrategy;
                viewClient.FrameVideoStrategy = media.Strategy.FrameVideoStrategy;
                viewClient.VideoZoomStrategy = media.Strategy.VideoZoomStrategy;
                viewClient.RunJavascriptStrategy = media.Strategy.RunJavascriptStrategy;
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if (app != null)
                {
                    viewClient.AutoPlay = app.AutoPlayAllowed;
                }
                else
                {
                    viewClient.AutoPlay = false;
                }

                if (playerState.PreloadMode)
                {
                    MondoAndroidHelper.LogDebug(string.Format("======= Preloading {0}_{1} URL: {2}", media.ID, media.ParentID, media.MediaURL));
                }
                else {
                    MondoAndroidHelper.LogDebug(string.Format("======= Playing {0}_{1} URL: {2}", media.ID, media.ParentID, media.MediaURL));
                }
                PlayerStateLogDebug(playerState, "Web View loadUrl: " + media.MediaURL);
                viewClient.LoadingUrl = false;
                webView.LoadUrl(media.MediaURL,extraHeaders);
                viewClient.TimeLoadUrl = DateTime.Now;
                playerState.TimerLoadUrl.Start();

                PlayerStateLogDebug(playerState, "Web View loadUrl: " + media.MediaURL + " Done");
            }
        }

        /// <summary>
        /// Start time of the current item's load or promotion from the preloader; stays
        /// DateTime.MaxValue until the first one, which keeps AppTrackTiming silent until then.
        /// </summary>
        DateTime mDateTimePlayerStart = DateTime.MaxValue;
        /// <summary>
        /// Promotes the item already loaded in the player state after a swap. It marks the item as
        /// the app's current playing media, tells its view client to start the preloaded video with
        /// the current sound state, stamps the start time, and in a playing or waiting UiState
        /// shows the ad or info banner. It returns early when the player state or its media is
        /// null, and does nothing when video cannot play.
        /// </summary>
        private void StartPreloadMedia(CaldeNorApp app)
        {
            try
            {
                MondoAndroidHelper.LogDebug("StartPreloadMedia started");
                try
                {
                    if ((app != null) && (app.CanVideoPlay))
                    {
                        CaldeNorState playerState = app.PlayerStatePlayer;
                        if (app.PlayerStatePlayer == null)
                        {
                            MondoAndroidHelper.LogDebug("StartPreloadMedia PlayerStatePlayer = null");
                            return;
                        }
                        MondoMedia playingMedia = playerState.Media;
                        if (playingMedia == null)
                        {
                            MondoAndroidHelper.LogDebug("StartPreloadMedia Media = null");
                            return;
                        }
                        app.SetMediaAsCurrentPlayingMedia(playingMedia);
                        MondoAndroidHelper.LogDebug(string.Format("======= Playing {0}_{1} (Preloaded) URL: {2}", playingMedia.ID, playingMedia.ParentID, playingMedia.MediaURL));
                        if ((playerState != null) && (playerState.ViewClient != null))
                        {
                            playerState.ViewClient.StartPreloadVideo( MondoAndroidSoundHelper.HasSound );
                        }

                        mDateTimePlayerStart = DateTime.Now;
                        MondoAndroidHelper.LogDebug("StartPreloadMedia UiState = " + mWebViewClientGui.UiState.ToString());
                        // On the tag cloud or edit screen no banner is shown; the item still
                        // starts in the background.
                        if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing) ||
                            (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                            (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdMediaPageReady) ||
                            (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdReady))
                        {
                            if (playingMedia.IsAdMedia)
                            {
                                ShowUiStateAd();
                            }
                            else
                            {
                                ShowUiState2();
                            }
                        }
                    }
                }
                finally
                {
                    MondoAndroidHelper.LogDebug("StartPreloadMedia ended.");
                }
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.StartPreloadMedia", e1);
            }
        }

        /// <summary>
        /// Shows the busy animation with a caption, using Loading... for a blank one, and starts a
        /// 2000 ms timer that hides it after more than five ticks, once the player WebView reports
        /// progress above 0, or when UiState leaves WaitForPageReady and Playing. Example: with no
        /// other busy timer running, a page that never reports progress clears the animation on the
        /// sixth tick, about 12 seconds in.
        /// </summary>
        private void ShowAnimationUntilPageLoad(string animation_message, bool show_animation )
        {
            if (animation_message.Trim() == "")
            {
                animation_message = "Loading...";
            }

            RunOnUiThread(() =>
            {
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                mBusyAnimation.AnimationCaption = animation_message;
                mBusyAnimation.show_busy_animation(true, show_animation);
                // A new busy timer is created on every call, and an earlier one is not stopped
                // here. Each timer ticks every 2000 ms until its own condition ends it; the tick's
                // view work runs on the UI thread.
                mBusyTimer = new System.Timers.Timer();
                mBusyTimer.Interval = 2000;
                mBusyTimer.Enabled = false;
                mBusyTimer.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) => RunOnUiThread(() =>
                {
                    mBusyTimerCount++;
                    if( (mBusyTimerCount>5 ) 
                        || (app.PlayerStatePlayer.WebView.Progress>0) 
                        || ((mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.WaitForPageReady) 
                        && (mWebViewClientGui.UiState != (int)WebViewClientGuiControls.UIState.Playing)) 
                        )
                    {
                        mBusyAnimation.show_busy_animation( false );
                        ((System.Timers.Timer)sender).Stop();
                        mBusyTimerCount = 0;
                    }
                });
                mBusyTimer.Start();
            });
        }

        /// <summary>
        /// Loads the app's next preload item into the preloader on the UI thread. Items whose
        /// PreloadStrategy is 1 are not preloaded. An unplayable item, or one with a blank URL,
        /// which is first marked unplayable, makes the method call itself again to look for another
        /// item. Nothing happens when video cannot play.
        /// </summary>
        private void DoPreloadNextMedia(CaldeNorApp app, string where)
        {
            try
            {
                MondoAndroidHelper.LogDebug("DoPreloadNextMedia started: " + where);
                if ((app != null) && (app.CanVideoPlay))
                {
                    MondoMedia media = app.GetCurrentPreloadMedia();
                    if (media == null)
                    {
                        MondoAndroidHelper.LogDebug("Nothing to preload");
                    }
                    else if (media.Strategy.PreloadStrategy == 1)
                    {
                        MondoAndroidHelper.LogDebug("Media is configured to not preload");
                    }
                    else if (!media.MediaPlayable)
                    {
                        MondoAndroidHelper.LogDebug("DoPreloadNextMedia: next media unplayable");
                        DoPreloadNextMedia(app,"Load next media after unplayable media");
                    }
                    else if (string.IsNullOrWhiteSpace(media.MediaURL))
                    {
                        MondoAndroidHelper.LogDebug("DoPreloadNextMedia: next media has empty URL");
                        media.MediaPlayable = false;
                        DoPreloadNextMedia(app, "Load next media after empty URL");
                    }
                    else
                    {
                        // LoadMedia touches the WebView, so it is posted to the UI thread even
                        // when this method runs on a pool thread.
                        RunOnUiThread(() =>
                        {
                            LoadMedia(media, app.PlayerStatePreloader, app.Strategies);
                        });
                    }
                }
                MondoAndroidHelper.LogDebug("DoPreloadNextMedia ended.");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.DoPreloadNextMedia", e1);
            }
        }

        /// <summary>
        /// On the UI thread, hides the message screen for a playing state and unloads the state
        /// with loadNextVideo set, so the view goes on through WebViewLoadNextVideo. The state's
        /// own PreloadMode decides whether the message is hidden.
        /// </summary>
        private void DoUnloadCurrentMedia(CaldeNorState playerState, bool isPreloader)
        {
            if (playerState != null)
            {
                RunOnUiThread(() =>
                {
                    MondoAndroidHelper.LogDebug("DoUnloadCurrentMedia started");
                    if (!playerState.PreloadMode)
                    {
                        mLayoutMessageScreen.HideMessage();
                    }
                    UnloadWebView(playerState, false, true);
                    MondoAndroidHelper.LogDebug("DoUnloadCurrentMedia ended");
                });
            }
        }

        /// <summary>
        /// Plays the app's current item in the player. Unplayable or deselected items advance
        /// through PlayNextMedia; a blank URL marks the item unplayable and then advances, or for
        /// QA lists goes through AfterUnplayableQAVideoFound. A good item is loaded on the UI
        /// thread, its start time stamped and, in a playing or waiting UiState, the ad or info
        /// banner shown. When video cannot play, both banners are hidden and the app's reason shown
        /// on the message screen.
        /// </summary>
        private void DoPlayCurrentMedia(CaldeNorApp app)
        {
            try
            {
                MondoAndroidHelper.LogDebug("DoPlayCurrentMedia started UIState = " + mWebViewClientGui.UiState.ToString() );
                if ((app != null) && (app.CanVideoPlay))
                {
                    MondoMedia media = app.GetCurrentPlayingMedia();
                    if (media == null)
                    {
                        MondoAndroidHelper.LogDebug("Nothing to play");
                    }
                    else if( !media.MediaPlayable )
                    {
                        PlayNextMedia("DoPlayCurrentMedia: current media unplayable");
                    }
                    else if (media.Deselected )
                    {
                        PlayNextMedia("DoPlayCurrentMedia: current media deselected");
                    }
                    else if( string.IsNullOrWhiteSpace( media.MediaURL ) )
                    {
                        media.MediaPlayable = false;
                        if( app.IsQAList )
                        {
                            AfterUnplayableQAVideoFound(null);
                        }
                        else
                        {
                            PlayNextMedia("DoPlayCurrentMedia: current media has empty URL");
                        }
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            LoadMedia(media, app.PlayerStatePlayer, app.Strategies);
                            mDateTimePlayerStart = DateTime.Now;
                            if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.Playing) ||
                                (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForPageReady) ||
                                (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdMediaPageReady) ||
                                (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.WaitForAdReady))
                            {
                                if (media.IsAdMedia)
                                {
                                    ShowUiStateAd();
                                }
                                else
                                {
                                    ShowUiState2();
                                }
                            }
                        });
                    }
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        string sCaption = app.ReasonVideoCannotPlay;
                        MondoAndroidHelper.LogDebug("Video Cannot play: " + sCaption + " UI State=" + mWebViewClientGui.UiState.ToString() );
                        DoHideLayoutUiState2();
                        DoHideLayoutUiStateAd();
                        mLayoutMessageScreen.ShowMessage(sCaption);
                    });
                }
                MondoAndroidHelper.LogDebug("DoPlayCurrentMedia ended.");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.DoPlayCurrentMedia", e1);
            }
        }
        /// <summary>
        /// Ends playback when the list is exhausted: both states are reset and their WebViews
        /// blanked without loading, the busy animation and banners are hidden and the
        /// no-more-to-play message from the string resources is shown.
        /// </summary>
        private void NoMoreMediaToPlay()
        {
            RunOnUiThread(() =>
            {
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if (app != null)
                {
                    app.PlayerState1.ResetEverything();
                    UnloadWebView(app.PlayerState1, false, false );
                    app.PlayerState2.ResetEverything();
                    UnloadWebView(app.PlayerState2, false, false );
                }
                mBusyAnimation.show_busy_animation(false);
                DoHideLayoutUiState2();
                DoHideLayoutUiStateAd();
                mLayoutMessageScreen.ShowMessage(GetString(Resource.String.prompt_No_more_to_play_message));
            });
        }

        /// <summary>
        /// Returns to playback and unloads both views only when the app accepts the selected item,
        /// so the player plays it and the preloader loads the following one after its delay.
        /// </summary>
        public void PlaySelectedMedia()
        {
            try
            {
                MondoAndroidHelper.LogDebug("PlaySelectedMedia started");
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                if( app.GoToSelectedMedia( app.PlayerStatePlayer ) )
                {
                    HideUiState5_6_7();
                    DoUnloadCurrentMedia(app.PlayerStatePlayer, false);
                    DoUnloadCurrentMedia(app.PlayerStatePreloader, true);
                }
                MondoAndroidHelper.LogDebug("PlaySelectedMedia ended");
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.PlaySelectedMedia", e1);
            }
        }
        /// <summary>
        /// Advances playback on the UI thread. When the preloader holds an item that is not
        /// deselected and whose PreloadStrategy is not 1, the app swaps the player and preloader,
        /// the preloader state after the swap is unloaded so it schedules its next preload, and
        /// StartPreloadMedia promotes the player. Otherwise the app moves to the next item: on
        /// success the player reloads with it and the preload follows 5000 ms later; with no next
        /// item, NoMoreMediaToPlay clears both views.
        /// </summary>
        private void DoPlayNextMedia(string where)
        {
            try
            {
                RunOnUiThread(async () =>
                {
                    MondoAndroidHelper.LogDebug("PlayNextMedia from " + where);
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    app.TrackEvent("PlayerActivity", "GoNext", where);

                    MondoMedia media = app.PlayerStatePreloader.Media;
                    if ((media != null) && (!media.Deselected) && (media.Strategy.PreloadStrategy != 1))
                    {
                        MondoAndroidHelper.LogDebug("Swapping the player and preloader");
                        app.SwapPlayerPreloader(this);
                        this.mLayoutPlayer.Invalidate();
                        DoUnloadCurrentMedia(app.PlayerStatePreloader, true);
                        StartPreloadMedia( app );
                    }
                    else
                    {
                        MondoAndroidHelper.LogDebug("Preloader is not ready");
                        if (await app.GoToNextMedia(app.PlayerStatePlayer) )
                        {
                            MondoAndroidHelper.LogDebug("Loading next video in the Player, next after next in the Preloader");

                            DoUnloadCurrentMedia(app.PlayerStatePlayer, false);
                            mTimerDelayedPreload.Start();
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("No more video to play");
                            NoMoreMediaToPlay();
                        }
                    }
                });
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.PlayNextMedia", e1);
            }
        }
        /// <summary>
        /// Entry point for advancing. On the tag cloud or edit screen the advance is handed to
        /// mTimerDelayedPlayNextMedia, which checks every second until those screens close, with a
        /// later deferral replacing the saved caller tag. In every case the Loading Next Video...
        /// busy animation starts at once.
        /// </summary>
        private void PlayNextMedia(string where)
        {
            if ((mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.SelectTag) || (mWebViewClientGui.UiState == (int)WebViewClientGuiControls.UIState.EditScreen))
            {
                mDelayedPlayNextMediaMessage = where;
                mTimerDelayedPlayNextMedia.Start();
            }
            else
            {
                DoPlayNextMedia(where);
            }
            ShowAnimationUntilPageLoad("Loading Next Video...", true);
        }

        /// <summary>
        /// Unlike PlayNextMedia there is no deferral and no swap: on success the player reloads
        /// with the previous item and the preload starts after its 5000 ms delay; with no previous
        /// item, NoMoreMediaToPlay shows the end message.
        /// </summary>
        private void PlayPrevMedia(string where)
        {
            try
            {
                RunOnUiThread(() =>
                {
                    MondoAndroidHelper.LogDebug("PlayPrevMedia from " + where);
                    CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                    app.TrackEvent("PlayerActivity", "GoPrev", where);
                    if (app.GoToPreviousMedia(app.PlayerStatePlayer))
                    {
                        ShowAnimationUntilPageLoad("Loading Previous Video...", true);
                        DoUnloadCurrentMedia(app.PlayerStatePlayer, false);
                        mTimerDelayedPreload.Start();
                    }
                    else
                    {
                        NoMoreMediaToPlay();
                    }
                });
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.PlayPrevMedia", e1);
            }
        }

        /// <summary>
        /// Flips the app's sound flag and mutes when sound is now off. Example: SoundOn true
        /// becomes false and SetMuted(true) is called; a second toggle restores both.
        /// </summary>
        private void ToggleMediaMute()
        {
            try
            {
                CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;
                app.SoundOn = !app.SoundOn;
                MondoAndroidSoundHelper.SetMuted(!app.SoundOn);
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("PlayerActivity.ToggleMediaMute", e1);
            }
        }
        public void RefreshPlayerLayout()
        {
            mLayoutPlayer.Invalidate();
        }

        /// <summary>
        /// Downloads the bytes with WebClient and decodes them into a Bitmap. A cancelled or failed
        /// download is logged and gives null, and so do bytes that BitmapFactory cannot decode.
        /// </summary>
        private async Task<Android.Graphics.Bitmap> DownloadImageAsync(string url)
        {
            System.Net.WebClient webClient = new System.Net.WebClient();
            System.Uri uri = new System.Uri(url);
            byte[] byteArrayOfImage = null;
            try
            {
                byteArrayOfImage = await webClient.DownloadDataTaskAsync(url);
            }
            catch (System.Threading.Tasks.TaskCanceledException e1)
            {
                MondoAndroidHelper.LogDebug("Task Canceled");
                return null;
            }
            catch (Exception e1)
            {
                MondoAndroidHelper.LogException("DownloadImageAsync", e1);
                return null;
            }
            return await Android.Graphics.BitmapFactory.DecodeByteArrayAsync(byteArrayOfImage, 0, byteArrayOfImage.Length);
        }

        /// <summary>
        /// Clears the ad image at once so an earlier ad's image is not shown, then fills it when
        /// the thumbnail download for this ad id finishes; the continuation posts to the UI thread
        /// and sets null when the download gave nothing.
        /// </summary>
        private void DownloadAndShowTargetImage(MondoMedia media)
        {
            if ((media != null) && (media.IsAdMedia))
            {
                ImageButton imgBtn = FindViewById<ImageButton>(Resource.Id.ad_target_image);
                imgBtn.SetImageBitmap(null);
                imgBtn.Invalidate();
                if (imgBtn != null)
                {
                    string url = "http://www.media-ads.example/cgi-bin/media_thumbnail.cgi?ad_id=" + media.AdID;
                    DownloadImageAsync(url).ContinueWith((Task<Android.Graphics.Bitmap> continuation) =>
                    {
                        RunOnUiThread(() =>
                        {
                            imgBtn.SetImageBitmap(continuation.Result);
                            imgBtn.Invalidate();
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Acts only in the foreground. When video can no longer play, the app's reason is shown on
        /// the message screen and remembered; once playback is possible again, the message is
        /// hidden, but only if this handler was the one that showed it.
        /// </summary>
        void WifiStatusChanged(object sender, EventArgs e)
        {
            if (PlayerInForeground)
            {
                RunOnUiThread(() =>
                {
                    CaldeNorApp app = Android.App.Application.Context as CaldeNorApp;
                    bool can_play = app.CanVideoPlay;
                    if (!can_play)
                    {
                        mLayoutMessageScreen.ShowMessage(app.ReasonVideoCannotPlay);
                        mShowingWifiDisconnected = true;
                    }
                    else
                    {
                        if ((can_play) && (mShowingWifiDisconnected))
                        {
                            mLayoutMessageScreen.HideMessage(true);
                            mShowingWifiDisconnected = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Set by OnPause and OnStop when an ad is dropped on leaving the screen;
        /// mShowingWifiDisconnected records that the network message is up.
        /// </summary>
        bool mPlayNextMediaOnResume = false;
        bool mShowingWifiDisconnected = false;
        /// <summary>
        /// Static with private setters, so only this class writes them while other code reads them
        /// without an instance. Timer callbacks check PlayerInForeground and skip their work while
        /// it is false.
        /// </summary>
        public static bool PlayerInForeground { get; private set; }
        public static bool PlayerStopped { get; private set; }

        /// <summary>
        /// Filled from the launching or new intent; OnResume runs a search when the term is
        /// non-empty and then clears both, and the id also travels with GUI searches to
        /// ManualSearch.
        /// </summary>
        string mNotificationSearchTerm = string.Empty;
        string mNotificationSearchId = string.Empty;

    }
}
