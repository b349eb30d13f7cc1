/*
 * Invisible activity that handles caldenor: links opened from a browser or a view intent. It reads
 * the optional notificationId, search_terms and alert_id string extras. With search terms present
 * it starts PlayerActivity and passes all three values on; otherwise it starts SplashActivity. It
 * finishes straight away. Both launches use flags that let Android reuse an existing instance of
 * the target in the task.
 */
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.OS;
using Android.Util;

namespace ElbeRel
{
    [Activity(Label = "CaldeNor" , Theme = "@style/Theme.NotificationBlank")]
    [IntentFilter(new[] {Intent.ActionView},
                  Categories = new[] {Intent.CategoryBrowsable, Intent.CategoryDefault},
                  DataScheme = "caldenor")]
    public class MondoLinkListener : Activity
    {
        private Context context = Android.App.Application.Context;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            string notificationID = "";
            // Null or empty extras leave the "" defaults, so the values logged and forwarded below
            // are never null.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("notificationId")))
            {
                notificationID = Intent.GetStringExtra("notificationId");
            }

            var searchTerms = "";
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("search_terms")))
            {
                searchTerms = Intent.GetStringExtra("search_terms");
            }

            string alertID = "";
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("alert_id")))
            {
                alertID = Intent.GetStringExtra("alert_id");
            }

            Intent intent;
            // Only search terms decide the target; the notification and alert IDs are logged but
            // not passed to the splash screen.
            if (string.IsNullOrEmpty(searchTerms))
            {
                Log.Info("MondoLinkListener", "no search terms, going to splash screen");
                Log.Info("MondoLinkListener", "search_terms: " + searchTerms);
                Log.Info("MondoLinkListener", "notificationId: " + notificationID);
                Log.Info("MondoLinkListener", "alert_id: " + alertID);

                intent = new Intent(this, typeof(SplashActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront);
            }
            else
            {
                Log.Info("MondoLinkListener", "search_terms: " + searchTerms);
                Log.Info("MondoLinkListener", "notificationId: " + notificationID);
                Log.Info("MondoLinkListener", "alert_id: " + alertID);

                intent = new Intent(this, typeof(PlayerActivity));
                intent.PutExtra("search_terms", searchTerms);
                intent.PutExtra("notificationId", notificationID);
                // Read as "alert_id" but forwarded under "alertId", so PlayerActivity must read
                // the latter key.
                intent.PutExtra("alertId", alertID);
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront);
            }

            StartActivity(intent);

            // Finishing right after the launch means this blank activity does not stay in the back
            // stack.
            Finish();
        }
    }
}
