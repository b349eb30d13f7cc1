/*
 * Holds the app's persisted settings in a TelritroRegKey and exposes them through pass-through
 * properties. It seeds the bundled scripts and strategy XML from the APK assets and refreshes them
 * from a server through UpdateJS. LoadConfig restores preferences, fills from assets any item
 * whose stored version is blank, then parses the strategy XML into Strategies. The async methods
 * fetch the tag cloud and favourites and push favourites and options, and fetched results are
 * written back into the same registry object, which is then saved. The option and registration
 * getters re-read preferences before copying values into plain detail objects, and the setters
 * save after copying.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using Android.Content;
using Flurl.Http;

namespace ElbeRel
{
    public class MondoConfig
    {
        // platform
        private Context mContext;

        // store preferences to persist between sessions
        public TelritroRegKey mRegKey;

        // Public Properties
        public MondoStrategies Strategies { get; private set; }

        // constructor
        public MondoConfig(Context context)
        {
            mContext = context;
            // The registry is only created here; its stored values are not read until LoadConfig
            // or one of the detail getters calls RestorePreferences.
            mRegKey = new TelritroRegKey();
            Strategies = new MondoStrategies();
        }

        /// <summary>
        /// Restoring first lets the asset loader see the stored versions. Seeding from assets must
        /// come before parsing so that StrategyXml has content on a first run.
        /// </summary>
        public void LoadConfig()
        {
            mRegKey.RestorePreferences();
            LoadJavascriptFromAssets();
            ParseStrategies();
        }

        public void SaveConfig()
        {
            mRegKey.SavePreferences();
        }

        // Public Properties
        public string FindMediaJS { get { return mRegKey.FindMediaJS; } }
        public string AlignMediaJS { get { return mRegKey.AlignMediaJS; } }
        public string PlayVideoJS { get { return mRegKey.PlayVideoJS; } }
        public string YouTubeVideoJS { get { return mRegKey.YouTubeVideoJS; } }
        public string RegistrationKey { get { return mRegKey.RegistrationKey; } }
        /// <summary>
        /// These setters, like those on FavouritesString and excluded_domains, change only the
        /// in-memory registry; SaveConfig must be called for the change to persist.
        /// </summary>
        public bool VideoPlayingOnlyDuringWifi { get { return mRegKey.VideoPlayingOnlyDuringWifi; } set { mRegKey.VideoPlayingOnlyDuringWifi = value; } }
        public bool VideoPlayingDuringRoaming { get { return mRegKey.VideoPlayingDuringRoaming; } set { mRegKey.VideoPlayingDuringRoaming = value; } }

        public bool AutoPlayAllowed { get { return mRegKey.AutoPlayAllowed; } }
        public bool IsGCMRegistered { get { return mRegKey.IsGCMRegistered; } }
        public string GcmKey { get { return mRegKey.GcmKey; } }
        public bool IsRegistered { get { return mRegKey.IsRegistered; } }
        public string TagCloudText { get { return mRegKey.TagCloudText; } }
        public string FavouritesString { get { return mRegKey.FavouritesString; } set { mRegKey.FavouritesString = value; } }
        public string excluded_domains { get { return mRegKey.excluded_domains; } set { mRegKey.excluded_domains = value; } }
        
        // update tag cloud (optional)
        public async Task<bool> GetTagCloudText(bool afterManualSearch)
        {
            // This value is never changed below, so the method returns true on every path,
            // including when the update is skipped or an exception is caught and logged.
            bool result = true;
            
            try
            {
                // A manual search forces a fetch; otherwise the registry decides whether an update
                // is due, and if not, nothing is requested.
                if (afterManualSearch || mRegKey.IsTagCloudUpdateNeeded)
                {
                    TagCloudUpdater tagUpdater = new TagCloudUpdater();
                    string tagCloudList = await tagUpdater.GetTagCloud(mRegKey, 60, afterManualSearch);
                    // A blank reply keeps the previously stored tag cloud instead of overwriting
                    // it.
                    if (!string.IsNullOrWhiteSpace(tagCloudList))
                    {
                        MondoAndroidHelper.LogDebug("Tag Cloud Registry is updated.");

                        // Persist tag cloud to registry
                        mRegKey.TagCloudText = tagCloudList;
                        // Saving right away lets the new text survive a restart without waiting
                        // for SaveConfig.
                        mRegKey.SavePreferences();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed optional refresh never reaches
                // the caller.
                MondoAndroidHelper.LogException("CaldeNorApp.GetTagCloudText", ex);
            }

            return result;
        }

        // get favourites (optional)
        public async Task GetFavourites()
        {
            try
            {
                FavouritesUpdater favouritesUpdater = new FavouritesUpdater();
                TelritroAsyncResult asyncResult = await favouritesUpdater.GetFavourites(mRegKey);
                // Both a success flag and a non-blank body are required; a successful but empty
                // reply leaves the stored favourites unchanged.
                if (asyncResult.Success && !string.IsNullOrWhiteSpace(asyncResult.Response))
                {
                    MondoAndroidHelper.LogDebug("Favourites Registry is updated.");

                    // Persist favourites to registry
                    mRegKey.FavouritesString = asyncResult.Response;
                    mRegKey.SavePreferences();
                }
            }
            catch (Exception ex)
            {
                // As with the tag cloud, any exception is only logged.
                MondoAndroidHelper.LogException("CaldeNorApp.GetFavourites", ex);
            }
        }

        // set favourites 
        public async Task SetFavourites()
        {
            try
            {
                FavouritesUpdater favouritesUpdater = new FavouritesUpdater();
                // The updater is given the registry object itself rather than a value, so its
                // contents at the moment of the call are what it works from.
                TelritroAsyncResult asyncResult = await favouritesUpdater.SetFavourites(mRegKey);
                // Either outcome is only logged; nothing is stored locally in either case.
                if (asyncResult.Success)
                {
                    // favourites were uploaded to server
                    MondoAndroidHelper.LogDebug("Favourites are saved");
                }
                else
                {
                    MondoAndroidHelper.LogDebug("Favourites failed to save: " + asyncResult.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.setFavourites", ex);
            }
        }

        // Compare javascripts in our registry with versions on the server 
        // Download to registry if they are new/different
        public void UpdateJS()
        {
            // Runs synchronously, so whatever helper.UpdateJS does happens on the calling thread.
            MondoAndroidJavascriptHelper helper = new MondoAndroidJavascriptHelper();
            
            // Set the versions of javascripts in our registry
            helper.FindMediaJSVersion = mRegKey.FindMediaJSVersion;
            helper.AlignMediaJSVersion = mRegKey.AlignMediaJSVersion;
            helper.PlayVideoJSVersion = mRegKey.PlayVideoJSVersion;
            helper.YouTubeVideoJSVersion = mRegKey.YouTubeVideoJSVersion;
            helper.StrategyXmlVersion = mRegKey.StrategyXmlVersion;

            // Compare the versions and update the javascripts from server if needed
            helper.UpdateJS();

            bool updatedSomething = false;
            // Update our registry if necessary
            if (mRegKey.FindMediaJSVersion != helper.FindMediaJSVersion)
            {
                mRegKey.FindMediaJSVersion = helper.FindMediaJSVersion;
                MondoAndroidHelper.LogDebug("Previous FindMediaJS.Length=" + mRegKey.FindMediaJS.Length.ToString());
                mRegKey.FindMediaJS = helper.FindMediaJS;
                MondoAndroidHelper.LogDebug("After FindMediaJS.Length=" + mRegKey.FindMediaJS.Length.ToString());
                updatedSomething = true;
            }
            if (mRegKey.AlignMediaJSVersion != helper.AlignMediaJSVersion)
            {
                mRegKey.AlignMediaJSVersion = helper.AlignMediaJSVersion;
                MondoAndroidHelper.LogDebug("Previous AlignMediaJS.Length=" + mRegKey.AlignMediaJS.Length.ToString());
                mRegKey.AlignMediaJS = helper.AlignMediaJS;
                MondoAndroidHelper.LogDebug("After AlignMediaJS.Length=" + mRegKey.AlignMediaJS.Length.ToString());
                updatedSomething = true;
            }
            if (mRegKey.PlayVideoJSVersion != helper.PlayVideoJSVersion)
            {
                mRegKey.PlayVideoJSVersion = helper.PlayVideoJSVersion;
                MondoAndroidHelper.LogDebug("Previous PlayVideoJS.Length=" + mRegKey.PlayVideoJS.Length.ToString());
                mRegKey.PlayVideoJS = helper.PlayVideoJS;
                MondoAndroidHelper.LogDebug("After PlayVideoJS.Length=" + mRegKey.PlayVideoJS.Length.ToString());
                updatedSomething = true;
            }
            if (mRegKey.YouTubeVideoJSVersion != helper.YouTubeVideoJSVersion)
            {
                mRegKey.YouTubeVideoJSVersion = helper.YouTubeVideoJSVersion;
                MondoAndroidHelper.LogDebug("Previous YouTubeVideoJS.Length=" + mRegKey.YouTubeVideoJS.Length.ToString());
                mRegKey.YouTubeVideoJS = helper.YouTubeVideoJS;
                MondoAndroidHelper.LogDebug("After YouTubeVideoJS.Length=" + mRegKey.YouTubeVideoJS.Length.ToString());
                updatedSomething = true;
            }
            // The strategy XML is tracked in the same way as the scripts, with a version compare
            // followed by a copy of version and text.
            if (mRegKey.StrategyXmlVersion != helper.StrategyXmlVersion)
            {
                mRegKey.StrategyXmlVersion = helper.StrategyXmlVersion;
                MondoAndroidHelper.LogDebug("Previous StrategyXml.Length=" + mRegKey.StrategyXml.Length.ToString());
                mRegKey.StrategyXml = helper.StrategyXml;
                MondoAndroidHelper.LogDebug("After StrategyXml.Length=" + mRegKey.StrategyXml.Length.ToString());
                updatedSomething = true;
            }

            // if javascripts updated..
            if (updatedSomething)
            {
                // Persist our registry to platform store
                mRegKey.SavePreferences();
              
                // and parse our strategies
                if (!Strategies.ParseStrategiesXml(mRegKey.StrategyXml))
                {
                    MondoAndroidHelper.LogDebug("Failed to load Strategies from Registry: " + Strategies.LastError);
                }
            }           
        }

        // get option details
        public MondoOptionDetails OptionDetails
        {
            get
            {
                // Each access builds a new object; editing it does not touch the registry until it
                // is passed to SetOptDetails.
                MondoOptionDetails result = new MondoOptionDetails();
                // Preferences are re-read from storage on every access before the values are
                // copied.
                mRegKey.RestorePreferences();
                result.LicenseAccepted = mRegKey.LicenseAccepted;
                result.VideoPlayingOnlyDuringWifi = mRegKey.VideoPlayingOnlyDuringWifi;
                result.VideoPlayingDuringRoaming = mRegKey.VideoPlayingDuringRoaming;
                result.PushNotificationAllowed = mRegKey.PushNotificationAllowed;
                result.EmailNotificationAllowed = mRegKey.EmailNotificationAllowed;
                result.AutoPlayAllowed = mRegKey.AutoPlayAllowed;
                result.OnlyPostVideosWithThumbnails = mRegKey.OnlyPostVideosWithThumbnails;
                result.UseBuffer = mRegKey.UseBuffer;
                result.FirstShare = mRegKey.FirstShare;
                result.ShowedShareCallout = mRegKey.ShowedShareCallout;
                result.ShowedEditCallout = mRegKey.ShowedEditCallout;
                result.excluded_domains = mRegKey.excluded_domains;
                return result;
            }
        }
        // update option details
        public async Task<bool> SetOptDetails(MondoOptionDetails value, bool updateServer = true)
        {
            // A null argument returns false without changing or saving anything.
            if (value != null)
            {
                // The same twelve fields that OptionDetails reads are copied back, so a round trip
                // through the two loses nothing; a new option must be added to both.
                mRegKey.LicenseAccepted = value.LicenseAccepted;
                mRegKey.VideoPlayingOnlyDuringWifi = value.VideoPlayingOnlyDuringWifi;
                mRegKey.VideoPlayingDuringRoaming = value.VideoPlayingDuringRoaming;
                mRegKey.PushNotificationAllowed = value.PushNotificationAllowed;
                mRegKey.EmailNotificationAllowed = value.EmailNotificationAllowed;
                mRegKey.OnlyPostVideosWithThumbnails = value.OnlyPostVideosWithThumbnails;
                mRegKey.AutoPlayAllowed = value.AutoPlayAllowed;
                mRegKey.UseBuffer = value.UseBuffer;
                mRegKey.FirstShare = value.FirstShare;
                mRegKey.ShowedShareCallout = value.ShowedShareCallout;
                mRegKey.ShowedEditCallout = value.ShowedEditCallout;
                mRegKey.excluded_domains = value.excluded_domains;
                // Saving before the server call keeps the local change even if UpdateOptions
                // fails; an exception from UpdateOptions is not caught here and reaches the caller
                // after the save.
                mRegKey.SavePreferences();

                if (updateServer)
                {
                    MondoAccountHelper accountHelper = new MondoAccountHelper();
                    // Only the registration key and seven option values are sent. The license,
                    // buffer and callout flags stay local, and the server call's result becomes
                    // the return value.
                    return await accountHelper.UpdateOptions(mRegKey.RegistrationKey,
                                                                        mRegKey.VideoPlayingOnlyDuringWifi,
                                                                        mRegKey.VideoPlayingDuringRoaming,
                                                                        mRegKey.EmailNotificationAllowed,
                                                                        mRegKey.PushNotificationAllowed,
                                                                        mRegKey.AutoPlayAllowed,
                                                                        mRegKey.OnlyPostVideosWithThumbnails,
                                                                        mRegKey.excluded_domains);
                }
                else
                    return true;
            }
            else
                return false;
        }

        // get registration details
        public MondoRegistrationDetails RegistrationDetails
        {
            get
            {
                MondoRegistrationDetails result = new MondoRegistrationDetails();
                // As with OptionDetails, stored preferences are re-read before the values are
                // copied.
                mRegKey.RestorePreferences();
                result.EmailAddress = mRegKey.EmailAddress;
                result.ScreenName = mRegKey.ScreenName;
                result.Country = mRegKey.Country;
                result.RegistrationKey = mRegKey.RegistrationKey;
                result.RegistrationState = mRegKey.RegistrationState;
                return result;
            }

            set
            {
                // A null value is ignored silently; otherwise all five fields are copied and saved
                // at once.
                if (value != null)
                {
                    mRegKey.EmailAddress = value.EmailAddress;
                    mRegKey.ScreenName = value.ScreenName;
                    mRegKey.Country = value.Country;
                    mRegKey.RegistrationKey = value.RegistrationKey;
                    mRegKey.RegistrationState = value.RegistrationState;
                    mRegKey.SavePreferences();
                }
            }
        }

        // Loads javascripts from Assets if needed
        private void LoadJavascriptFromAssets()
        {
            // Tracks whether any item was loaded, so preferences are written at most once at the
            // end.
            bool updatedSomething = false;
            // Only a blank stored version triggers a load. Once any version is stored, the bundled
            // file is not read here again, whatever version it carries.
            if (string.IsNullOrWhiteSpace(mRegKey.FindMediaJSVersion))
            {
                MondoAndroidHelper.LogDebug("Empty FindMediaJSVersion, load from Assets...");
                // The using block disposes the reader and, with it, the asset stream once the text
                // is read.
                using (var reader = new StreamReader(mContext.Assets.Open("find_media.min.js")))
                {
                    mRegKey.FindMediaJS = reader.ReadToEnd();
                }
                // The version is derived from the loaded text, so it is whatever GetVersion
                // extracts from the asset's content.
                mRegKey.FindMediaJSVersion = MondoAndroidJavascriptHelper.GetVersion(mRegKey.FindMediaJS);
                MondoAndroidHelper.LogDebug("Asset FindMediaJSVersion = " + mRegKey.FindMediaJSVersion);
                MondoAndroidHelper.LogDebug("Asset FindMediaJS Length = " + mRegKey.FindMediaJS.Length.ToString());
                updatedSomething = true;
            }

            if (string.IsNullOrWhiteSpace(mRegKey.AlignMediaJSVersion))
            {
                MondoAndroidHelper.LogDebug("Empty AlignMediaJSVersion, load from Assets...");
                using (var reader = new StreamReader(mContext.Assets.Open("align_media.min.js")))
                {
                    mRegKey.AlignMediaJS = reader.ReadToEnd();
                }
                mRegKey.AlignMediaJSVersion = MondoAndroidJavascriptHelper.GetVersion(mRegKey.AlignMediaJS);
                MondoAndroidHelper.LogDebug("Asset AlignMediaJSVersion = " + mRegKey.AlignMediaJSVersion);
                MondoAndroidHelper.LogDebug("Asset AlignMediaJS Length = " + mRegKey.AlignMediaJS.Length.ToString());
                updatedSomething = true;
            }

            if (string.IsNullOrWhiteSpace(mRegKey.PlayVideoJSVersion))
            {
                MondoAndroidHelper.LogDebug("Empty PlayVideoJSVersion, load from Assets...");
                using (var reader = new StreamReader(mContext.Assets.Open("play_video.min.js")))
                {
                    mRegKey.PlayVideoJS = reader.ReadToEnd();
                }
                mRegKey.PlayVideoJSVersion = MondoAndroidJavascriptHelper.GetVersion(mRegKey.PlayVideoJS);
                MondoAndroidHelper.LogDebug("Asset PlayVideoJSVersion = " + mRegKey.PlayVideoJSVersion);
                MondoAndroidHelper.LogDebug("Asset PlayVideoJS Length = " + mRegKey.PlayVideoJS.Length.ToString());
                updatedSomething = true;
            }

            if (string.IsNullOrWhiteSpace(mRegKey.YouTubeVideoJSVersion))
            {
                MondoAndroidHelper.LogDebug("Empty YouTubeVideoJSVersion, load from Assets...");
                using (var reader = new StreamReader(mContext.Assets.Open("yt_video.min.js")))
                {
                    mRegKey.YouTubeVideoJS = reader.ReadToEnd();
                }
                mRegKey.YouTubeVideoJSVersion = MondoAndroidJavascriptHelper.GetVersion(mRegKey.YouTubeVideoJS);
                MondoAndroidHelper.LogDebug("Asset YouTubeVideoJSVersion = " + mRegKey.YouTubeVideoJSVersion);
                MondoAndroidHelper.LogDebug("Asset YouTubeVideoJS Length = " + mRegKey.YouTubeVideoJS.Length.ToString());
                updatedSomething = true;
            }

            if (string.IsNullOrWhiteSpace(mRegKey.StrategyXmlVersion))
            {
                MondoAndroidHelper.LogDebug("Empty StrategyXmlVersion, load from Assets...");
                // The strategy XML is versioned with the same helper as the scripts, so its
                // version also comes from its content.
                using (var reader = new StreamReader(mContext.Assets.Open("strategy.xml")))
                {
                    mRegKey.StrategyXml = reader.ReadToEnd();
                }
                mRegKey.StrategyXmlVersion = MondoAndroidJavascriptHelper.GetVersion(mRegKey.StrategyXml);
                MondoAndroidHelper.LogDebug("Asset StrategyXmlVersion = " + mRegKey.StrategyXmlVersion);
                MondoAndroidHelper.LogDebug("Asset StrategyXml Length = " + mRegKey.StrategyXml.Length.ToString());
                updatedSomething = true;
            }

            if (updatedSomething)
            {
                mRegKey.SavePreferences();
            }
        }

        // Parse (deserialize) our strategies xml
        private void ParseStrategies()
        {
            // Parses whatever the registry now holds, whether restored, seeded from assets or
            // downloaded; a failure is only logged, and loading continues.
            if (!Strategies.ParseStrategiesXml(mRegKey.StrategyXml))
            {
                MondoAndroidHelper.LogDebug("Failed to load Strategies from Registry: " + Strategies.LastError);
            }
        }
    }

    /// <summary>
    /// Plain carrier filled and read by the RegistrationDetails property; it has no behaviour of
    /// its own.
    /// </summary>
    public class MondoRegistrationDetails
    {
        public string EmailAddress { get; set; }
        public string ScreenName { get; set; }
        public string Country { get; set; }
        public string RegistrationKey { get; set; }
        public TelritroRegistrationState RegistrationState { get; set; }
    }

    /// <summary>
    /// With opt-in serialization, Json.NET writes only members marked JsonProperty. All twelve are
    /// marked, so a new property without the attribute would be left out of the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MondoOptionDetails
    {
        [JsonProperty]
        public bool LicenseAccepted { get; set; }
        [JsonProperty]
        public bool VideoPlayingOnlyDuringWifi { get; set; }
        [JsonProperty]
        public bool VideoPlayingDuringRoaming { get; set; }
        [JsonProperty]
        public bool OnlyPostVideosWithThumbnails { get; set; }
        [JsonProperty]
        public bool PushNotificationAllowed { get; set; }
        [JsonProperty]
        public bool EmailNotificationAllowed { get; set; }
        [JsonProperty]
        public bool AutoPlayAllowed { get; set; }
        [JsonProperty]
        public bool UseBuffer { get; set; }
        [JsonProperty]
        public bool FirstShare { get; set; }
        [JsonProperty]
        public bool ShowedShareCallout { get; set; }
        [JsonProperty]
        public bool ShowedEditCallout { get; set; }
        /// <summary>
        /// Without a name argument the JSON key is the member name, so renaming this property
        /// changes the serialized key.
        /// </summary>
        [JsonProperty]
        public string excluded_domains { get; set; }
    }
}
