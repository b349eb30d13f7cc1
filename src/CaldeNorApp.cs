/*
 * Keeps the app-wide playback state for a media player: the loaded config, one shared media list,
 * the index of the item playing and of the item to preload, and two player states that swap the
 * roles of visible player and hidden preloader. OnCreate builds these objects and starts a
 * 2-second timer that fetches more media whenever navigation has flagged that the list is running
 * low. Navigation methods move the play index, reset the preload index to -1 so UpdatePreloadIndex
 * works it out again on the next read, and write the play index to shared preferences. Fetches
 * share one interlocked flag, so only one runs at a time. QA lists differ throughout: they do not
 * wrap at the end and never ask for a refill.
 */
namespace ElbeRel
{
	using System;
    using System.IO;
    using System.Timers;
	using System.Threading.Tasks;
	using System.Collections.Generic;
	
	using Android.App;
    using Android.Net;
    using Android.Views;
    using Android.Runtime;
    using Android.Webkit;
    using Android.Graphics;
    using Android.Content;
    using Android.Preferences;
    using Android.Content.PM;
    using Android.Net.Wifi;
    using Android.Telephony;

    /// <summary>
    /// Registers this class as the Android Application object. Android creates it before any
    /// activity, so the state below lives for the whole process.
    /// </summary>
    [Application(
        Debuggable = false,
        Label = "CaldeNor")]
    class CaldeNorApp : Application
    {
        public MondoConfig mConfig = null;
        /// <summary>
        /// Created once in OnCreate and never reassigned afterwards; searches and fetches clear and
        /// append into this same object, so a reference taken from GetMediaList stays current.
        /// </summary>
        public MondoMediaList mMediaList = null;
        private MondoMediaListHelper mMediaListHelper = null;
        /// <summary>
        /// Fetch-in-progress flag holding 0 or 1. It is an int because Interlocked.CompareExchange
        /// in DoGetMediaList needs an int field; the finally block there resets it.
        /// </summary>
        private int mGettingMediaList = 0;
        /// <summary>
        /// A System.Timers.Timer, so its Elapsed handler runs on a thread-pool thread, not the UI
        /// thread.
        /// </summary>
        private Timer mTimerService = null;

        /// <summary>
        /// Index into mMediaList of the item playing; -1 means none. It is saved under the
        /// "play_index" preference by SaveSelectedMedia and read back by LoadSaveSelectedMedia.
        /// </summary>
        private int mPlayIndex = -1;
        /// <summary>
        /// Index of the item to load in the hidden player; -1 means not yet worked out. Each method
        /// that moves mPlayIndex sets this back to -1.
        /// </summary>
        private int mPreloadIndex = -1;
        /// <summary>
        /// Set only by PlayMediaByID and read only by GoToSelectedMedia; nothing resets it, so a
        /// later GoToSelectedMedia reuses the last match.
        /// </summary>
        private int mSelectedIndex = -1;

        public int PlayIndex
        {
            get { return mPlayIndex; }
        }

        /// <summary>
        /// 1 means PlayerState1 is the visible player and PlayerState2 preloads; 2 means the
        /// reverse. SwapPlayerPreloader flips it, and the four player/preloader accessors below
        /// read it.
        /// </summary>
        private int mPlayerStatePlayerIndex = 1;
        public CaldeNorState PlayerState1 { get; private set; }
        public CaldeNorState PlayerState2 { get; private set; }
		
		public Typeface main_font;
		public Typeface main_bold_font;
        public Typeface main_light_font;

        /// <summary>
        /// Constructor that Xamarin.Android needs in order to wrap the Java-side Application
        /// instance it creates.
        /// </summary>
        public CaldeNorApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            // An exception at any step skips every later step in this block, so fields assigned
            // after the failing line stay null.
            try
			{
				// Initialize the font types
				main_font = Typeface.CreateFromAsset(Assets, "Lato-Regular.ttf");
                main_bold_font = Typeface.CreateFromAsset(Assets, "Lato-Bold.ttf");
                main_light_font = Typeface.CreateFromAsset(Assets, "Lato-Light.ttf");
                // The handler only logs; it does not stop the process from ending when
                // IsTerminating is true.
                AppDomain.CurrentDomain.UnhandledException += (sender, e) => {
                    var ex = (Exception)e.ExceptionObject;
                    MondoAndroidHelper.LogException("AppDomain UnhandledException", ex, e.IsTerminating);
                };

                MondoAndroidHelper.LogDebug("CaldeNorApp Creating...");
                MondoAndroidHelper.LogDebug("PackageName = " + ApplicationContext.PackageName);
                PackageInfo info = PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0);
                if (info != null)
                {
                    MondoAndroidHelper.LogDebug("VersionCode = " + info.VersionCode);
                    MondoAndroidHelper.LogDebug("VersionName = " + info.VersionName);
                }

                base.OnCreate();
                // "0" is the search ID in use before any manual or saved search replaces it;
                // DoGetMediaList sends whatever value is here.
                SearchID = "0";
                mConfig = new MondoConfig(this);
                mConfig.LoadConfig();
                mMediaList = new MondoMediaList();
                mMediaListHelper = new MondoMediaListHelper();

                PlayerState1 = new CaldeNorState(this);
                PlayerState2 = new CaldeNorState(this);
                // Player 1 starts visible and player 2 starts as preloader, which matches index 1
                // in the accessors below.
                mPlayerStatePlayerIndex = 1;
                PlayerState1.PreloadMode = false;
                PlayerState2.PreloadMode = true;

                SoundOn = true;

                GetMediaListRequested = false;
                // The timer repeats every 2000 ms. Each tick only calls DoGetMediaList when the
                // list is not a QA list and UpdatePreloadIndex or GoToNextMedia has set
                // GetMediaListRequested; DoGetMediaList clears the flag when it finishes.
                mTimerService = new Timer();
                mTimerService.Interval = 2000;
                mTimerService.Elapsed += async (sender, e) =>
                {
                    if (!IsQAList && GetMediaListRequested) 
                    {
                        await DoGetMediaList();
                       
                    }
                };
                mTimerService.Start();
            }
			catch (System.Exception ex)
			{
				MondoAndroidHelper.LogException("CaldeNorApp.OnCreate", ex);
			}
        }

        public override void OnTerminate()
        {
            try
            {
                // The timer is stopped first, so no tick starts a fetch while the config is saved
                // and the list is disposed.
                mTimerService.Stop();
                mConfig.SaveConfig();
                mMediaList.Dispose();
                base.OnTerminate();
                MondoAndroidHelper.LogDebug("CaldeNorApp Terminated");
            }
			catch (System.Exception ex)
			{
				MondoAndroidHelper.LogException("CaldeNorApp.OnTerminate", ex);
			}
        }

        public string GetMediaListJson()
        {
            try
            {
                // Passes the play index so the JSON can reflect the current item. On failure the
                // caller gets an empty string, not an exception.
                return mMediaListHelper.MediaListToJsonString(mMediaList, mPlayIndex);
            }
			catch (System.Exception ex)
			{
				MondoAndroidHelper.LogException("CaldeNorApp.GetMediaListJson", ex);
                return String.Empty;
			}
        }

        public MondoMediaList GetMediaList()
        {
            return mMediaList;
        }

        /// <summary>
        /// Compares only against the upper bound. With 3 items and mPlayIndex of -1 this returns
        /// true, and GetCurrentPlayingMedia then turns the -1 into 0.
        /// </summary>
        public bool HasPlayingMedia
        {
            get
            {
                bool hasPlayingMedia = false;
                int count = mMediaList.MediaCount;
                if (count > 0 && mPlayIndex < count)
                {
                    hasPlayingMedia = true;
                }
                return hasPlayingMedia;
            }
        }

        public MondoMedia GetCurrentPlayingMedia()
        {
            try
			{
                // On the first read after a list loads with no item chosen, playback starts at
                // item 0 and that index is saved.
                if (mMediaList.MediaCount > 0 && mPlayIndex < 0)
                {
                    mPlayIndex = 0;
                    SaveSelectedMedia();
                    MondoAndroidHelper.LogDebug("GetCurrentPlayingMedia: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                }
                return mMediaList.GetMediaByIndex(mPlayIndex);
            }
			catch (System.Exception ex)
			{
				MondoAndroidHelper.LogException("CaldeNorApp.GetCurrentMedia", ex);
                return null;
			}
        }

        /// <summary>
        /// Each call runs UpdatePreloadIndex, which moves a preload index that differs from the
        /// play index one step further. Example: play 0, preload -1 gives 1; a second call gives 2.
        /// </summary>
        public MondoMedia GetCurrentPreloadMedia()
        {
            try
            {
                UpdatePreloadIndex();
                return mMediaList.GetMediaByIndex(mPreloadIndex);
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.GetCurrentMedia", ex);
                return null;
            }
        }

        /// <summary>
        /// Works out the next preload index from the play and preload indexes. It yields -1 when
        /// nothing is playable, when the list has one item, or on an exception. At the end of the
        /// list a normal list wraps to 0 while a QA list gets -1.
        /// </summary>
        private void UpdatePreloadIndex()
        {
            try
            {
                int preloadIndex = -1;
                int count = mMediaList.MediaCount;
                if (mMediaList.PlayableMediaCount > 0 && count > 0)
                {
                    if (count == 1)
                    {
                        preloadIndex = -1;
                    }
                    else if (mPreloadIndex < 0 || mPreloadIndex == mPlayIndex)
                    {
                        if (mPlayIndex < 0)
                        {
                            preloadIndex = -1;
                        }
                        else if (mPlayIndex >= count - 1)
                        {
                            preloadIndex = IsQAList ? -1 : 0;
                        }
                        else
                        {
                            preloadIndex = mPlayIndex + 1;
                        }
                    }
                    else if (mPreloadIndex >= count - 1)
                    {
                        preloadIndex = IsQAList ? -1 : 0;
                    }
                    else
                    {
                        preloadIndex = mPreloadIndex + 1;
                    }

                    // Keeps the preload off the playing item. Example: 2 items, play 0, preload 1
                    // → the wrap gives 0, which equals play, so 1 is used. With play -1 and count
                    // 3 the first branch gives -1, which equals play, so 0 is used.
                    if (preloadIndex == mPlayIndex)
                    {
                        if (mPlayIndex >= count - 1)
                        {
                            preloadIndex = IsQAList ? -1 : 0;
                        }
                        else
                        {
                            preloadIndex = mPlayIndex + 1;
                        }
                    }
                    // Asks the timer for more media when the preload is within the last three
                    // items of a list of at least 5. Example: 10 items and preload 7 sets the
                    // request.
                    if (count >= 5 && preloadIndex >= count - 3 && !IsQAList)
                    {
                        GetMediaListRequested = true;
                    }
                }
                mPreloadIndex = preloadIndex;
                MondoAndroidHelper.LogDebug("UpdatePreloadIndex: PlayIndex=" + mPlayIndex
                            + " PreloadIndex=" + mPreloadIndex);
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.UpdatePreloadIndex", ex);
                mPreloadIndex = -1;
            }
        }

        /// <summary>
        /// Reads the index saved by SaveSelectedMedia from the same preferences file, falling back
        /// to 0 if nothing is stored. The preload index is cleared so it is worked out again
        /// against the restored play index.
        /// </summary>
        public void LoadSaveSelectedMedia()
        {
            MondoAndroidHelper.LogDebug("CaldeNorApp SaveSelectedMedia ");
            var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            prefs.GetInt("play_index", 0);
            mPlayIndex = prefs.GetInt("play_index", 0);
            mPreloadIndex = -1;
        }

        public void SaveSelectedMedia()
        {
            MondoAndroidHelper.LogDebug("CaldeNorApp SaveSelectedMedia ");
            var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            // Commit writes synchronously. It runs after every navigation, search and fetch, so
            // the saved index follows the latest move.
            var prefEditor = prefs.Edit();
            prefEditor.PutInt("play_index", mPlayIndex);
            prefEditor.Commit();
        }

        /// <summary>
        /// Moves playback to the index chosen by PlayMediaByID. It returns false and leaves the
        /// indexes unchanged when the list is empty or that index is outside the list.
        /// </summary>
        public bool GoToSelectedMedia(CaldeNorState currentPlayerState)
        {
            try
            {
                bool result = true;
                int count = mMediaList.MediaCount;
                if (count <= 0 || mSelectedIndex < 0 || mSelectedIndex >= count)
                {
                    result = false;
                }
                else
                {
                    mPlayIndex = mSelectedIndex;
                    SaveSelectedMedia();
                    mPreloadIndex = -1;
                    MondoAndroidHelper.LogDebug("GoToSelectedMedia: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                }
                return result;
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.GoToSelectedMedia", ex);
                return false;
            }
        }

        public async Task<bool> GoToNextMedia(CaldeNorState currentPlayerState)
        {
            try
            {
                bool result = true;
                int nextIndex = -1;
                int count = mMediaList.MediaCount;

                // Only selected playable items count here; when there are none, playback is
                // stopped by setting both indexes to -1.
                if (mMediaList.SelectedPlayableMediaCount > 0 && count > 0)
                {
                    if (count > 1)
                    {
                        if (mPlayIndex < 0)
                        {
                            nextIndex = IsQAList ? -1 : 0;
                        }
                        else if (mPlayIndex >= count - 1)
                        {
                            // At the last item, a first item with a negative numeric ID keeps
                            // playback on the last item; otherwise it wraps to 0. Example: 4
                            // items, play 3 → 0, or 3 if item 0's ID is "-2". A non-numeric ID
                            // throws, is logged, and returns false with the indexes unchanged.
                            if (Int32.Parse(mMediaList.MediaItems[0].ID) < 0)
                            {
                                nextIndex = count - 1;
                            }
                            else
                            {
                                nextIndex = 0;
                            }
                        }
                        else
                        {
                            nextIndex = mPlayIndex + 1;
                        }

                        // Measured from the old play index before it moves: three or fewer
                        // selected playable items left after it flags a background fetch.
                        if (!IsQAList && mMediaList.RemainingSelectedPlayableMediaCount(mPlayIndex)<=3)
                        {
                            GetMediaListRequested = true;
                        }

                        mPlayIndex = nextIndex;
                        mPreloadIndex = -1;
                        MondoAndroidHelper.LogDebug("GoToNextMedia[1]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                    }
                    else if (count == 1)
                    {
                        // A single-item list returns false because there is nowhere else to go; a
                        // QA list also stops playback here.
                        if (IsQAList)
                        {
                            mPlayIndex = -1;
                            mPreloadIndex = -1;
                        }
                        else
                        {
                            mPlayIndex = 0;
                            mPreloadIndex = -1;
                        }
                        MondoAndroidHelper.LogDebug("GoToNextMedia[2]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                        result = false;
                    }
                }
                else
                {
                    mPlayIndex = -1; // Telritro Media List is Empty
                    mPreloadIndex = -1;
                    MondoAndroidHelper.LogDebug("GoToNextMedia[3]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                    result = false;
                }
                SaveSelectedMedia();
                return result;
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.GoToNextMedia", ex);
                return false;
            }
        }

        /// <summary>
        /// Steps back one item and wraps to the last item from 0 or below; an index at or past the
        /// end also goes to the last item. Example: 4 items, play 0 → 3, play 2 → 1. Unlike
        /// GoToNextMedia, QA lists wrap here too.
        /// </summary>
        public bool GoToPreviousMedia(CaldeNorState currentPlayerState)
        {
            try
            {
                bool result = true;
                int count = mMediaList.MediaCount;
                int selectedPlayablecount = mMediaList.SelectedPlayableMediaCount;
                int previousIndex = -1;
                if (selectedPlayablecount > 0 && count > 0)
                {
                    if (count > 1)
                    {
                        if (mPlayIndex <= 0)
                        {
                            previousIndex = count - 1;
                        }
                        else if (mPlayIndex >= count)
                        {
                            previousIndex = count - 1;
                        }
                        else
                        {
                            previousIndex = mPlayIndex - 1;
                        }
                        mPlayIndex = previousIndex;
                        mPreloadIndex = -1;
                        MondoAndroidHelper.LogDebug("GoToPreviousMedia[1]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                    }
                    else if (count == 1)
                    {
                        mPlayIndex = 0;
                        mPreloadIndex = -1;
                        MondoAndroidHelper.LogDebug("GoToPreviousMedia[2]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                        result = false;
                    }
                }
                else
                {
                    mPlayIndex = -1; // Telritro Media List is Empty
                    mPreloadIndex = -1;
                    MondoAndroidHelper.LogDebug("GoToPreviousMedia[3]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                    result = false;
                }
                SaveSelectedMedia();
                return result;
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.GoToPreviousMedia", ex);
                return false;
            }
        }

        /// <summary>
        /// Does not change playback: it only records the first item whose ID string equals id, for
        /// GoToSelectedMedia to use. When nothing matches it returns false and keeps the earlier
        /// mSelectedIndex.
        /// </summary>
        public bool PlayMediaByID(String id)
        {
            try
            {
                int count = mMediaList.MediaCount;
                bool found = false;
                for (int i=0; i < count; i++)
                {
                    MondoMedia media = mMediaList.GetMediaByIndex(i);
                    if (media != null && media.ID == id)
                    {
                        mSelectedIndex = i;
                        found = true;
                        break;
                    }
                }
                return found;
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.PlayMediaByID", ex);
                return false;
            }
        }

        /// <summary>
        /// Search ID that DoGetMediaList and UpdateAdminQA send to the server; ManualSearch and
        /// SearchFromSaved replace it with the one their result returns.
        /// </summary>
        private string SearchID { get; set; }
        public void Initialize()
        {
            SearchID = "0";
            // A list saved within 3 hours comes back at startup, when the list is still empty.
            if (mMediaList.MediaCount == 0 && checkSavedMediaList() && SearchFromSaved())
            {
                // Runs after SearchFromSaved has set the play index to 0, so the saved index
                // replaces that 0.
                LoadSaveSelectedMedia();
            }
        }

        /// <summary>
        /// The current list is cleared only when the search returns items, so a search with no
        /// results keeps what is already loaded. New results start playing at item 0, and the list
        /// is saved together with its search ID.
        /// </summary>
        public async Task<bool> ManualSearch(string searchTerm, string notificationId, string alertId, int sort_by_date, int include_previously_posted)
        {
            bool result = false;
            try
            {
                MondoMediaSearchResult searchResult = await mMediaListHelper.GetMediaListBySearchTerm(mConfig.RegistrationKey, searchTerm, notificationId, alertId, sort_by_date, include_previously_posted);
                if (searchResult!=null && searchResult.Success)
                {
                    MondoMediaList mediaList = searchResult.MediaList;
                    if (mediaList != null)
                    {
                        if (mediaList.MediaCount > 0)
                        {
                            if (mediaList.IsQAList)
                            {
                                // ClearMediaList also resets IsQAList to false. The QA flag then
                                // comes only from the appended list, since Append's handling of it
                                // is not in this code.
                                await ClearMediaList("Before Loading QA List");
                            }
                            else
                            {
                                await ClearMediaList("Before Loading manual search");
                            }
                            SearchID = searchResult.SearchID;
                            mMediaList.Append(mediaList);
                            mMediaListHelper.saveMediaList(mMediaList, SearchID);
                            mPlayIndex = 0;
                            mPreloadIndex = -1;
                            MondoAndroidHelper.LogDebug("ManualSearch[1]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                            result = true;
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("Failed to get media list");
                        }
                    }
                    else
                    {
                        // When there are no results and nothing is loaded either, both indexes are
                        // set to -1 so nothing claims to be playing.
                        if (mMediaList.MediaCount <= 0)
                        {
                            mPlayIndex = -1;
                            mPreloadIndex = -1;
                            MondoAndroidHelper.LogDebug("ManualSearch[2]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.ManualSearch", ex);
            }
            // Runs even after an exception, so the saved index always matches mPlayIndex when this
            // method returns.
            SaveSelectedMedia();
            return result;
        }

        public bool checkSavedMediaList()
        {
            return mMediaListHelper.checkSavedMediaList();
        }
        /// <summary>
        /// Appends the saved list without clearing first. Initialize calls this only when the list
        /// is empty, and any exception here resets both indexes to -1.
        /// </summary>
        public bool SearchFromSaved()
        {
            bool result = false;
            try
            {
                MondoMediaSearchResult searchResult = mMediaListHelper.loadSavedMediaList();
                if (searchResult != null && searchResult.Success)
                {
                    MondoMediaList mediaList = searchResult.MediaList;
                    if (mediaList != null)
                    {
                        if (mediaList.MediaCount > 0)
                        {
                            SearchID = searchResult.SearchID;
                            mMediaList.Append(mediaList);
                            mPlayIndex = 0;
                            mPreloadIndex = -1;
                            MondoAndroidHelper.LogDebug("SavedSearch[1]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                            result = true;
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("Failed to get media list");
                        }
                    }
                    else
                    {
                        if (mMediaList.MediaCount <= 0)
                        {
                            mPlayIndex = -1;
                            mPreloadIndex = -1;
                            MondoAndroidHelper.LogDebug("SavedSearch[2]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                mPlayIndex = -1;
                mPreloadIndex = -1;
                MondoAndroidHelper.LogException("CaldeNorApp.SavedSearch", ex);
            }
            return result;
        }

        /// <summary>
        /// Set by UpdatePreloadIndex and GoToNextMedia, read by the timer tick, and cleared in
        /// DoGetMediaList's finally block, even when the fetch fails.
        /// </summary>
        private bool GetMediaListRequested { get; set; }

        public async Task<bool> GetMoreMediaList()
        {
            return await DoGetMediaList();
        }

        /// <summary>
        /// Fetches the next batch for the current search ID. If another fetch holds the flag, it
        /// skips the fetch, saves the index, and returns false.
        /// </summary>
        private async Task<bool> DoGetMediaList()
        {
            try
            {
                bool result = false;
                // Checked and set in one step, so a timer tick and a caller cannot both start a fetch.
                if (System.Threading.Interlocked.CompareExchange(ref mGettingMediaList, 1, 0) == 0)
                {
                    MondoAndroidHelper.LogDebug("CaldeNorApp.DoGetMediaList starts...");
                    try
                    {
                    MondoMediaSearchResult searchResult = await mMediaListHelper.GetMediaListBySearchID(mConfig.RegistrationKey, SearchID, "");
                    if (searchResult != null)
                    {
                        if (searchResult.Success)
                        {
                            MondoMediaList mediaList = searchResult.MediaList;
                            // If QA List all of the items are assumed to be QA list
                            if (IsQAList || mediaList.IsQAList)
                            {
                                await ClearMediaList("Before Loading Next QA Media List");
                                mMediaList.IsQAList = true;
                            }
                            else if (mediaList.MediaCount > 6 && Int32.Parse(mediaList.MediaItems[0].ID) < 0)
                            {
                                await ClearMediaList("Before Loading Curation QA Media List");
                                mPlayIndex = -1;
                                mPreloadIndex = -1;
                            }
                            else
                            {
                                MondoAndroidHelper.LogDebug(String.Format("Adding {0} Items to current Media List({1})", mediaList.MediaCount, mMediaList.MediaCount));
                            }
                            mMediaList.Append(mediaList);
                            mMediaListHelper.saveMediaList(mMediaList, SearchID);
                            MondoAndroidHelper.LogDebug(String.Format("The current Media List now contains {0} Items", mMediaList.MediaCount));
                            result = true;
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("CaldeNorApp.DoGetMediaList Failed to GetMediaListBySearchID: " + searchResult.ErrorMessage);
                        }
                    }
                    else
                    {
                        MondoAndroidHelper.LogDebug("CaldeNorApp.DoGetMediaList Failed to GetMediaListBySearchID");
                    }
                    }
                    finally
                    {
                        mGettingMediaList = 0;
                        GetMediaListRequested = false;                        
                        MondoAndroidHelper.LogDebug("CaldeNorApp.DoGetMediaList done.[" + result.ToString() + "]");
                    }
                }

                SaveSelectedMedia();
                return result;
			}
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("CaldeNorApp.DoGetMediaList", ex);
                return false;
            }
        }

        /// <summary>
        /// For a normal list, evaluates the MediaPlayable getter on each item after the playing one
        /// and discards the value. It then empties the list and resets the QA flag, which callers
        /// that load a QA list must set again.
        /// </summary>
        public async Task ClearMediaList(string where)
        {            
            if (!(mMediaList.IsQAList) && mPlayIndex+1 < mMediaList.MediaCount)
            {
                where += ": Media List Cleared";
                for (int i = mPlayIndex+1; i < mMediaList.MediaCount; i++)
                {
                    MondoMedia media = mMediaList.GetMediaByIndex(i);
                    if (media!=null)
                    {
                        _ = media.MediaPlayable;
                    }
                }
            }
            mMediaList.Clear();
            mMediaList.IsQAList = false;
            MondoAndroidHelper.LogDebug("Reset IsQAList to false");
        }

        /// <summary>
        /// These three flags change only in RefreshNetworkStatus; CanVideoPlay calls it before
        /// reading them.
        /// </summary>
        public bool NetworkIsConnected { get; private set;}
        public bool NetworkIsWifi { get; private set; }
        public bool NetworkIsRoaming { get; private set; }

        /// <summary>
        /// Queried from WifiManager on each read, so it reflects whether Wi-Fi is switched on at
        /// that moment.
        /// </summary>
        private bool IsWifiEnabled
        {
            get
            {
                var wifiManager = (WifiManager)GetSystemService(Context.WifiService);
                return wifiManager.IsWifiEnabled;
            }
        }

        public void RefreshNetworkStatus()
        {
            var connectivityManager = ((ConnectivityManager)GetSystemService(ConnectivityService));
            if (connectivityManager == null)
            {
                NetworkIsConnected = false;
                NetworkIsWifi = false;
                NetworkIsRoaming = false;
            }
            else
            {
                var activeConnection = connectivityManager.ActiveNetworkInfo;
                if (activeConnection == null)
                {
                    NetworkIsConnected = false;
                    NetworkIsWifi = false;
                    NetworkIsRoaming = false;
                }
                else
                {
                    if (activeConnection.IsConnected)
                    {
                        NetworkIsConnected = true;
                        var firstConnectionType = activeConnection.Type;
                        var firstConnectionSubType = activeConnection.Subtype;
                        // Counts as Wi-Fi only when the active network is Wi-Fi and Wi-Fi is
                        // enabled; WiMAX also counts. Mobile takes its roaming state from the
                        // network info. Any other type, such as Ethernet, is treated as roaming,
                        // so CanVideoPlay blocks it when roaming playback is off.
                        if ((IsWifiEnabled && firstConnectionType == ConnectivityType.Wifi)
                             || firstConnectionType == ConnectivityType.Wimax)
                        {
                            NetworkIsWifi = true;
                            NetworkIsRoaming = false;
                        }
                        else if (firstConnectionType == ConnectivityType.Mobile)
                        {
                            NetworkIsWifi = false;
                            NetworkIsRoaming = activeConnection.IsRoaming;
                        }
                        else
                        {
                            NetworkIsWifi = false;
                            NetworkIsRoaming = true;
                        }
                    }
                    else
                    {
                        NetworkIsConnected = false;
                        NetworkIsWifi = false;
                        NetworkIsRoaming = false;
                    }
                }
            }
            MondoAndroidHelper.LogDebug("NetworkIsConnected: " + NetworkIsConnected);
            MondoAndroidHelper.LogDebug("NetworkIsRoaming: " + NetworkIsRoaming);
            MondoAndroidHelper.LogDebug("NetworkIsWiFi: " + NetworkIsWifi);
        }

        public string ReasonVideoCannotPlay { get; private set; }

        public bool AutoPlayAllowed
        {
            get { return mConfig.AutoPlayAllowed; }
        }

        /// <summary>
        /// Refreshes the network state on each read and sets ReasonVideoCannotPlay to the first
        /// blocking reason: no connection, then Wi-Fi-only, then roaming. On Wi-Fi it always
        /// returns true.
        /// </summary>
        public bool CanVideoPlay
        {
            get
            {
                bool result = true;
                ReasonVideoCannotPlay = String.Empty;
                
                RefreshNetworkStatus();
                if (!NetworkIsConnected)
                {
                    ReasonVideoCannotPlay = GetString(Resource.String.cannot_play_no_internet);
                    result = false;
                }
                else if (!NetworkIsWifi)
                {
                    if (mConfig.VideoPlayingOnlyDuringWifi)
                    {
                        ReasonVideoCannotPlay = GetString(Resource.String.cannot_play_wifi_only);
                        result = false;
                    }
                    else if (NetworkIsRoaming && !mConfig.VideoPlayingDuringRoaming)
                    {
                        ReasonVideoCannotPlay = GetString(Resource.String.cannot_play_roaming);
                        result = false;
                    }
                }

                MondoAndroidHelper.LogDebug("CanVideoPlay result = " + result);
                MondoAndroidHelper.LogDebug("CanVideoPlay ReasonVideoCannotPlay = " + ReasonVideoCannotPlay);
                return result;
            }
        }

        private String mAsyncJS = null;
        public string AsyncJS
        {
            get
            {
                // Reads the asset once and caches it; it is read again only while the cached text
                // is null or whitespace.
                if (String.IsNullOrWhiteSpace(mAsyncJS))
                {
                    using (StreamReader reader = new StreamReader(Assets.Open("async.min.js")))
                    {
                        mAsyncJS = reader.ReadToEnd();
                    }
                }
                return mAsyncJS;
            }
        }

        /// <summary>
        /// These members read from or hand off to mConfig, so they need OnCreate to have created
        /// it.
        /// </summary>
        public string FindMediaJS { get { return mConfig.FindMediaJS; } }
        public string AlignMediaJS { get { return mConfig.AlignMediaJS; } }
        public string PlayVideoJS { get { return mConfig.PlayVideoJS; } }
        public string YouTubeVideoJS { get { return mConfig.YouTubeVideoJS; } }

        public string RegistrationKey { get { return mConfig.RegistrationKey; } }
        public bool IsGCMRegistered { get { return mConfig.IsGCMRegistered; } }
        public string GcmKey { get { return mConfig.GcmKey; } }
        public bool IsRegistered { get { return mConfig.IsRegistered; } }
        public MondoStrategies Strategies { get { return mConfig.Strategies; } }
        public string TagCloudText { get { return mConfig.TagCloudText; } }
        public MondoOptionDetails OptionDetails { get { return mConfig.OptionDetails; } }
        public async Task<bool> SetOptDetails(MondoOptionDetails details, bool updateServer=true)
        {
            return await mConfig.SetOptDetails(details, updateServer);
        }

        public async Task<bool> GetTagCloudText(bool afterManualSearch)
        {
            return await mConfig.GetTagCloudText(afterManualSearch);
        }

        public async Task GetFavourites()
        {
            await mConfig.GetFavourites();
        }

        public async Task SetFavourites()
        {
            await mConfig.SetFavourites();
        }

        public void UpdateJS()
        {
            mConfig.UpdateJS();
        }

        public MondoRegistrationDetails RegistrationDetails
        {
            get { return mConfig.RegistrationDetails; }
            set { mConfig.RegistrationDetails = value; }
        }

        public string FavouritesString
        {
            get { return mConfig.FavouritesString; }
            set { mConfig.FavouritesString = value; }
        }

        public void SaveConfig()
        {
            mConfig.SaveConfig();
        }

        public bool SoundOn { get; set; }

        /// <summary>
        /// Returns the visible player state; PlayerStatePreloader always returns the other one,
        /// based on mPlayerStatePlayerIndex.
        /// </summary>
        public CaldeNorState PlayerStatePlayer
        {
            get
            {
                if (mPlayerStatePlayerIndex == 1)
                {
                    return PlayerState1;
                }
                else
                {
                    return PlayerState2;
                }
            }
        }

        public CaldeNorState PlayerStatePreloader
        {
            get
            {
                if (mPlayerStatePlayerIndex == 1)
                {
                    return PlayerState2;
                }
                else
                {
                    return PlayerState1;
                }
            }
        }

        /// <summary>
        /// Compares WebView references, so only the exact view held by the current player state
        /// matches.
        /// </summary>
        public bool IsWebViewPlayer(WebView view)
        {
            if (mPlayerStatePlayerIndex == 1)
            {
                return view == PlayerState1.WebView;
            }
            else
            {
                return view == PlayerState2.WebView;
            }
        }

        public bool IsWebViewPreloader(WebView view)
        {
            if (mPlayerStatePlayerIndex == 1)
            {
                return view == PlayerState2.WebView;
            }
            else
            {
                return view == PlayerState1.WebView;
            }
        }

        /// <summary>
        /// Checks the preload slot first, the usual case after a swap, and otherwise scans the list
        /// by reference. An item not in the list leaves both indexes unchanged.
        /// </summary>
        public void SetMediaAsCurrentPlayingMedia(MondoMedia media)
        {
            int playIndex = -1;
            if (mPreloadIndex != -1)
            {
                MondoMedia preloadMedia = mMediaList.GetMediaByIndex(mPreloadIndex);
                if (media == preloadMedia)
                {
                    playIndex = mPreloadIndex;
                }
            }

            if (playIndex < 0)
            {
                for (int i = 0; i < mMediaList.MediaCount; i++)
                {
                    MondoMedia testMedia = mMediaList.GetMediaByIndex(i);
                    if (media == testMedia)
                    {
                        playIndex = i;
                        break;
                    }
                }
            }

            if (playIndex >= 0)
            {
                mPlayIndex = playIndex;
                mPreloadIndex = -1;
            }
            MondoAndroidHelper.LogDebug("SetMediaAsCurrentPlayingMedia: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
        }

        /// <summary>
        /// Swaps the roles of the two states: PreloadMode, the index, and which WebView is visible.
        /// View visibility changes must run on the Android UI thread. A null host skips the layout
        /// refresh.
        /// </summary>
        public void SwapPlayerPreloader(PlayerActivity host)
        {
            try
            {
                if (mPlayerStatePlayerIndex == 1)
                {
                    PlayerState1.PreloadMode = true;
                    PlayerState2.PreloadMode = false;

                    mPlayerStatePlayerIndex = 2;
                    PlayerState1.WebView.Visibility = ViewStates.Invisible;
                    PlayerState2.WebView.Visibility = ViewStates.Visible;

                    if (host != null)
                    {
                        host.RefreshPlayerLayout();
                    }
                }
                else
                {
                    PlayerState1.PreloadMode = false;
                    PlayerState2.PreloadMode = true;

                    mPlayerStatePlayerIndex = 1;
                    PlayerState2.WebView.Visibility = ViewStates.Invisible;
                    PlayerState1.WebView.Visibility = ViewStates.Visible;

                    if (host != null)
                    {
                        host.RefreshPlayerLayout();
                    }
                }
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("SwapPlayerPreloader", ex);
            }
        }

        public void TrackEvent(string cat, string action)
        {
        }

        public void TrackEvent(string cat, string action, string label) 
        {
        }

        public void TrackEvent(string cat, string action, string label, long value) 
        {
        }

        public void SetTrackerScreenName(string screenDesc)
        {
        }

        public void TrackScreenView(string screenDesc) 
        {
        }
       
        public void TrackReferrer(Android.Net.Uri uri) {
        }

        public void TrackException(Exception ex, bool isTerminating, string where) {
        }

        public void TrackTiming(string cat, long milliseconds, string name, string label) {
        }

        /// <summary>
        /// Reads the list's own flag, which ClearMediaList sets to false and DoGetMediaList sets
        /// for QA batches.
        /// </summary>
        public bool IsQAList
        {
            get { return mMediaList.IsQAList; }
        }

        /// <summary>
        /// Copied from the helper's LastError after each QA result update, so it describes only the
        /// most recent update.
        /// </summary>
        public string LastUpdateAdminQAError  { get; private set; }

        /// <summary>
        /// QA lists do not wrap, so nothing is left once the last item is playing. Example: 3
        /// items, play 2 → false; play -1 → true.
        /// </summary>
        public bool HasMoreQAMedia
        {
            get
            {
                bool hasMoreQAMedia = false;
                if (IsQAList)
                {
                    int nextIndex = -1;
                    int count = mMediaList.MediaCount;
                    if (count > 0)
                    {
                        if (mPlayIndex < 0)
                        {
                            nextIndex = 0;
                        }
                        else if (mPlayIndex >= count - 1)
                        {
                            nextIndex = -1;
                        }
                        else
                        {
                            nextIndex = mPlayIndex + 1;
                        }
                    }
                    hasMoreQAMedia = nextIndex >= 0;
                }
                return hasMoreQAMedia;
            }
        }

        private async Task<bool> UpdateAdminQA(int resultCode)
        {
            // For a list that is not a QA list, nothing is sent to the server and true is
            // returned.
            bool updateSuccess = true;
            if (IsQAList)
            {
                string jobID = string.Empty;
                // Looks for the first item with a job ID. If no item has a job ID, an empty job ID
                // is sent.
                for (int i = 0; i < mMediaList.MediaCount; i++)
                {
                    MondoMedia media = mMediaList.GetMediaByIndex(i);
                    if (!string.IsNullOrWhiteSpace(media.JobID))
                    {
                        jobID = media.JobID;
                        break;
                    }
                }
                updateSuccess = await mMediaListHelper.UpdateQAListResult(mConfig.RegistrationKey, SearchID, jobID, resultCode);
                LastUpdateAdminQAError = mMediaListHelper.LastError;
            }
            return updateSuccess;
        }

        /// <summary>
        /// Reports the QA result and then always fetches the next list. The second call overwrites
        /// the first result, so the returned value reflects only the fetch. A successful fetch
        /// restarts playback at item 0.
        /// </summary>
        public async Task<bool> UpdateQAList(int resultCode)
        {
            bool updateResult = await UpdateAdminQA(resultCode);
            updateResult = await DoGetMediaList();
            if (updateResult)
            {
                mPlayIndex = 0;
                mPreloadIndex = -1;
                MondoAndroidHelper.LogDebug("UpdateQAList[1]: PlayIndex=" + mPlayIndex + " PreloadIndex=" + mPreloadIndex);
            }
            SaveSelectedMedia();
            return updateResult;
        }
    }

    
}
