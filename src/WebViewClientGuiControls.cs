/*
 * Sits between the player's UI panels and the code that hosts them. It holds the current screen
 * and the UiState code, hands drawing to a TelritroCarousel and an AlvoRoCloud helper, and turns
 * user actions into events for subscribers. Most actions follow one pattern: request an
 * orientation (ChangeOrientation only logs), call into a helper, then assign UiState, whose setter
 * records a tracker screen name. Network calls reach the service's scripts with the registration
 * key from the application object, either synchronously through MondoHTTPRequest or asynchronously
 * through HttpClient. Swipes slide a curtain view across the screen and move to the next or
 * previous media when the animation ends, at most once per five seconds. CloseUI is the shared
 * exit: it resets the screen, stops the timeout timer and raises OnPageClosing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Net;
using Android.Graphics;
using Android.Util;
using Android.Hardware;
using Android.Speech;
using Android.Preferences;
using Android.Provider;
using System.Net;
using System.Web;
using Android.Runtime;
using System.Net.Http;
using Stream = System.IO.Stream;
using Newtonsoft.Json;
using Android.Animation;

using Android.Net.Http;

namespace ElbeRel
{
    class WebViewClientGuiControls : WebViewClient
    {
        /// <summary>
        /// The cast runs when the object is constructed, so Application.Context must already be a
        /// CaldeNorApp. The registration key, media list and playback calls used below all come
        /// through this object.
        /// </summary>
        CaldeNorApp mContext = (CaldeNorApp)Application.Context;
        /// <summary>
        /// Kind of interaction that send_interaction is waiting to report. Only 2 (sent as "share")
        /// and 3 (sent as "buffer") make it post anything, and it resets the field to 0 afterwards.
        /// </summary>
        public int interaction_finish = 0;
        /// <summary>
        /// GetBufferKey and GetSpredfastKey fill these two keys with the URL-decoded token. A key
        /// keeps its previous value when the server returns nothing, returns markup, or the request
        /// throws.
        /// </summary>
        public String BufferKey = "";
        public String SpredfastKey = "";
        public int sort_by_date = 0;
        public int include_previously_posted = 0;
        /// <summary>
        /// Media ids collected for the next interaction post and joined with commas into its
        /// "deselect" field. send_interaction swaps in a new empty list once the request text is
        /// built.
        /// </summary>
        public List<string> interaction_deselect = new List<string>();
        /// <summary>
        /// Value written into the "share" or "buffer" field of the interaction JSON. It is reset to
        /// empty after each send.
        /// </summary>
        public string interaction_object = "";
        /// <summary>
        /// Which panel is showing. BackPressed switches on it to decide where the back key leads,
        /// and CloseUI sets it back to player.
        /// </summary>
        public enum player_screens { player,
                                     alerts,
                                     bulkedit,
                                     bulkeditedit,
                                     changeemail,
                                     carousel,
                                     options,
                                     submiturl,
                                     tagcloud };
        public player_screens mCurrentScreen;
        /// <summary>
        /// Numeric codes that UiState stores as plain ints. Some numbers, such as 4, have no name
        /// here; assigning one is stored but sets no tracker screen.
        /// </summary>
        public enum UIState { WaitForPageReady = 2, Playing = 3, FullPageView = 5, EditScreen = 6, SelectTag = 7, WaitForAdMediaPageReady = 8, WaitForAdReady = 9 };

        /// <summary>
        /// OnSearchTermChanged and OnMediaSelectedChanged are invoked directly. Every other event
        /// raised in this class is checked for null first, so those can be left without
        /// subscribers.
        /// </summary>
        public event EventHandler OnPageClosing;
        public event EventHandler OnCurrentMediaChanged;
        public event EventHandler<EventArgsSelection> OnMediaSelectedChanged;
        public event EventHandler OnDomModeStarted;
        public event EventHandler<EventArgsUI> OnSearchTermChanged;
        public event EventHandler<EventArgsOrientation> OnSetOrientation;
        public event EventHandler OnGoPrevMedia;
        public event EventHandler OnGoNextMedia;
        public event EventHandler OnToggleMediaMute;
        public event EventHandler OnGetMoreMediaList;
        public event EventHandler OnSaveOptions;
        public event EventHandler OnClearHistory;
        public event EventHandler OnUpdateUITimeout;
        public event EventHandler OnUITimeoutTimerStart;
        public event EventHandler OnUITimeoutTimerStop;
        public event EventHandler OnOpenBilling;
        public event EventHandler OnCloseEditPanel;
        /// <summary>
        /// DoSearch sets this to the alert id of the most recent search.
        /// </summary>
        public String mNotificationAlertId = String.Empty;
        public String mNotificationAlertTitle = String.Empty;
        /// <summary>
        /// Kept as an int so that callers such as OpenTagCloud and BackPressed can pass a state
        /// code straight through.
        /// </summary>
        public int UiState
        {
            get
            {
                return this.mUiState;
            }
            set
            {
                // Assigning the value it already holds does nothing: the log line, tracker screen
                // name and orientation request only happen on a real change.
                if (mUiState != value)
                {

                    MondoAndroidHelper.LogDebug("UiState set to " + value.ToString());
                    mUiState = value;

                    // Each named state sets a tracker screen name. WaitForPageReady, Playing and
                    // FullPageView also request sensor-driven landscape; the edit, tag and ad
                    // states leave orientation alone.
                    switch (mUiState)
                    {
                        // Here the orientation request sits inside the null check, unlike Playing
                        // and FullPageView. It is therefore skipped when the application object is
                        // missing.
                        case (int)UIState.WaitForPageReady:
                            if (mContext != null)
                            {

                                mContext.SetTrackerScreenName("PlayerPrompt");
                                ChangeOrientation(OrientationHelper.orientation_settings.Landscape_variable, ScreenOrientation.Sensor);
                            }
                            break;
                        case (int)UIState.Playing:
                            if (mContext != null)
                            {
                                mContext.SetTrackerScreenName("PlayerScreen");
                            }
                            ChangeOrientation(OrientationHelper.orientation_settings.Landscape_variable, ScreenOrientation.Sensor);
                            break;
                        case (int)UIState.FullPageView:
                            if (mContext != null) {
                                mContext.SetTrackerScreenName("ControlScreen");
                            }
                            ChangeOrientation(OrientationHelper.orientation_settings.Landscape_variable, ScreenOrientation.Sensor);
                            break;
                        case (int)UIState.EditScreen:
                            if (mContext != null)
                            {
                                mContext.SetTrackerScreenName("UiSearchScreen");
                            }
                            break;
                        case (int)UIState.SelectTag:
                            if (mContext != null)
                            {
                                mContext.SetTrackerScreenName("InitialTagCloud");
                            }
                            break;
                        case (int)UIState.WaitForAdMediaPageReady:
                            if (mContext != null)
                            {
                                mContext.SetTrackerScreenName("AdPrompt");
                            }
                            break;
                        case (int)UIState.WaitForAdReady:

                            if (mContext != null)
                            {
                                mContext.SetTrackerScreenName("AdPlayer");
                            }
                            break;

                    }
                }
            }
            
        }

        /// <summary>
        /// Comma-separated flag string built by SaveOptions, for OnSaveOptions subscribers to read.
        /// </summary>
        public string UiOptions
        {
            get;
            set;
        }

        public DateTime TimeLoadUrl {
            get;
            set;
        }

        public bool LoadingUrl {
            get;
            set;
        }

        public String mCurrentSearchTerm = String.Empty;

        /// <summary>
        /// Minimum number of seconds between accepted swipes. The check is strictly greater, so a
        /// second swipe exactly 5.0 seconds later is still rejected.
        /// </summary>
        const int swipe_timeout = 5;
        /// <summary>
        /// Starting at MinValue makes the first swipe pass the interval check, because its distance
        /// from now is enormous.
        /// </summary>
        private DateTime mLastSwipe = DateTime.MinValue;

        /// <summary>
        /// Backing field for UiState. It is zero until the first assignment, and BackPressed reads
        /// it directly.
        /// </summary>
        private int mUiState;

        private TelritroCarousel carousel;
        private AlvoRoCloud tag_cloud;

        /// <summary>
        /// Creates the carousel and tag-cloud helpers that the Open, Redraw and Close methods
        /// delegate to.
        /// </summary>
        public WebViewClientGuiControls()
        {
            if (carousel == null)
            {
                carousel = new TelritroCarousel();
            }
            if (tag_cloud == null)
            {
                tag_cloud = new AlvoRoCloud();
            }
        }

        /// <summary>
        /// Draws the carousel into the given view, restarts the UI timeout for that view, then
        /// moves to FullPageView. Through the UiState setter that also logs a landscape request.
        /// </summary>
        public void OpenCarousel(View webView)
        {
            carousel.DrawCarousel(this, webView);
            updateUITimeout(webView);
            UiState = (int)UIState.FullPageView;
        }

        public void initializeTagCloud(View view)
        {
            tag_cloud.initializeTagCloud(this, view);
        }

        public void LoadSaveApprovedPosts()
        {
            tag_cloud.LoadSaveApprovedPosts();
        }

        /// <summary>
        /// The helper draws first and UiState is assigned afterwards, so tracking follows the
        /// drawing. State is any UIState code: for example, 7 sets the InitialTagCloud tracker
        /// screen.
        /// </summary>
        public void OpenTagCloud(View webView, int state)
        {
            tag_cloud.OpenTagCloud(this, webView, state);
            UiState = state;
        }

        public void RedrawTagCloud()
        {
            tag_cloud.RedrawTagCloud();
        }

        /// <summary>
        /// Portrait is requested before the panel opens; the later FullPageView assignment then
        /// requests landscape, so the log shows both requests in that order.
        /// </summary>
        public void OpenEditPanel()
        {
            ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
            tag_cloud.OpenEditPanel();
            UiState = (int)UIState.FullPageView;
        }

        /// <summary>
        /// When the tag cloud's current_post_id is an empty string, a new edit screen opens for
        /// alert_id. Otherwise the post already being edited is reopened. Either way the state ends
        /// at FullPageView.
        /// </summary>
        public void OpenEditScreen(View webView, int state, String alert_id)
        {
            ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
            if (tag_cloud.current_post_id == ""){
                tag_cloud.OpenEditScreen(this, webView, alert_id, false);                
                
            } else {
                tag_cloud.ReopenEditScreen(false);
            }
            UiState = (int)UIState.FullPageView;
        }

        public void CloseEditScreen()
        {
        }

        /// <summary>
        /// Same sequence as OpenEditScreen, but it always opens the approved-posts editor.
        /// </summary>
        public void OpenEditScreenApproved(View webView) {
            ChangeOrientation(OrientationHelper.orientation_settings.Portrait_variable, ScreenOrientation.Sensor);
            tag_cloud.OpenEditScreenApproved();
            UiState = (int)UIState.FullPageView;
        } 

        /// <summary>
        /// Shared exit path for PlayMediaByID, PlayCurrentMedia, StartDomMode and BackPressed. The
        /// timeout timer is stopped and the carousel is told it is closing before OnPageClosing
        /// lets subscribers tear the page down.
        /// </summary>
        public void CloseUI()
        {
            mCurrentScreen = player_screens.player;

            UITimeoutTimerStop();

            carousel.BeforeCloseCarousel();

            if (OnPageClosing != null)
            {
                OnPageClosing(this, null);
            }
        }

        /// <summary>
        /// The tapped view, not this object, is passed as the event sender.
        /// </summary>
        public void toggleMute(View view)
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel toggleMute");
            if (OnToggleMediaMute != null)
            {
                OnToggleMediaMute(view, null);
            }
        }

        /// <summary>
        /// A view whose Id is -1 (View.NoId, no id assigned) does not reset the timeout. Any view
        /// with an id is forwarded as the sender of OnUpdateUITimeout.
        /// </summary>
        public void updateUITimeout(View view)
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel updateUITimout " + view.Id);
            if (view.Id != -1)
            {
                if (OnUpdateUITimeout != null)
                {
                    OnUpdateUITimeout(view, null);
                }
            }
        }

        /// <summary>
        /// Starting and stopping the timer is left to subscribers of OnUITimeoutTimerStart and
        /// OnUITimeoutTimerStop. Both events are raised with a null sender.
        /// </summary>
        public void UITimeoutTimerStart()
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel UITimeoutTimerStart");
            if (OnUITimeoutTimerStart != null)
            {
                OnUITimeoutTimerStart(null, null);
            }
        }

        public void UITimeoutTimerStop()
        {
            MondoAndroidHelper.LogDebug("TelritroCarousel UITimeoutTimerStop");
            if (OnUITimeoutTimerStop != null)
            {
                OnUITimeoutTimerStop(null, null);
            }
        }

        /// <summary>
        /// Refreshes the carousel contents. A failure inside the refresh is logged and swallowed,
        /// so the caller carries on.
        /// </summary>
        public void UpdateObjectList(View view)
        {
            try
            {
                carousel.UpdateCarousel();
            } 
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("WebViewClientGuiControls.UpdateObjectList", ex);
            }
        }

        /// <summary>
        /// Builds UiOptions as seven 0/1 flags, each followed by a comma, in fixed order: hide
        /// mute, share, hide big row, hide small row, keywords on list, picture on list, then a
        /// constant. The share flag is the inverse of its checkbox. With nothing checked the result
        /// is "0,1,0,0,0,0,0,"; with only hide-share checked it is "0,0,0,0,0,0,0,".
        /// </summary>
        public void SaveOptions(Activity parentActivity)
        {
            StringBuilder strUiOptions = new StringBuilder();
            // Each checkbox must exist in the parent activity's layout; if FindViewById returns
            // null, reading Checked throws.
            if (parentActivity.FindViewById<CheckBox>(Resource.Id.UIoptionHideMute).Checked)
            {
                strUiOptions.Append("1,");
            }
            else
            {
                strUiOptions.Append("0,");
            }

            if (parentActivity.FindViewById<CheckBox>(Resource.Id.UIoptionHideShare).Checked)
            {
                strUiOptions.Append("0,");
            }
            else
            {
                strUiOptions.Append("1,");
            }

            if (parentActivity.FindViewById<CheckBox>(Resource.Id.UIoptionHideBigRow).Checked)
            {
                strUiOptions.Append("1,");
            }
            else
            {
                strUiOptions.Append("0,");
            }

            if (parentActivity.FindViewById<CheckBox>(Resource.Id.UIoptionHideSmallRow).Checked)
            {
                strUiOptions.Append("1,");
            }
            else
            {
                strUiOptions.Append("0,");
            }

            if (parentActivity.FindViewById<CheckBox>(Resource.Id.UIoptionKeywordsOnList).Checked)
            {
                strUiOptions.Append("1,");
            }
            else
            {
                strUiOptions.Append("0,");
            }

            if (parentActivity.FindViewById<CheckBox>(Resource.Id.UIoptionPicOnList).Checked)
            {
                strUiOptions.Append("1,");
            }
            else
            {
                strUiOptions.Append("0,");
            }

            // The seventh field is always written as 0.
            strUiOptions.Append("0,");

            UiOptions = strUiOptions.ToString();

            // UiOptions is assigned before the event so that subscribers read the new string.
            if (OnSaveOptions != null)
            {
                OnSaveOptions(this, null);
            }
        }

        /// <summary>
        /// Reads the cached subscription flag from the app's private preferences file. It returns
        /// false when the key has never been written.
        /// </summary>
        public bool CheckSubscription()
        {
            return Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetBoolean("isAccountSubscribed", false);
        }

        /// <summary>
        /// OpenBilling, ClearHistory, GetMoreMediaList and CloseEditPanel only relay to their
        /// events with this object as sender. The actual work happens in the subscribers.
        /// </summary>
        public void OpenBilling()
        {
            if (OnOpenBilling != null)
            {
                OnOpenBilling(this, null);
            }
        }

        public void ClearHistory()
        {
            if (OnClearHistory != null)
            {
                OnClearHistory(this, null);
            }
        }

        public void GetMoreMediaList()
        {
            if (OnGetMoreMediaList != null) {
                OnGetMoreMediaList(this, null);
            }
        }

        public void CloseEditPanel()
        {
            if (OnCloseEditPanel != null)
            {
                OnCloseEditPanel(this, null);
            }
        }

        /// <summary>
        /// Synchronous form POST that asks the media list script for a share id. A null or empty
        /// reply comes back as an empty string, so callers only need to test for "".
        /// </summary>
        public string GetShareID(string media_id)
        {
            MondoAndroidHelper.LogDebug("GetShareID:" + media_id);

            string url = "https://www.caldenor.example/cgi-bin/media_list.cgi";
            string regKey = mContext.RegistrationKey;
            string postData = "id=" + regKey + "&get_share=" + media_id;

            MondoHTTPRequest telritroHTTPRequest = new MondoHTTPRequest();
            string response = telritroHTTPRequest.SendHTTPPost(url, postData);

            MondoAndroidHelper.LogDebug("URL:" + url);
            MondoAndroidHelper.LogDebug("Repsonse:" + response);

            if (!String.IsNullOrEmpty(response))
            {
                return response;
            }

            return "";
        }

        /// <summary>
        /// Asynchronous counterpart of GetShareID that also opens the share sheet; a null media
        /// does nothing. Because the method is async void nothing can await it, and the try/catch
        /// logs network and read errors instead of letting them escape.
        /// </summary>
        public async void GoToShare(MondoMedia media)
        {
            try
            {
                if (media != null)
                {
                    string url = "https://www.caldenor.example/cgi-bin/media_list.cgi";

                    string media_id = media.ID;
                    string regKey = mContext.RegistrationKey;

                    using HttpClient httpClient = new HttpClient();
                    // FormUrlEncodedContent encodes the registration key and media id as form
                    // fields.
                    var values = new Dictionary<string, string>{
                        { "id", regKey },
                        { "get_share", media_id }
                    };

                    FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                    using HttpResponseMessage response = await httpClient.PostAsync(url, content);
                    Stream responseStream = await response.Content.ReadAsStreamAsync();

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        string responseString = await reader.ReadToEndAsync();

                        // A reply of a single dash means the server had no share id. Any other
                        // text is taken as the id and appended after the underscore in the share
                        // address: a reply of abc123 ends the shared text with "_abc123".
                        if (responseString == "-")
                        {
                            Android.Util.Log.Info("CaldeNor", "Error fetching shareID");
                        }
                        else
                        {
                            Android.Util.Log.Info("CaldeNor", "shareID = " + responseString);

                            String shareUrl = "http://caldenor.example/_" + responseString;

                            Intent sendIntent = new Intent(Intent.ActionSend);

                            sendIntent.SetType("text/plain");
                            sendIntent.PutExtra(Intent.ExtraText, shareUrl);

                            // The chooser is started from the application context, which is not an
                            // activity, so Android requires the NewTask flag.
                            Intent chooser = Intent.CreateChooser(sendIntent, "Share this Video");

                            chooser.AddFlags(ActivityFlags.NewTask);
                            mContext.StartActivity(chooser);
                        }
                    }

                }
            } catch (Exception ex)
            {
                MondoAndroidHelper.LogException("WebViewClientGuiControls.GoToShare", ex);
            }
        }

        /// <summary>
        /// Fetches the Buffer token with a GET that carries the registration key. A reply that
        /// starts with "&lt;" after trimming is treated as markup rather than a token and leaves
        /// BufferKey unchanged. An empty reply or an exception also leaves it unchanged.
        /// </summary>
        public void GetBufferKey()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.GetBufferKey");
            try
            {
                string url = "https://www.caldenor.example/bufferapp.php";
                url = url + "?get_token=1&regKey=" + mContext.RegistrationKey;

                MondoHTTPRequest telritroHTTPRequest = new MondoHTTPRequest();
                string response = telritroHTTPRequest.SendHTTPGet(url);

                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Repsonse length:" + (response == null ? 0 : response.Length));

                if (!String.IsNullOrEmpty(response) && !response.Trim().StartsWith("<"))
                {
                    BufferKey = HttpUtility.UrlDecode(response);
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("TelritroCarousel.GetBufferKey", ex);
            }
        }

        /// <summary>
        /// Shows a toast at the top centre, then opens the authorization page in a browser via
        /// ACTION_VIEW. Nothing is read back here; GetBufferKey requests the token separately.
        /// </summary>
        public void BufferAuthorize()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.BufferAuthorize");
            Toast toast = Toast.MakeText(Application.Context, "Starting Buffer Authorization, please return to CaldeNor when complete", ToastLength.Long);
            toast.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
            toast.Show();
            try
            {
                MondoAndroidHelper.LogDebug("Buffer Authorize Start");
                var uri = Android.Net.Uri.Parse("https://www.caldenor.example/bufferapp.php?regKey=" + mContext.RegistrationKey);
                MondoAndroidHelper.LogDebug("Launch Browser session for " + uri.ToString());
                Intent launchAuthorizeApp = new Intent(Intent.ActionView, uri);
                // NewTask is needed because the intent is started from the application context
                // rather than from an activity.
                launchAuthorizeApp.AddFlags(ActivityFlags.NewTask);
                mContext.StartActivity(launchAuthorizeApp);
                MondoAndroidHelper.LogDebug("Buffer Authorize ended");
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("AlvoRoCloud.BufferAuthorize", ex);
            }
        }

        /// <summary>
        /// Same flow as GetBufferKey against the Spredfast script: an empty reply, markup or an
        /// exception keeps the old SpredfastKey.
        /// </summary>
        public void GetSpredfastKey()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.GetSpredfastKey");
            try
            {
                string url = "https://www.caldenor.example/spredfastapp.php";
                url = url + "?get_token=1&regKey=" + mContext.RegistrationKey;

                MondoHTTPRequest telritroHTTPRequest = new MondoHTTPRequest();
                string response = telritroHTTPRequest.SendHTTPGet(url);

                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Repsonse length:" + (response == null ? 0 : response.Length));

                if (!String.IsNullOrEmpty(response) && !response.Trim().StartsWith("<"))
                {
                    SpredfastKey = HttpUtility.UrlDecode(response);
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("TelritroCarousel.GetSpredfastKey", ex);
            }
        }

        /// <summary>
        /// Mirror of BufferAuthorize for the Spredfast page, including the NewTask flag needed to
        /// start from the application context.
        /// </summary>
        public void SpredfastAuthorize()
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.SpredfastAuthorize");
            Toast toast = Toast.MakeText(Application.Context, "Starting Spredfast Authorization, please return to CaldeNor when complete", ToastLength.Long);
            toast.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
            toast.Show();
            try
            {
                MondoAndroidHelper.LogDebug("Spredfast Authorize Start");
                var uri = Android.Net.Uri.Parse("https://www.caldenor.example/spredfastapp.php?regKey=" + mContext.RegistrationKey);
                MondoAndroidHelper.LogDebug("Launch Browser session for " + uri.ToString());
                Intent launchAuthorizeApp = new Intent(Intent.ActionView, uri);
                launchAuthorizeApp.AddFlags(ActivityFlags.NewTask);
                mContext.StartActivity(launchAuthorizeApp);
                MondoAndroidHelper.LogDebug("Spredfast Authorize ended");
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("AlvoRoCloud.SpredfastAuthorize", ex);
            }
        }

        /// <summary>
        /// Posts the new address, URL-encoded, together with the registration key to the
        /// registration URL taken from resources. An empty reply or errorCode 1 shows the failure
        /// toast; any other errorCode counts as success and asks the user to confirm by email. A
        /// reply that is not valid JSON throws inside the try, is only logged, and shows no toast.
        /// </summary>
        public void ChangeEmailAddress(string email_address)
        {
            MondoAndroidHelper.LogDebug("AlvoRoCloud.ChangeEmailAddress");
            try
            {
                string url = Application.Context.Resources.GetString(Resource.String.web_url_register);
                string regKey = mContext.RegistrationKey;
                string postData = "regKey=" + regKey + "&change_email=" + System.Web.HttpUtility.UrlEncode(email_address);

                MondoHTTPRequest telritroHTTPRequest = new MondoHTTPRequest();
                string response = telritroHTTPRequest.SendHTTPPost(url, postData);

                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);

                if (String.IsNullOrEmpty(response))
                {
                    Toast toast = Toast.MakeText(Application.Context, "There was a problem changing your email.  Please try again later.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                    // Returning here skips the JSON parse of an empty reply.
                    return;
                }

                MondoRegistrationResult regResult = JsonConvert.DeserializeObject<MondoRegistrationResult>(response);

                if (regResult.errorCode == 1)
                {
                    Toast toast = Toast.MakeText(Application.Context, "There was a problem changing your email.  Please try again later.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                }
                else
                {
                    Toast toast = Toast.MakeText(Application.Context, "An email has been sent to " + email_address + ". Please click the link in the email to confirm your new address.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("AlvoRoCloud.ChangeEmailAddress", ex);
            }
        }

        public void StartDomMode()
        {
            try
            {
                // close UI screens
                CloseUI();

                // Subscribers get OnDomModeStarted only after CloseUI has raised OnPageClosing. An
                // exception from either handler is logged and not rethrown.
                if (OnDomModeStarted != null)
                {
                    OnDomModeStarted(this, null);
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("WebViewClientGuiControls.StartDomMode", ex);
            }
        }

        /// <summary>
        /// Order matters: the app switches media first, subscribers then hear that the current
        /// media changed, and only then is the UI closed. PlayCurrentMedia does the reverse and
        /// closes before notifying.
        /// </summary>
        public void PlayMediaByID(string MediaID)
        {
            mContext.PlayMediaByID(MediaID);

            MondoAndroidHelper.LogDebug("About to call OnCurrentMediaChanged");
            if (OnCurrentMediaChanged != null)
            {
                OnCurrentMediaChanged(this, null);
            }

            // close UI screens
            CloseUI();
        }

        /// <summary>
        /// Tweets held by the tag cloud are cleared before the new search is announced, and the
        /// alert id is also kept in mNotificationAlertId. OnSearchTermChanged is invoked directly,
        /// so it must have a subscriber before this is called.
        /// </summary>
        public void DoSearch(string search_terms, string alert_id, bool manual, int sort, int include)
        {
            tag_cloud.CleanTweets();

            EventArgsUI e = new EventArgsUI();
            e.SearchTerm = search_terms;
            e.ManualSearch = manual;
            e.AlertId = alert_id;
            mNotificationAlertId = alert_id;
            e.sort_by_date = sort;
            e.include_previously_posted = include;
            OnSearchTermChanged(this, e);
        }

        /// <summary>
        /// As in DoSearch, OnMediaSelectedChanged is invoked directly and needs a subscriber
        /// attached.
        /// </summary>
        public void ChangeSelected(int MediaID, bool Deselected)
        {
            EventArgsSelection e = new EventArgsSelection();
            e.MediaID = MediaID;
            e.Deselected = Deselected;
            OnMediaSelectedChanged(this, e);
        }

        /// <summary>
        /// Only logs the requested settings. Every orientation request in this class ends here, so
        /// none of them rotates the screen.
        /// </summary>
        public void ChangeOrientation(OrientationHelper.orientation_settings requested_orientation, ScreenOrientation screen_orientation)
        {
            MondoAndroidHelper.LogDebug("WebViewClientGuiControls.ChangeOrientation - " + requested_orientation + " - " + screen_orientation);
        }

        /// <summary>
        /// Reports a finished share or buffer interaction for the current media's search, building
        /// the JSON by string concatenation. With interaction_finish 2, interaction_object "77",
        /// deselected ids 5 and 9 and a SearchID of 12, the result is
        /// {"id":"12","share":"77","deselect":"5,9"}. The server reply is only logged.
        /// </summary>
        public async void send_interaction()
        {
            if ((interaction_finish == 2) || (interaction_finish == 3)) {
                if (interaction_deselect.Count!=0 || interaction_finish > 0) {
                    // GetCurrentPlayingMedia must return a media item here, because its SearchID
                    // becomes the request's id.
                    String request_json = "{\"id\":\"" + mContext.GetCurrentPlayingMedia().SearchID.ToString() + "\"";
                    if (interaction_finish == 1) {
                        String media_id = mContext.GetCurrentPlayingMedia().ID.ToString();
                        request_json += ",\"click\":\"" + interaction_object;
                        bool started = false;
                        for (int i = 0; i < mContext.mMediaList.MediaCount; i++) {
                            if (mContext.mMediaList.MediaItems[i].ID.ToString() == media_id)
                            {
                                
                                MondoAndroidHelper.LogDebug("TelritroCarousel interaction skip start " + mContext.mMediaList.MediaItems[i].ID.ToString());
                                started = true;
                            }
                            else if (mContext.mMediaList.MediaItems[i].ID.ToString() == interaction_object)
                            {
                                MondoAndroidHelper.LogDebug("TelritroCarousel interaction skip finish " + mContext.mMediaList.MediaItems[i].ID.ToString());
                                break;
                            }
                            else if (started)
                            {
                                MondoAndroidHelper.LogDebug("TelritroCarousel interaction skip add " + mContext.mMediaList.MediaItems[i].ID.ToString());
                                request_json += "," + mContext.mMediaList.MediaItems[i].ID.ToString();
                            }
                        }
                        request_json += "\"";
                    }
                    else if (interaction_finish == 2) {
                        request_json += ",\"share\":\"" + interaction_object + "\"";
                    }
                    else if (interaction_finish ==3) {
                        request_json += ",\"buffer\":\"" + interaction_object + "\"";
                    }

                    // When nothing was deselected, the deselect field is left out entirely.
                    if (interaction_deselect.Count > 0) {
                        request_json += ",\"deselect\":\"" + String.Join(",", interaction_deselect.ToArray()) + "\"";
                    }

                    request_json += "}";
                    // The pending fields are reset before the post is awaited, so a new
                    // interaction can start collecting while the request is in flight.
                    interaction_deselect = new List<string>();
                    interaction_finish = 0;
                    interaction_object = "";
                    MondoAndroidHelper.LogDebug("TelritroCarousel Processing interaction " + request_json);
                    try
                    {
                        string url = "https://www.caldenor.example/cgi-bin/search.cgi";
                        string regKey = mContext.RegistrationKey;
                        using HttpClient httpClient = new HttpClient();

                        // The JSON travels as one form field next to the registration key. Network
                        // failures are caught and logged, which matters because an exception
                        // leaving an async void method is not returned to any caller.
                        var values = new Dictionary<string, string>{
                            { "id", regKey },
                            { "interaction", request_json}
                        };

                        FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                        using HttpResponseMessage response = await httpClient.PostAsync(url, content);
                        Stream responseStream = await response.Content.ReadAsStreamAsync();
                        using (StreamReader reader = new StreamReader(responseStream))
                        {
                            string responseString = await reader.ReadToEndAsync();
                            MondoAndroidHelper.LogDebug("TelritroCarousel receiving interaction " + responseString); 
                        }
                    }
                    catch (Exception ex)
                    {
                        MondoAndroidHelper.LogException("TelritroCarousel can't send interation data", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the UI before raising OnCurrentMediaChanged, so OnPageClosing subscribers have
        /// already run when media subscribers are notified.
        /// </summary>
        public void PlayCurrentMedia()
        {
            CloseUI();

            MondoAndroidHelper.LogDebug("About to call OnCurrentMediaChanged");
            if (OnCurrentMediaChanged != null)
            {
                OnCurrentMediaChanged(this, null);
            }
        }

        /// <summary>
        /// Called only from the right-swipe animation's end handler. A subscriber exception is
        /// logged so it does not escape the animation callback.
        /// </summary>
        private void GoPrevMedia()
        {
            try
            {
                if (OnGoPrevMedia != null)
                {
                    OnGoPrevMedia(this, null);
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("WebViewClientGuiControls.GoPrevMedia", ex);
            }
        }

        /// <summary>
        /// Counterpart for the left-swipe animation's end handler, with the same logging of
        /// subscriber exceptions.
        /// </summary>
        private void GoNextMedia()
        {
            try
            {
                if (OnGoNextMedia != null)
                {
                    OnGoNextMedia(this, null);
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("WebViewClientGuiControls.GoNextMedia", ex);
            }
        }

        /// <summary>
        /// A left swipe is accepted only when more than swipe_timeout seconds have passed since the
        /// last recorded swipe. The UI must also be waiting for a page, playing, or playing an ad,
        /// and the activity must not be null.
        /// </summary>
        public async void HandleSwipeLeft(Activity parentActivity)
        {
            var diff = DateTime.Now.Subtract(mLastSwipe);

            if (diff.TotalSeconds > WebViewClientGuiControls.swipe_timeout)
            {
                if ((parentActivity != null) && ((UiState == (int)UIState.WaitForPageReady) || (UiState == (int)UIState.Playing) || (UiState == (int)UIState.WaitForAdReady)))
                {
                    // In QA-list mode the current media is marked unplayable and no curtain is
                    // animated. When no more QA media remain and the activity is a PlayerActivity,
                    // the list is refreshed with UpdateQAList(1). This branch does not record
                    // mLastSwipe.
                    if (mContext.IsQAList)
                    {
                        MondoMedia qaMediaToRemove = mContext.PlayerStatePlayer.Media;
                        if (qaMediaToRemove != null)
                            qaMediaToRemove.MediaPlayable = false;
                        if (!mContext.HasMoreQAMedia && parentActivity is PlayerActivity)
                        {
                            await (parentActivity as PlayerActivity).UpdateQAList(1);
                        }
                    }
                    else
                    {
                        // The curtain starts one screen width off the right edge and slides to 0
                        // over 500 ms; on a 1080 px wide screen translationX runs from 1080 to 0.
                        // The move to the next media waits for AnimationEnd, which also hides the
                        // curtain again.
                        View curtain = parentActivity.FindViewById(Resource.Id.curtainView);
                        int width = Application.Context.Resources.DisplayMetrics.WidthPixels;
                        curtain.Visibility = ViewStates.Visible;
                        curtain.TranslationX = width;
                        ObjectAnimator animation = ObjectAnimator.OfFloat(curtain, "translationX", width, 0);
                        animation.AnimationEnd += delegate (object sender, System.EventArgs e)
                        {
                            curtain.Visibility = ViewStates.Gone;
                            GoNextMedia();
                        };
                        animation.SetDuration(500);
                        animation.Start();
                        // Recorded when the animation starts, not when it ends, so the five-second
                        // window counts from the swipe itself.
                        mLastSwipe = DateTime.Now;
                    }
                }
            }
            else
            {
                MondoAndroidHelper.LogDebug("Too soon to swipe");
            }
        }

        /// <summary>
        /// Mirrors the left swipe with one difference. In QA mode the current media is marked
        /// unplayable, and then the curtain still slides in from the left before GoPrevMedia runs.
        /// </summary>
        public void HandleSwipeRight(Activity parentActivity)
        {
            var diff = DateTime.Now.Subtract(mLastSwipe);

            if (diff.TotalSeconds > WebViewClientGuiControls.swipe_timeout)
            {
                if ((parentActivity != null) && ((UiState == (int)UIState.WaitForPageReady) || (UiState == (int)UIState.Playing) || (UiState == (int)UIState.WaitForAdReady)))
                {
                    if (mContext.IsQAList)
                    {
                        MondoMedia qaMediaToRemove = mContext.PlayerStatePlayer.Media;
                        if (qaMediaToRemove != null)
                            qaMediaToRemove.MediaPlayable = false;
                    }
                    View curtain = parentActivity.FindViewById(Resource.Id.curtainView);
                    int width = Application.Context.Resources.DisplayMetrics.WidthPixels;
                    curtain.Visibility = ViewStates.Visible;
                    // A negative width places the curtain off the left edge; on a 1080 px screen
                    // translationX runs from -1080 to 0.
                    curtain.TranslationX = -width;
                    ObjectAnimator animation = ObjectAnimator.OfFloat(curtain, "translationX", -width, 0);
                    animation.AnimationEnd += delegate(object sender, System.EventArgs e)
                    {
                        curtain.Visibility = ViewStates.Gone;
                        GoPrevMedia();
                    };
                    animation.SetDuration(500);
                    animation.Start();
                    mLastSwipe = DateTime.Now;
                    
                }
            }
            else
            {
                MondoAndroidHelper.LogDebug("Too soon to swipe");
            }
        }

        /// <summary>
        /// Nudges the action overlay through translationY keyframes of 60, 30, 30, 30 and 60 dp,
        /// scaled by density, over 600 ms: it rises 30 dp, holds, then drops back. At density 2 the
        /// pixel values are 120, 60, 60, 60 and 120. It runs only in the three states that also
        /// allow swipes.
        /// </summary>
        public void State5Animation(Activity parentActivity)
        {
            if (parentActivity != null)
            {
                if ((UiState == (int)UIState.WaitForPageReady) || (UiState == (int)UIState.Playing) || (UiState == (int)UIState.WaitForAdReady))
                {
                    float dp = Application.Context.Resources.DisplayMetrics.Density;
                    MondoAndroidHelper.LogDebug("State5Animation");
                    ObjectAnimator animation = ObjectAnimator.OfFloat(parentActivity.FindViewById(Resource.Id.action_overlay), "translationY", 60 * dp, 30 * dp, 30 * dp, 30 * dp, 60 * dp);
                    animation.SetDuration(600);
                    animation.Start();
                }
            }
        }

        /// <summary>
        /// Maps the current screen to its back target. Alerts, options, submit-URL and tag-cloud
        /// screens redraw the tag cloud with a null view. Bulk edit and the carousel close the UI,
        /// the bulk-edit edit screen reopens the post being edited, and change email closes that
        /// form. On the player screen nothing happens.
        /// </summary>
        public void BackPressed()
        {
            MondoAndroidHelper.LogDebug("Back button pressed " + mCurrentScreen);

            switch (mCurrentScreen)
            { 
                case player_screens.alerts: 
                    // Passing mUiState leaves the state unchanged, so the setter's change check
                    // skips tracking and orientation.
                    OpenTagCloud(null, mUiState);
                    break;

                case player_screens.bulkedit:
                    CloseUI();
                    break;

                case player_screens.bulkeditedit:
                    tag_cloud.ReopenEditScreen(false);
                    break;

                case player_screens.changeemail:
                    tag_cloud.CloseChangeEmail();
                    break;

                case player_screens.carousel:
                    CloseUI();
                    break;

                case player_screens.options:
                    OpenTagCloud(null, mUiState);
                    break;

                case player_screens.submiturl:
                    OpenTagCloud(null, mUiState);
                    break;

                case player_screens.tagcloud:
                    OpenTagCloud(null, mUiState);
                    break;
            }
        }

        /// <summary>
        /// Chooses a narrow or wide layout from the screen width in density-independent pixels
        /// (width in px divided by density). A 1080 px screen at density 2.625 gives about 411 dp:
        /// panels fill the width, the up tab shows and the edit list stacks vertically. A 2560 px
        /// screen at density 2 gives 1280 dp: panels are fixed at round(500 × 2) = 1000 px, the
        /// down tab shows and the list runs horizontally.
        /// </summary>
        public void ResizeScreenElements(Activity parentActivity)
        {
            float tab_width = Application.Context.Resources.DisplayMetrics.WidthPixels / Application.Context.Resources.DisplayMetrics.Density;
            MondoAndroidHelper.LogDebug("AlvoRoCloud ResizeScreenElements " + tab_width + " - " + Application.Context.Resources.DisplayMetrics.WidthPixels + " - " + Application.Context.Resources.DisplayMetrics.DensityDpi);

            LinearLayout layoutTagCloudKeywords = parentActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudKeywords);
            LinearLayout layoutTagCloudEditKeywords = parentActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudEditKeywords);
            LinearLayout layoutTagCloudSearch = parentActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudSearch);
            LinearLayout layoutTagCloudTweets = parentActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudTweets);
            LinearLayout layoutTagCloudAlerts = parentActivity.FindViewById<LinearLayout>(Resource.Id.tagCloudAlerts);
            RelativeLayout layoutTagCloudChangeEmail = parentActivity.FindViewById<RelativeLayout>(Resource.Id.tagCloudChangeEmail);
            RelativeLayout layoutTagCloudChangeEmailEdit = parentActivity.FindViewById<RelativeLayout>(Resource.Id.tagCloudChangeEmailEdit);
            LinearLayout layoutBulkEdit = parentActivity.FindViewById<LinearLayout>(Resource.Id.bulk_edit_panel);
            FrameLayout layoutTagCloudFrame = parentActivity.FindViewById<FrameLayout>(Resource.Id.tagCloudFrame);

            // One LayoutParams instance is shared by the seven tag-cloud panels assigned below, so
            // a width set on it applies to all of them. The bulk-edit panel gets a separate
            // instance that also fills the height.
            LinearLayout.LayoutParams linearParamsFactoryWrap = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            LinearLayout.LayoutParams linearEditPanelParamsWrap = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            LinearLayout editPanel = parentActivity.FindViewById<LinearLayout>(Resource.Id.listVert);
            
            // The threshold is inclusive: a width of exactly 500 dp takes the narrow layout.
            if (tab_width <= 500)
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud ResizeScreenElements port " + Application.Context.Resources.DisplayMetrics.Density + " - " + (int)Math.Round(500 * Application.Context.Resources.DisplayMetrics.Density));
                TextView tabDown = parentActivity.FindViewById<TextView>(Resource.Id.imageButtonDownPanelTab);
                TextView tabUp = parentActivity.FindViewById<TextView>(Resource.Id.imageButtonUpPanelTab);
                tabDown.Visibility = ViewStates.Gone;
                tabUp.Visibility = ViewStates.Visible;

                editPanel.Orientation = Orientation.Vertical;
            }
            else
            {
                MondoAndroidHelper.LogDebug("AlvoRoCloud ResizeScreenElements land " + Application.Context.Resources.DisplayMetrics.Density + " - " + (int)Math.Round(500 * Application.Context.Resources.DisplayMetrics.Density));
                linearParamsFactoryWrap.Width = (int)Math.Round(500 * Application.Context.Resources.DisplayMetrics.Density);
                linearEditPanelParamsWrap.Width = (int)Math.Round(500 * Application.Context.Resources.DisplayMetrics.Density);
                TextView tabDown = parentActivity.FindViewById<TextView>(Resource.Id.imageButtonDownPanelTab);
                TextView tabUp = parentActivity.FindViewById<TextView>(Resource.Id.imageButtonUpPanelTab);
                tabDown.Visibility = ViewStates.Visible;
                tabUp.Visibility = ViewStates.Gone;

                editPanel.Orientation = Orientation.Horizontal;
            }

            // Assigning the panels, relaying out the frame and redrawing the keywords all happen
            // inside the try. A missing panel is logged, and the steps after it in this block are
            // skipped.
            try
            {
                layoutTagCloudKeywords.LayoutParameters = linearParamsFactoryWrap;
                layoutTagCloudEditKeywords.LayoutParameters = linearParamsFactoryWrap;
                layoutTagCloudSearch.LayoutParameters = linearParamsFactoryWrap;
                layoutTagCloudTweets.LayoutParameters = linearParamsFactoryWrap;
                layoutTagCloudAlerts.LayoutParameters = linearParamsFactoryWrap;
                layoutTagCloudChangeEmail.LayoutParameters = linearParamsFactoryWrap;
                layoutTagCloudChangeEmailEdit.LayoutParameters = linearParamsFactoryWrap;
                layoutBulkEdit.LayoutParameters = linearEditPanelParamsWrap;
                // Invalidate schedules a redraw and ForceLayout marks the frame for a fresh
                // measure and layout pass, so the new widths take effect before the topic keywords
                // are redrawn.
                layoutTagCloudFrame.Invalidate();
                layoutTagCloudFrame.ForceLayout();
                tag_cloud.RedrawTopicKeywords();
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("WebViewClientGuiControls.ResizeScreenElements", ex);
            }
        }
    }
}
