using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using System.Xml.Serialization;
using System.Text;

namespace ElbeRel
{
	/// <summary>
	/// This is a small class used to manager the Preferences that are used just internally by the AndroidUI
	/// </summary>
	public class TelritroRegKey
	{
		#region Private members

		/// <summary>
		/// All key strings below are the names already stored on the device, so renaming any
		/// literal makes its saved value unreadable and the default is used instead.
		/// </summary>
		private const string PREFS_NAME = "CaldeNor.Prefs";
		private const string PrefKeyLaunchRegistration = "LaunchRegistration";
		private const string PrefKeyScreenName = "ScreenName";
		private const string PrefKeyCountry = "Country";
		private const string PrefKeyEmailAddress = "EmailAddress";
		private const string PrefKeySessionId = "SessionID";
		private const string PrefKeyRegistrationKey = "RegistrationKey";

		private const string PrefKeyRegistrationState = "RegistrationState";
		private const string PrefKeyInternetSpeed = "InternetSpeed";
		private const string PrefKeyDogFoodMode = "DogFoodMode";

		private const string PrefTagCloudText = "TagCloudText";
		private const string PrefLastTagCloudTextUpdate = "LastTagCloudTextUpdate";
		private const string PrefLicenseAccepted = "LicenseAccepted";

		/// <summary>
		/// The stored key is spelled "VideoPlayingDringRoaming"; reads and writes both go through
		/// this constant, so they stay paired only while the literal is unchanged.
		/// </summary>
		private const string PrefVideoPlayingDuringRoaming = "VideoPlayingDringRoaming";
		private const string PrefVideoPlayingOnlyDuringWifi = "VideoPlayingOnlyDuringWifi";
		private const string PrefPushNotificationAllowed = "PushNotificationAllowed";
		private const string PrefEmailNotificationAllowed = "EmailNotificationAllowed";
		private const string PrefOnlyPostVideosWithThumbnails = "OnlyPostVideosWithThumbnails";
		private const string PrefAutoPlayAllowed = "AutoPlayAllowed";
		/// <summary>
		/// The stored key is spelled "UseBufer"; existing saved values are found only under this
		/// exact literal.
		/// </summary>
		private const string PrefUseBuffer = "UseBufer";
		private const string PrefFirstShare = "FirstShare";
		private const string PrefShowedShareCallout = "ShowedShareCallout";
		private const string PrefShowedEditCallout = "ShowedEditCallout";
		private const string PrefGcmKey = "GcmKey";
		private const string PrefGcmKeyFlag = "GcmKeyFlag";

		private const string PrefFindMediaJS = "FindMediaJS";
		private const string PrefFindMediaJSVer = "FindMediaJSVer";
		private const string PrefAlignMediaJS = "AlignMediaJS";
		private const string PrefAlignMediaJSVer = "AlignMediaJSVer";
		private const string PrefPlayVideoJS = "PlayVideoJS";
		private const string PrefPlayVideoJSVer = "PlayVideoJSVer";
		private const string PrefYouTubeVideoJS = "YouTubeVideoJS";
		private const string PrefYouTubeVideoJSVer = "YouTubeVideoJSVer";
		private const string PrefStrategyXml = "StrategyXml";
		private const string PrefStrategyXmlVer = "StrategyXmlVer";
		private const string PrefFavouritesString = "FavouritesString";
		private const string Prefexcluded_domains = "ExcludedDomains";

		/// <summary>
		/// Backing field for TagCloudText. RestorePreferences writes it directly so that loading
		/// from disk does not reset the timestamp.
		/// </summary>
		private string mTagCloudText = null;
		#endregion

		#region Properties
		/// <summary>
		/// True means that the registration dialog should be displayed when we start the app
		/// </summary>
		public bool LaunchRegistration { get; set; }

		/// <summary>
		/// Screen name created at registration
		/// </summary>
		public string ScreenName { get; set; }

		/// <summary>
		/// Country where the installed is running
		/// </summary>
		public string Country { get; set; }

		/// <summary>
		/// Email address created at registration
		/// </summary>
		public string EmailAddress { get; set; }

		/// <summary>
		/// Session id created at registration
		/// </summary>
		public string SessionId { get; set; }

		/// <summary>
		/// Registration key created and returned by the Telritro server after registering the user
		/// </summary>
		public string RegistrationKey { get; set; }

		/// <summary>
		/// Google Cloud Messaging registration key.
		/// </summary>
		public string GcmKey { get; set; }

		/// <summary>
		/// Compared against "1" in IsGCMRegistered. Any other value, including the restored default
		/// "0", counts as not registered.
		/// </summary>
		public string GcmKeyFlag { get; set; }

		/// <summary>
		/// Registration state.
		/// </summary>
		public TelritroRegistrationState RegistrationState { get; set; }

		/// <summary>
		/// Internet Speed state.
		/// </summary>
		public TelritroInternetSpeed InternetSpeed { get; set; }

		/// <summary>
		/// True means that the user device is connecting to the dog food environment
		/// </summary>
		public bool IsDogFoodMode { get; set; }

		/// <summary>
		/// Stored align media script
		/// </summary>
		public string AlignMediaJS { get; set; }

		/// <summary>
		/// Version of the stored align media script
		/// </summary>
		public string AlignMediaJSVersion { get; set; }

		/// <summary>
		/// Stored find media script
		/// </summary>
		public string FindMediaJS { get; set; }

		/// <summary>
		/// Version of the stored find media script
		/// </summary>
		public string FindMediaJSVersion { get; set; }

		/// <summary>
		/// Stored play video script
		/// </summary>
		public string PlayVideoJS { get; set; }

		/// <summary>
		/// Version of the stored play video script
		/// </summary>
		public string PlayVideoJSVersion { get; set; }

		/// <summary>
		/// Stored YouTube video script
		/// </summary>
		public string YouTubeVideoJS { get; set; }

		/// <summary>
		/// Version of the stored YouTube video script
		/// </summary>
		public string YouTubeVideoJSVersion { get; set; }

		/// <summary>
		/// Stored strategy XML
		/// </summary>
		public string StrategyXml { get; set; }

		/// <summary>
		/// Version of the stored strategy XML
		/// </summary>
		public string StrategyXmlVersion { get; set; }

		/// <summary>
		/// True means that the user have accepted the license
		/// </summary>
		public bool LicenseAccepted { get; set; }

		/// <summary>
		/// True means that the video can play during roaming
		/// </summary>
		public bool VideoPlayingDuringRoaming { get; set; }

		/// <summary>
		/// True means that the video can only play during the wifi
		/// </summary>
		public bool VideoPlayingOnlyDuringWifi { get; set; }

		/// <summary>
		/// True means that the push notification is allowed
		/// </summary>
		public bool PushNotificationAllowed { get; set; }

		/// <summary>
		/// True means that the email notification is allowed
		/// </summary>
		public bool EmailNotificationAllowed { get; set; }

		/// <summary>
		/// True means that every video can autoplay 
		/// </summary>
		public bool AutoPlayAllowed { get; set; }

		/// <summary>
		/// True means that only videos with thumbnails are posted
		/// </summary>
		public bool OnlyPostVideosWithThumbnails { get; set; }

		/// <summary>
		/// True means that when the video is in buffering state it will show the native player
		/// </summary>
		public bool UseBuffer { get; set; }

		/// <summary>
		/// True means that the user already used the share option for the first time
		/// </summary>
		public bool FirstShare { get; set; }

		/// <summary>
		/// True means that the user already saw Share Callout, so there is no need to show it again
		/// </summary>
		public bool ShowedShareCallout { get; set; }

		/// <summary>
		/// True means that the user already saw Edit Callout, so there is no need to show it again
		/// </summary>
		public bool ShowedEditCallout { get; set; }

		/// <summary>
		/// Favourites as a string
		/// </summary>
		public string FavouritesString { get; set; }

		/// <summary>
		/// Excluded Domains
		/// </summary>
		public string excluded_domains { get; set; }

		/// <summary>
		/// This is the tag cloud as downloaded from the Telritro servers
		/// </summary>
		public string TagCloudText {
			// Returns "" after RestorePreferences when nothing is stored, and null before the
			// first restore or set.
			get { 
				return mTagCloudText;
			}
			set { 
				// Every assignment restamps LastTagCloudTextUpdate, including assigning the same
				// text again or an empty one.
				mTagCloudText = value;

				// Resets the time it got old
				LastTagCloudTextUpdate = DateTime.Now.Ticks;
			}
		}

		/// <summary>
		/// Local DateTime ticks (100 ns units). 0 means never updated, which makes
		/// IsTagCloudUpdateNeeded true because the difference from now spans many years.
		/// </summary>
		public long LastTagCloudTextUpdate { get; set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns true if the device is registered for cloud messaging
		/// </summary>
		public bool IsGCMRegistered {
			get {
				// Both parts are required: a key without the "1" flag, or a "1" flag with an empty
				// key, is not treated as registered.
				return (!string.IsNullOrEmpty (GcmKey) && (GcmKeyFlag == "1"));
			}
		}

		public bool IsRegistered {
			get {
				// The state alone is not enough; an empty RegistrationKey keeps this false even
				// when the state is Registered.
				return (RegistrationState == TelritroRegistrationState.Registered && !String.IsNullOrEmpty (RegistrationKey));
			}
		}


		/// <summary>
		/// Verifies if the tagcloud is expired.
		/// In this case the current tag cloud must be replaced by the next one
		/// </summary>
		public bool IsTagCloudUpdateNeeded {
			get {
				// Missing, empty or whitespace-only text always needs an update, whatever the
				// timestamp says.
				if (string.IsNullOrWhiteSpace (TagCloudText))
					return true;

				// Uses local time, the same clock TagCloudText's setter stamps with. If the device
				// clock moves back past the stamp, the difference is negative and no update is
				// reported.
				var currenttime = DateTime.Now.Ticks;
				var timeSinceUpdate = TimeSpan.FromTicks (currenttime - LastTagCloudTextUpdate);

				// Strictly more than one hour. For example, 1 h = 36,000,000,000 ticks, so a stamp
				// exactly that old is still fresh and one tick later is expired.
				if (timeSinceUpdate.TotalHours > 1)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Restores the preferences from the disk
		/// </summary>
		public void RestorePreferences ()
		{
			// Get access to preferences
			var preferences = Android.App.Application.Context.GetSharedPreferences (PREFS_NAME, 0);

			// Restore each value from preferences
			LaunchRegistration = preferences.GetBoolean (PrefKeyLaunchRegistration, true);
			// String values default to "" rather than null, so callers can test with IsNullOrEmpty
			// without a null check.
			ScreenName = preferences.GetString (PrefKeyScreenName, "");
			Country = preferences.GetString (PrefKeyCountry, "");
			EmailAddress = preferences.GetString (PrefKeyEmailAddress, "");
			SessionId = preferences.GetString (PrefKeySessionId, "");
			RegistrationKey = preferences.GetString (PrefKeyRegistrationKey, "");

			GcmKey = preferences.GetString (PrefGcmKey, "");
			// Missing flag restores as "0", so IsGCMRegistered stays false until the flag is saved
			// as "1".
			GcmKeyFlag = preferences.GetString (PrefGcmKeyFlag, "0");

			AlignMediaJS = preferences.GetString (PrefAlignMediaJS, "");
			AlignMediaJSVersion = preferences.GetString (PrefAlignMediaJSVer, "");

			FindMediaJS = preferences.GetString (PrefFindMediaJS, "");
			FindMediaJSVersion = preferences.GetString (PrefFindMediaJSVer, "");

			PlayVideoJS = preferences.GetString (PrefPlayVideoJS, "");
			PlayVideoJSVersion = preferences.GetString (PrefPlayVideoJSVer, "");

			YouTubeVideoJS = preferences.GetString (PrefYouTubeVideoJS, "");
			YouTubeVideoJSVersion = preferences.GetString (PrefYouTubeVideoJSVer, "");

			StrategyXml = preferences.GetString (PrefStrategyXml, "");
			StrategyXmlVersion = preferences.GetString (PrefStrategyXmlVer, "");

			FavouritesString = preferences.GetString (PrefFavouritesString, "");

			// Converts the registration from string to enum value
			var savedRegistrationState = preferences.GetString (PrefKeyRegistrationState, "");
			// Enum.Parse throws on "" (nothing saved) or on an unknown name. Matching ignores
			// case.
			try
			{
				RegistrationState = (TelritroRegistrationState)Enum.Parse (typeof(TelritroRegistrationState), savedRegistrationState, true);
			}
			catch
			{
				// Both a first run and an unreadable saved state land here.
				RegistrationState = TelritroRegistrationState.Unknown;				
			}


			// Get internet speed.
			var savedInternetSpeed = preferences.GetString (PrefKeyInternetSpeed, "");
			try
			{
				// Same parse rule as the registration state. A missing or unrecognised value falls
				// back to Normal.
				InternetSpeed = (TelritroInternetSpeed)Enum.Parse (typeof(TelritroInternetSpeed), savedInternetSpeed, true);
			}
			catch
			{
				InternetSpeed = TelritroInternetSpeed.Normal;
			}

			IsDogFoodMode = preferences.GetBoolean (PrefKeyDogFoodMode, false);
			// Defaults when never saved: Wi-Fi-only playback and autoplay are on, and roaming
			// playback and notifications are off.
			VideoPlayingOnlyDuringWifi = preferences.GetBoolean (PrefVideoPlayingOnlyDuringWifi, true);
			VideoPlayingDuringRoaming = preferences.GetBoolean (PrefVideoPlayingDuringRoaming, false);
			PushNotificationAllowed = preferences.GetBoolean (PrefPushNotificationAllowed, false);
			EmailNotificationAllowed = preferences.GetBoolean (PrefEmailNotificationAllowed, false);
			OnlyPostVideosWithThumbnails = preferences.GetBoolean (PrefOnlyPostVideosWithThumbnails, false);
			AutoPlayAllowed = preferences.GetBoolean (PrefAutoPlayAllowed, true);
			UseBuffer = preferences.GetBoolean (PrefUseBuffer, false);
			FirstShare = preferences.GetBoolean (PrefFirstShare, false);
			ShowedShareCallout =  preferences.GetBoolean (PrefShowedShareCallout, false);
			ShowedEditCallout =  preferences.GetBoolean (PrefShowedEditCallout, false);
			LicenseAccepted = preferences.GetBoolean (PrefLicenseAccepted, false);
			excluded_domains = preferences.GetString (Prefexcluded_domains, "");

			// Restores tagCloud info
			mTagCloudText = preferences.GetString (PrefTagCloudText, "");
			// With no cached text, the stored time is ignored and forced to 0, so a leftover
			// timestamp cannot mark an empty cloud as fresh.
			if (string.IsNullOrWhiteSpace (TagCloudText)) {
				LastTagCloudTextUpdate = 0;
			} else {
				LastTagCloudTextUpdate = preferences.GetLong (PrefLastTagCloudTextUpdate, 0);
			}
		}

		/// <summary>
		/// Save the preferences to the disk
		/// </summary>
		public void SavePreferences ()
		{
			// Get access to preferences
			var preferences = Android.App.Application.Context.GetSharedPreferences (PREFS_NAME, 0);
			// Nothing below reaches disk until Commit, which writes every key in one batch.
			var editor = preferences.Edit ();

			// Save the values in the preferences object
			editor.PutBoolean (PrefKeyLaunchRegistration, LaunchRegistration);
			// Enums are saved by name, so RestorePreferences can parse them back. Renaming an enum
			// member orphans previously saved values, which then restore as the fallback.
			editor.PutString (PrefKeyScreenName, ScreenName);
			editor.PutString (PrefKeyCountry, Country);
			editor.PutString (PrefKeyEmailAddress, EmailAddress);
			editor.PutString (PrefKeySessionId, SessionId);
			editor.PutString (PrefKeyRegistrationKey, RegistrationKey);
			editor.PutString (PrefKeyRegistrationState, RegistrationState.ToString ());
			editor.PutString (PrefKeyInternetSpeed, InternetSpeed.ToString ());
			editor.PutBoolean (PrefKeyDogFoodMode, IsDogFoodMode);
			editor.PutBoolean (PrefVideoPlayingOnlyDuringWifi, VideoPlayingOnlyDuringWifi);
			editor.PutBoolean (PrefVideoPlayingDuringRoaming, VideoPlayingDuringRoaming);
			editor.PutBoolean (PrefPushNotificationAllowed, PushNotificationAllowed);
			editor.PutBoolean (PrefEmailNotificationAllowed, EmailNotificationAllowed);
			editor.PutBoolean (PrefOnlyPostVideosWithThumbnails, OnlyPostVideosWithThumbnails);
			editor.PutBoolean (PrefAutoPlayAllowed, AutoPlayAllowed);
			editor.PutBoolean (PrefUseBuffer, UseBuffer);
			editor.PutBoolean (PrefFirstShare, FirstShare);
			editor.PutBoolean (PrefShowedShareCallout, ShowedShareCallout);
			editor.PutBoolean (PrefShowedEditCallout, ShowedEditCallout);
			editor.PutBoolean (PrefLicenseAccepted, LicenseAccepted);
			// The raw text and its timestamp are saved together. On restore, the timestamp is only
			// honoured when the text is non-blank.
			editor.PutString (PrefTagCloudText, TagCloudText);
			editor.PutLong (PrefLastTagCloudTextUpdate, LastTagCloudTextUpdate);
			editor.PutString (PrefGcmKey, GcmKey);
			editor.PutString (PrefGcmKeyFlag, GcmKeyFlag);
			editor.PutString (PrefAlignMediaJSVer, AlignMediaJSVersion);
			editor.PutString (PrefFindMediaJSVer, FindMediaJSVersion);
			editor.PutString (PrefPlayVideoJSVer, PlayVideoJSVersion);
			editor.PutString (PrefYouTubeVideoJSVer, YouTubeVideoJSVersion);
			editor.PutString (PrefAlignMediaJS, AlignMediaJS);
			editor.PutString (PrefFindMediaJS, FindMediaJS);
			editor.PutString (PrefPlayVideoJS, PlayVideoJS);
			editor.PutString (PrefYouTubeVideoJS, YouTubeVideoJS);
			editor.PutString (PrefStrategyXmlVer, StrategyXmlVersion);
			editor.PutString (PrefStrategyXml, StrategyXml);
			editor.PutString (PrefFavouritesString, FavouritesString);
			editor.PutString (Prefexcluded_domains, excluded_domains);

			// This logs the email address in plain text to the debug log.
			MondoAndroidHelper.LogDebug ("Email address saved as:" + EmailAddress); 

			// Take back those values
			editor.Commit ();


		}

		#endregion
	}
}
