/*
 * Runs the launcher splash screen. It shows the version label, starts GCM registration on a
 * thread-pool thread, and starts a three-second timer the first time the window gains focus. When
 * the timer fires, it initializes the app and posts handset details to a registration endpoint. It
 * then routes to RegistrationActivity or PlayerActivity based on the app's registration state and
 * the server's subscription flags. getHandsetInfo keeps a persistent random handset ID in shared
 * preferences and copies the server's flags into a subscription object and the app's option
 * settings. Registration runs under request code 9, which OnActivityResult handles.
 * WebChromeClientDebug logs WebView chrome callbacks and then defers to the base class.
 */
using System;
using System.IO;
using System.Text;
using System.Timers;
using System.Threading;
using System.Runtime;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;

using Gcm.Client;
using Newtonsoft.Json;
using Flurl.Http;

using Debug = System.Diagnostics.Debug;
using File = Java.IO.File;

namespace ElbeRel
{
	/// <summary>
	/// Declaring Orientation and ScreenSize means rotation calls OnConfigurationChanged instead of
	/// recreating the activity, so the timer and its started flag survive a rotation.
	/// </summary>
	[Activity (Label = "CaldeNor", MainLauncher = true, Theme="@style/Theme.Splash", ConfigurationChanges=(Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize))]			
	public class SplashActivity : Activity
	{
		/// <summary>
		/// Used as a one-shot delay: it is created disabled, started from OnWindowFocusChanged, and
		/// stopped as the first step of its Elapsed handler, so the handler runs once per start.
		/// </summary>
		System.Timers.Timer mTimerInit;
		/// <summary>
		/// Becomes true on the first focus gain so later focus changes cannot restart the timer.
		/// </summary>
		bool mTimerInitStarted;
		OrientationHelper mOrientationHelper;

		protected override void OnCreate(Bundle bundle)
		{
			MondoAndroidHelper.LogDebug("SplashActivity.OnCreate");
			base.OnCreate (bundle);

			// Android requires window features to be requested before SetContentView.
			RequestWindowFeature(WindowFeatures.NoTitle);

			SetContentView(Resource.Layout.Splash);

			// Bind the version number textview
			//
			CaldeNorApp app= (CaldeNorApp)Android.App.Application.Context;

			// The label uses the application-wide font held on the CaldeNorApp instance.
			TextView label = FindViewById<TextView> (Resource.Id.versionLabel);
			label.Typeface = app.main_font;
			// The text comes from the installed package's VersionName, not from a resource.
			label.Text = "Version " + this.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionName;

			// Do GCM registration
			//
			System.Threading.ThreadPool.QueueUserWorkItem(o => checkGCM ((CaldeNorApp)Android.App.Application.Context)); 

			mTimerInit = new System.Timers.Timer();

			mTimerInit.Interval = 3000; // 3 sec
			// Nothing fires until OnWindowFocusChanged calls Start.
			mTimerInit.Enabled = false;

			// The handler runs on a thread-pool thread, so the blocking HTTP call inside
			// getHandsetInfo does not stall the UI. The order is: initialize app data, register
			// the handset, then route based on IsRegistered and the server flags.
			mTimerInit.Elapsed += async (sender, e) => 
			{
				// Stop the timer
				//
				mTimerInit.Stop();

				// Load required data
				//
				app.Initialize();

				// Display the device metrics
				//
				MondoAndroidHelper.LogDebug("DisplayMetrics: Density = " + Resources.DisplayMetrics.Density.ToString("F"));
				MondoAndroidHelper.LogDebug("DisplayMetrics: ScaledDensity = " + Resources.DisplayMetrics.ScaledDensity.ToString("F"));
				MondoAndroidHelper.LogDebug("DisplayMetrics: WidthPixels = " + Resources.DisplayMetrics.WidthPixels.ToString());
				MondoAndroidHelper.LogDebug("DisplayMetrics: HeightPixels = " + Resources.DisplayMetrics.HeightPixels.ToString());
				MondoAndroidHelper.LogDebug("DisplayMetrics: Xdpi = " + Resources.DisplayMetrics.Xdpi.ToString("F"));
				MondoAndroidHelper.LogDebug("DisplayMetrics: Ydpi = " + Resources.DisplayMetrics.Ydpi.ToString("F"));

				// Register the device
				//
				MondoRegistrationSubscription regResult = getHandsetInfo ();

				// Runs whether or not registration returned a result.
				app.UpdateJS ();

				// Unregistered apps go straight to registration; registered ones go either to
				// topic entry or to the player.
				if (app.IsRegistered)
				{
					// A null result (request or parse failure) skips topic entry and falls through
					// to the player path. Topic entry is chosen only when the server reports both
					// no topic and no subscription.
					if(regResult != null && regResult.isTopicCreated == 0 && regResult.isAccountSubscribed == 0)
					{
						app.TrackEvent("Topic Install", "New", string.Empty);

						// Goto topic entry
						//
						Intent regIntent = new Intent (this, typeof(RegistrationActivity));
						regIntent.PutExtra("GotoTopic", true);
						// The splash is not finished here, so the result comes back to
						// OnActivityResult under request code 9.
						StartActivityForResult(regIntent, 9);
					}
					else
					{
						// Tag cloud text and favourites are fully loaded before the player is
						// started.
						await app.GetTagCloudText (false);
						await app.GetFavourites ();

						// Go to the player
						//
						Intent intent = new Intent (this, typeof(PlayerActivity));

						// go to the tripwire
						if(regResult != null && regResult.isAccountSubscribed == 0)
						{
							// Reached only when a topic exists (or the topic flag is nonzero) but
							// the account is unsubscribed. For example, isTopicCreated 1 and
							// isAccountSubscribed 0 open the player with OpenTripwire set.
							MondoAndroidHelper.LogDebug("SplashActivity - isAccountSubscribed == 0, going to tripwire");
							intent.PutExtra("OpenTripwire", true);
						}

						this.StartActivity(intent);
						// Finishing removes the splash from the back stack, so Back from the
						// player does not return here.
						this.Finish();
					}
				}
				else
				{
					app.TrackEvent("Install", "New", string.Empty);

					// Go to the registration page
					//
					Intent intent = new Intent (this, typeof(RegistrationActivity));
					// Uses the same request code 9 as the topic path, so OnActivityResult handles
					// both.
					StartActivityForResult (intent, 9);
				}
			};
		}

		/// <summary>
		/// Called when an intent is delivered to this existing instance. The intent's data URI is
		/// passed to the app as the referrer before the base call.
		/// </summary>
		protected override void OnNewIntent(Intent intent)
		{
			MondoAndroidHelper.LogDebug("SplashActivity.OnNewIntent");

			// Track the referrer
			//
			Android.Net.Uri referrerUri = intent.Data;
			CaldeNorApp app = (CaldeNorApp)Application.Context;
			app.TrackReferrer(referrerUri);

			base.OnNewIntent(intent);
		}

		// GET THE GOOGLE API AD ID
		//
		private string getAppAdvertisingId(Context context)
		{
			// Stays empty when the info object is null or the lookup throws, so callers always
			// receive a non-null string.
			string AdId = string.Empty;
			try
			{
				// This is a blocking lookup; it is reached from the timer's thread-pool thread
				// through getHandsetInfo.
				Android.Gms.Ads.Identifier.AdvertisingIdClient.Info adInfo =
					Android.Gms.Ads.Identifier.AdvertisingIdClient.GetAdvertisingIdInfo(context);
				if (adInfo != null)
				{
					AdId = adInfo.Id;
					MondoAndroidHelper.LogDebug(" - getAppAdvertisingId is " + AdId);
				}
				else
				{
					MondoAndroidHelper.LogDebug(" - getAppAdvertisingId is null");
				}
			}
			catch (System.Exception ex)
			{	
				AdId = string.Empty;
				MondoAndroidHelper.LogException ("getAppAdvertisingId", ex);
			}

			return AdId;
		}

		// We are going to get the handset unique code for this device and the registration key if one has been saved
		//
		// the unique code should be set as a SharedPreference in our app so we can get the details when ever we need them
		// shared as CaldeNor.Prefs
		//
		// for student code - handset_code
		// registration key - regKey
		//
		private MondoRegistrationSubscription getHandsetInfo()
		{
			// The private "CaldeNor.Prefs" file holds the handset ID, registration key, referrer
			// and handset string.
			ISharedPreferences preferences = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
			MondoRegistrationSubscription regSubscription;
			ISharedPreferencesEditor editor = preferences.Edit();

			MondoAndroidHelper.LogDebug("SplashActivity.getHandsetInfo");

			// Generate the unique handset if we don't already have one
			//
			string handsetUUID = preferences.GetString("HandsetUUID", "");
			string registrationKey = preferences.GetString("RegistrationKey","");
			string referrer = preferences.GetString("referrer", "");

			if(handsetUUID == "")
			{
				// 30 bytes encode to exactly 40 Base64 characters with no '=' padding, because 30
				// is a multiple of 3.
				byte[] randomBytes = new byte[30];
				using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create ())
					rng.GetBytes (randomBytes);
				string tempHandsetUUID = System.Convert.ToBase64String(randomBytes);

				// Swapping '+' and '/' for '-' and '_' leaves only characters that can sit in the
				// form payload without URL encoding.
				tempHandsetUUID = tempHandsetUUID.Replace("+", "-");
				tempHandsetUUID = tempHandsetUUID.Replace("/", "_");

				// The new ID is only staged in the editor; it is written by the Commit below
				// together with HandsetString.
				editor.PutString("HandsetUUID", tempHandsetUUID);
				handsetUUID = tempHandsetUUID;
			}

			// ad id is Google API AD ID
			string AdId=getAppAdvertisingId(Android.App.Application.Context);

			// Create a  new sunbscriptions
			CaldeNorSubscribe subscription = new CaldeNorSubscribe ();
			subscription.BillingSetup (this);

			// Format the handset details
			//
			StringBuilder handsetString= new StringBuilder();
			// Builds a pipe-separated string in this order:
			// versionName|manufacturer|model|product|serial|codename|release|sdkInt.
			handsetString.Append (this.PackageManager.GetPackageInfo (this.ApplicationContext.PackageName, 0).VersionName);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.Manufacturer);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.Model);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.Product);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.Serial);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.VERSION.Codename);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.VERSION.Release);
			handsetString.Append ("|");
			handsetString.Append (Android.OS.Build.VERSION.SdkInt);
			editor.PutString("HandsetString", handsetString.ToString());
			// Commit writes synchronously, so the ID is persisted before the network request is
			// made.
			editor.Commit();

			try
			{
				string url = GetString (Resource.String.URL_API_RegisterHandset);

				// The handset string and referrer are URL-encoded; the handset code is already
				// URL-safe, and regKey and ad_id are appended as they stand.
				string postPayload = "handset_code=" + handsetUUID
					+ "&regKey=" + registrationKey
					+ "&handset_string=" + System.Web.HttpUtility.UrlEncode(handsetString.ToString())
					+ "&platform=1"
					+ "&ad_id=" + AdId
					+ "&referrer=" + System.Web.HttpUtility.UrlEncode(referrer);

				MondoHTTPRequest request = new MondoHTTPRequest ();
				// A synchronous POST that returns the response body, which is parsed as JSON
				// below.
				string response = request.SendHTTPPost (url, postPayload);

				// Parse the JSON response
				//
				regSubscription = JsonConvert.DeserializeObject<MondoRegistrationSubscription> (response);

				// if ErrorCode = 0, we have a successful subscription and registraton endpoint
				//
				// go set the tripwire
				//
				if (regSubscription.errorCode == 0)
				{
					// Update the payment code for our subscription
					//
					subscription.isAccountSubscribed = (regSubscription.isAccountSubscribed == 1);
					// The server sends integer flags: only the value 1 maps to true, and any other
					// value maps to false.
					subscription.isAccountTrial = (regSubscription.isAccountTrial == 1);
					subscription.isAccountLimit = (regSubscription.isAccountLimit == 1);
					subscription.isTopicCreated = (regSubscription.isTopicCreated == 1);
					CaldeNorApp app = (CaldeNorApp)Android.App.Application.Context;

					// Check to see if we have a new email
					//
					if(regSubscription.newEmail != null)
					{
						// This is a read-modify-write: the details are fetched, the email is
						// changed, and the object is assigned back so the property setter receives
						// it.
						MondoRegistrationDetails regDetails = app.RegistrationDetails;

						regDetails.EmailAddress = regSubscription.newEmail;

						app.RegistrationDetails = regDetails;
					}

					// Update the user opts
					//
					MondoOptionDetails optDetails = app.OptionDetails;

					// Each server option overwrites the local value, following the same rule that
					// 1 means true.
					optDetails.VideoPlayingOnlyDuringWifi = (regSubscription.playOnlyDuringWifi == 1);
					optDetails.OnlyPostVideosWithThumbnails = (regSubscription.onlyPostVideosWithThumbnails == 1);
					optDetails.VideoPlayingDuringRoaming = (regSubscription.playDuringRoaming == 1);
					optDetails.PushNotificationAllowed = (regSubscription.pushNotificationAllowed == 1);
					optDetails.EmailNotificationAllowed = (regSubscription.emailNotificationAllowed == 1);
					optDetails.AutoPlayAllowed = (regSubscription.autoPlayAllowed == 1);

					// Blocks this thread until SetOptDetails completes, and only then saves the
					// config.
					AsyncHelpers.RunSync<bool>(() => app.SetOptDetails(optDetails, false));
					app.SaveConfig();

					// Store the payment list
					//
					PaymentCode[] paymentCodes;
					// productCode holds URL-encoded JSON: it is decoded, then parsed as an array
					// of PaymentCode.
					paymentCodes = JsonConvert.DeserializeObject<PaymentCode[]>(System.Web.HttpUtility.UrlDecode(regSubscription.productCode));
					// Each iteration overwrites the same product ID, so the last entry wins; an
					// empty array leaves the previous ID unchanged.
					for(int ii=0; ii<paymentCodes.Length; ii++)
					{
						MondoAndroidHelper.LogDebug("SplashActivity.getHandsetInfo play_store_monthly_product_id = "+ paymentCodes[ii].source_product_code);
						subscription.play_store_monthly_product_id = paymentCodes[ii].source_product_code;
					}

					// Save the updated subscription settings
					//
					subscription.SaveSubscribeState();
				}

				// The registration key is masked in the log; for example, "&regKey=abc" is logged
				// as "&regKey=***". Both log lines are skipped if an earlier step throws.
				MondoAndroidHelper.LogDebug("Post:" + (string.IsNullOrEmpty(registrationKey) ? postPayload : postPayload.Replace("&regKey=" + registrationKey, "&regKey=***")));
				MondoAndroidHelper.LogDebug("Repsonse:" + response);
			}
			catch(Exception ex)
			{
				// Any failure (network, JSON, a null productCode) yields null. When errorCode is
				// nonzero, the parsed object is returned without its flags being applied locally.
				regSubscription = null;
				MondoAndroidHelper.LogException ("getHandsetInfo", ex);
			}

			return regSubscription;
		}

		/// <summary>
		/// Property names match the JSON keys; only source_product_code is read in this class.
		/// </summary>
		class PaymentCode
		{
			public int term{get; set;}
			public string payment_sourcec{ get; set; }
			public string source_product_code {get; set;}
		}

		/// <summary>
		/// Runs on a thread-pool thread queued from OnCreate and does nothing once IsGCMRegistered
		/// is true. Exceptions are logged so a GCM failure never blocks the splash flow.
		/// </summary>
		private void checkGCM(CaldeNorApp app)
		{
			// Registration is only required when the app is started for the first time or requested after unregister
			//
			try
			{
				if (!app.IsGCMRegistered)
				{
					// Verify the device has the required DLLs and Receivers
					GcmClient.CheckDevice(this);

					// Verify the manifest file 
					//
					GcmClient.CheckManifest(this);

					// Register the application
					//
					GcmClient.Register(this, GcmBroadcastReceiver.SENDER_IDS);
				}
			}
			catch(Exception ex)
			{
				MondoAndroidHelper.LogException ("GCM Registration", ex);
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) 
		{
			MondoAndroidHelper.LogDebug(string.Format("SplashActivity OnActivityResult({0}, {1})", requestCode, resultCode));

			base.OnActivityResult (requestCode, resultCode, data);  

			// Any OK result opens the player and finishes the splash. Any other result relaunches
			// registration, so the user returns to registration until it reports OK.
			if (requestCode == 9) 
			{  
				// Make sure the request was successful  
				if (resultCode == Result.Ok) 
				{  
					// Display the player
					//
					Intent intent = new Intent (this, typeof(PlayerActivity));
					this.StartActivity(intent);
					this.Finish();
				} 
				else 
				{
					Intent intent = new Intent (this, typeof(RegistrationActivity));
					StartActivityForResult (intent, 9);
				}
			}  
		}

		/// <summary>
		/// Starting here rather than in OnCreate means the three-second delay counts from when the
		/// splash is actually visible. Focus can return later (for example after a dialog); the
		/// timer is started only the first time, so the start-up runs once.
		/// </summary>
		public override void OnWindowFocusChanged(bool hasFocus) 
		{
			// Start the timer once the window has focus
			//
			if (hasFocus && !mTimerInitStarted) 
			{
				mTimerInitStarted = true;
				mTimerInit.Start ();
			}
		}

		/// <summary>
		/// Because of the manifest ConfigurationChanges flags, rotation arrives here and is only
		/// logged; the layout is not reloaded.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			// Dertermine whether we went to landscape or portrait mode
			//
			if(newConfig.Orientation == Android.Content.Res.Orientation.Portrait)
			{
				MondoAndroidHelper.LogDebug("SplashActivity changed to portrait");
			}
			else if(newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
			{
				MondoAndroidHelper.LogDebug("SplashActivity changed to landscape");
			}
		}
	}

	/// <summary>
	/// Every override either logs its arguments and returns or delegates to the base
	/// implementation, so WebView behaviour is unchanged.
	/// </summary>
	internal class WebChromeClientDebug : WebChromeClient
	{
		public override void OnCloseWindow(WebView window)
		{
			MondoAndroidHelper.LogDebug("OnCloseWindow window:" + window.GetType().Name);
			base.OnCloseWindow(window);
		}

		public override bool OnConsoleMessage(ConsoleMessage consoleMessage)
		{
			// Console messages are passed to the base class without being logged.
			return base.OnConsoleMessage(consoleMessage);
		}

		public override bool OnCreateWindow(WebView view, bool dialog, bool userGesture, Android.OS.Message resultMsg)
		{
			// The result message is logged through its ToString form.
			MondoAndroidHelper.LogDebug(string.Format("OnCreateWindow view: {0}, dialog: {1}, userGesture: {2}, resultMsg: {3}", view.GetType().Name, dialog, userGesture, resultMsg));
			return base.OnCreateWindow(view, dialog, userGesture, resultMsg);
		}

		public override void OnGeolocationPermissionsHidePrompt()
		{
			MondoAndroidHelper.LogDebug("OnGeolocationPermissionsHidePrompt event rasied");
			base.OnGeolocationPermissionsHidePrompt();
		}

		public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
		{
			MondoAndroidHelper.LogDebug("OnGeolocationPermissionsShowPrompt origin: " + origin);
			base.OnGeolocationPermissionsShowPrompt(origin, callback);
		}

		public override void OnHideCustomView()
		{
			MondoAndroidHelper.LogDebug("OnHideCustomView event rasied");
			base.OnHideCustomView();
		}

		public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnJsAlert view: {0}, url: {1}, message: {2}", view.GetType().Name, url, message));
			return base.OnJsAlert(view, url, message, result);
		}

		public override bool OnJsBeforeUnload(WebView view, string url, string message, JsResult result)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnJsBeforeUnload view: {0}, url: {1}, message: {2}", view.GetType().Name, url, message));
			return base.OnJsBeforeUnload(view, url, message, result);
		}

		public override bool OnJsConfirm(WebView view, string url, string message, JsResult result)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnJsConfirm view: {0}, url: {1}, message: {2}", view.GetType().Name, url, message));
			return base.OnJsConfirm(view, url, message, result);
		}

		public override bool OnJsPrompt(WebView view, string url, string message, string defaultValue, JsPromptResult result)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnJsPrompt view: {0}, url: {1}, message: {2}, defaultValue: {3}", view.GetType().Name, url, message, defaultValue));
			return base.OnJsPrompt(view, url, message, defaultValue, result);
		}

		public override void OnProgressChanged(WebView view, int newProgress)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnProgressChanged view: {0}, newProgress: {1}", view.GetType().Name, newProgress));
			base.OnProgressChanged(view, newProgress);
		}

		public override void OnReceivedIcon(WebView view, Bitmap icon)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnReceivedIcon view: {0}", view.GetType().Name));
			base.OnReceivedIcon(view, icon);
		}

		public override void OnReceivedTitle(WebView view, string title)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnReceivedTitle view: {0}, title: {1}", view.GetType().Name, title));
			base.OnReceivedTitle(view, title);
		}

		public override void OnReceivedTouchIconUrl(WebView view, string url, bool precomposed)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnReceivedTouchIconUrl view: {0}, url: {1}, precomposed: {2}", view.GetType().Name, url, precomposed));
			base.OnReceivedTouchIconUrl(view, url, precomposed);
		}

		public override void OnRequestFocus(WebView view)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnRequestFocus view: {0}", view.GetType().Name));
			base.OnRequestFocus(view);
		}

		public override void OnShowCustomView(View view, ICustomViewCallback callback)
		{
			MondoAndroidHelper.LogDebug(string.Format("OnShowCustomView view: {0}", view.GetType().Name));
			base.OnShowCustomView(view, callback);
		}
	}
}
