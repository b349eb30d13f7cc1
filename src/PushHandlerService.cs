/*
 * Handles push messaging through the GCM client base service. Registration changes are reported to
 * a server whose URL comes from a string resource, and incoming messages become system
 * notifications. Shared preferences hold the last key in GcmKey, a RegistrationKey sent along with
 * it, and GcmKeyFlag. GcmKeyFlag is "1" only after the server answered with error code 0.
 * OnMessage turns a message carrying VersionName into an upgrade notification when it differs from
 * the installed version. Other messages with non-empty text become notifications whose tap opens
 * NotificationHandlerActivity.
 */
using System;
using System.Text;


using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;

using Gcm.Client;


namespace ElbeRel
{
    [Service] // Must use the service tag
    public class PushHandlerService : GcmServiceBase {
        private const string TAG = "MondoGCM";

        /// <summary>
        /// The base class is given the sender IDs held by GcmBroadcastReceiver.
        /// </summary>
        public PushHandlerService() : base(GcmBroadcastReceiver.SENDER_IDS){
        }
        
        /// <summary>
        /// The key is reported only when it differs from the stored one or the last report was not
        /// confirmed. A repeat registration with the same key after a confirmed report therefore
        /// makes no request.
        /// </summary>
        protected override void OnRegistered (Context context, string gcm_key)
        {
            Log.Verbose(TAG, "GCM Registered: " + gcm_key);

            ISharedPreferences preferences = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            string prefGcmKey = preferences.GetString("GcmKey", "");
            string prefGcmKeyFlag = preferences.GetString("GcmKeyFlag", "");
            string prefRegistrationKey = preferences.GetString("RegistrationKey", "");

            if ((gcm_key != prefGcmKey) || (prefGcmKeyFlag != "1"))
            {
                // Setting the flag to "0" before sending means a failed or throwing send leaves it
                // at "0", so the next registration retries even with an unchanged key. A confirmed
                // send sets the flag back to "1".
                preferences.Edit().PutString("GcmKeyFlag", "0").Commit();
                sendGCMRegistrationIdToServer(gcm_key, prefRegistrationKey, 1);
                // The key is stored whatever the send outcome, because the flag, not the key,
                // drives the retry.
                ISharedPreferencesEditor edit_preferences = preferences.Edit();
                edit_preferences.PutString("GcmKey", gcm_key);
                edit_preferences.Commit();
            }

        }
        
        /// <summary>
        /// Reports the stored key with install=0 instead of the id passed in, then clears the
        /// stored key. Because the stored key becomes empty, any later registration key differs
        /// from it and is reported again.
        /// </summary>
        protected override void OnUnRegistered (Context context, string registrationId)
        {
            Log.Verbose (TAG, "GCM Unregistered: " + registrationId);
            ISharedPreferences preferences = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            string prefGcmKey = preferences.GetString("GcmKey", "");
            string prefRegistrationKey = preferences.GetString("RegistrationKey", "");
            sendGCMRegistrationIdToServer(prefGcmKey, prefRegistrationKey, 0);

            ISharedPreferencesEditor edit_preferences = preferences.Edit();
            edit_preferences.PutString("GcmKey", "");
            edit_preferences.Commit();

        }
        
        /// <summary>
        /// A message is handled as one of two kinds. If it carries VersionName, it is an upgrade
        /// prompt and its other fields are ignored. Otherwise it is a content notification built
        /// from the optional fields below, each left at its default when absent.
        /// </summary>
        protected override void OnMessage (Context context, Intent intent)
        {
            Log.Info (TAG, "Received Message from Alvoro");

            string notification_search_terms = "";
            string notification_id = "";
            string notification_alert_id = "";
            string notification_message = "";
            string notification_title = "CaldeNor";
            string notification_type = "";

            if (intent != null && intent.Extras!=null)
            {
                if (intent.Extras.Get("VersionName")!=null)
                {
                    string new_version = intent.Extras.Get ("VersionName").ToString ();
                    string notification_upgrade_title = "";
                    string notification_upgrade_message = "";
                    if (intent.Extras.Get ("upgrade_title") != null) {
                        notification_upgrade_title = intent.Extras.Get("upgrade_title").ToString();
                    } 
                    if (intent.Extras.Get ("upgrade_message") != null) {
                        notification_upgrade_message = intent.Extras.Get("upgrade_message").ToString();
                    }
                    // The check is plain string inequality against the installed package's version
                    // name, so any different string, an older one included, raises the prompt. For
                    // an equal version, such as "2.1" against an installed "2.1", it only logs and
                    // falls through. Since notification_message is still empty, nothing is shown.
                    if (new_version != this.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName,0).VersionName)
                    {
                        Log.Info(TAG, "Notification to upgrade to version " + new_version);
                        createUpdateNotification (notification_upgrade_title, notification_upgrade_message);
                        return;
                    } else {
                        Log.Info(TAG, "Upgrade already at " + new_version);
                    }
                } else
                {
                    if (intent.Extras.Get ("search_terms") != null) {
                        notification_search_terms = intent.Extras.Get ("search_terms").ToString ();
                        Log.Info (TAG, "search_terms: " + notification_search_terms);
                    }
                    if (intent.Extras.Get ("notification_id") != null) {
                        notification_id = intent.Extras.Get ("notification_id").ToString ();
                        Log.Info (TAG, " - notification_id: " + notification_id);
                    }
                    if (intent.Extras.Get ("alert_id") != null) {
                        notification_alert_id = intent.Extras.Get ("alert_id").ToString ();
                        Log.Info (TAG, " - alert_id: " + notification_alert_id);
                    }
                    if (intent.Extras.Get ("notification_type") != null) {
                        notification_type = intent.Extras.Get ("notification_type").ToString ();
                        Log.Info (TAG, " - notification_type: " + notification_type);
                    }
                    if (intent.Extras.Get ("notification_message") != null) {
                        notification_message = intent.Extras.Get ("notification_message").ToString ();
                        Log.Info (TAG, " - notification_message: " + notification_message);
                    }
                    if (intent.Extras.Get ("notification_title") != null) {
                        notification_title = intent.Extras.Get ("notification_title").ToString ();
                        Log.Info (TAG, " - notification_title: " + notification_title);
                    }
                }
            }
            // A content message without notification_message shows nothing. When the title is
            // missing, the default set above is used.
            if (notification_message != "")
            {
                createNotification(notification_title, notification_message, notification_id, notification_search_terms, notification_alert_id);
            }
        }
        
        /// <summary>
        /// Logs the error and leaves the retry decision to the base class.
        /// </summary>
        protected override bool OnRecoverableError (Context context, string errorId)
        {
            Log.Warn (TAG, "Recoverable Error: " + errorId);
            return base.OnRecoverableError (context, errorId);
        }
        
        protected override void OnError (Context context, string errorId)
        {
            Log.Error (TAG, "GCM Error: " + errorId);
        }
    


        /// <summary>
        /// install is 1 for registration and 0 for unregistration. Success is detected only by the
        /// literal substring "errorCode": 0 with that exact spacing, and only then is the flag set
        /// to "1". Any exception is logged and swallowed, which leaves the flag as it was.
        /// </summary>
        void sendGCMRegistrationIdToServer(string gcm_key, string reg_key, int install)
        {
            try
            {
                string url = GetString(Resource.String.AlvoroGCMURL);
                string baseUrl = url;

                url = url + "?install=" + install + "&gcmkey=" + gcm_key + "&regKey=" + reg_key + "&platform=1";

                MondoHTTPRequest request = new MondoHTTPRequest();

                string response = request.SendHTTPGet(url);

                if (response.Contains("\"errorCode\": 0"))
                {
                    MondoAndroidHelper.LogDebug("GCM Key delivery successful");

                    ISharedPreferencesEditor edit_preferences = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).Edit();
                    edit_preferences.PutString("GcmKeyFlag", "1");
                    edit_preferences.Commit();
                }
                else
                {
                    MondoAndroidHelper.LogDebug("GCM Key delivery failed");
                }

                // Only the base URL is logged, without the query that carries the keys.
                MondoAndroidHelper.LogDebug("URL:" + baseUrl);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);
            }
            catch (Exception ex) 
            {
                MondoAndroidHelper.LogException("GCM Registration Sending", ex);
            }               

        }

        /// <summary>
        /// The hash of the search terms serves as both the PendingIntent request code and the
        /// notification id. A second message with the same search terms therefore replaces the
        /// earlier notification, and CancelCurrent replaces its pending intent. Messages with
        /// different terms appear side by side, while all messages without search terms share one
        /// slot.
        /// </summary>
        void createNotification(string title, string desc, string notification_id, string notification_search_terms, string alert_id)
        {
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;            

            var uiIntent = new Intent(this, typeof(NotificationHandlerActivity));
            uiIntent.PutExtra("notificationId", notification_id);
            uiIntent.PutExtra("alertId", alert_id);
            uiIntent.PutExtra("search_terms", notification_search_terms);

            var notification = new Notification.Builder(this)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(this, notification_search_terms.GetHashCode(), uiIntent, PendingIntentFlags.CancelCurrent))              
                .SetContentTitle(title)
                .SetSmallIcon(Resource.Drawable.notification_icon)
            ;

            // A notification_id of "-1" marks a multi-line list. Each non-empty line of desc
            // becomes one inbox line, so "A\n\nB" gives two lines, A and B. A fixed summary
            // replaces the plain text.
            if (notification_id == "-1")
            {
                Notification.InboxStyle inboxStyle = new Notification.InboxStyle();
                var values = desc.Split('\n');
                foreach (string scheduleItem in values)
                {
                    if (scheduleItem != "")
                    {
                        inboxStyle.AddLine(scheduleItem);
                    }
                }
                inboxStyle.SetSummaryText("Watch your Video Stream");

                notification.SetContentText("Watch your Video Stream");
                notification.SetStyle(inboxStyle);
            }
            else
            {
                notification.SetContentText(desc);
            }

            //Show the notification
            notificationManager.Notify((notification_search_terms.GetHashCode()), notification.Build());
        }

        /// <summary>
        /// Uses the fixed notification id 1, so a newer upgrade prompt replaces an older one.
        /// Tapping it opens the app's store page through a view intent, and the long description is
        /// shown in big-text style.
        /// </summary>
        void createUpdateNotification(string title, string desc)
        {
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.alvoro.caldenor");
            var uiIntent = new Intent(Intent.ActionView, uri);
            uiIntent.SetData(uri);

            var notification = new Notification.Builder(this)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(this, 0, uiIntent, PendingIntentFlags.CancelCurrent))
                .SetContentTitle(title)
                .SetSmallIcon(Resource.Drawable.notification_icon)
                .SetStyle(new Notification.BigTextStyle().BigText(desc).SetSummaryText("A New Version of CaldeNor is Available"))
            ;

            //Show the notification
            notificationManager.Notify(1, notification.Build());
        }
    }    
}
