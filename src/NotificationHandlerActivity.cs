/*
 * Receives the tap on a push notification, copies its three string extras into a new intent for
 * PlayerActivity, starts that activity and finishes itself at once.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace ElbeRel
{
    [Activity(Label = "CaldeNor", Exported = true, Theme = "@style/Theme.NotificationBlank")]
    public class NotificationHandlerActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            string search_terms = Intent.GetStringExtra("search_terms");
            string notification_id = Intent.GetStringExtra("notificationId");
            string alert_id = Intent.GetStringExtra("alertId");

            Android.Util.Log.Info("MondoNotificationActivity", "search_terms: " + search_terms);
            Android.Util.Log.Info("MondoNotificationActivity", "notificationId: " + notification_id);
            Android.Util.Log.Info("MondoNotificationActivity", "alertId: " + alert_id);

            Intent uiIntent = new Intent(this, typeof(PlayerActivity));            
            uiIntent.PutExtra ("search_terms", search_terms);
            uiIntent.PutExtra ("notificationId", notification_id);
            uiIntent.PutExtra ("alertId", alert_id);
            // ClearTop removes any activities above an existing PlayerActivity in the task, so
            // back navigation from the player does not return to them.
            uiIntent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront);
            StartActivity(uiIntent);
            // Finishing right after the start keeps this blank-themed activity off the back stack.
            Finish();
        }
    }
}
