using Android.App;
using Android.Content;

using Gcm.Client;

namespace ElbeRel
{
    /// <summary>
    /// Receives the GCM registration callbacks and messages and hands them to PushHandlerService.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new string[] { "com.alvoro.caldenor" })]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new string[] { "com.alvoro.caldenor" })]
    public class GcmBroadcastReceiver : GcmBroadcastReceiverBase<PushHandlerService>
    {
        // Google project number of the app's GCM sender (placeholder).
        public static string[] SENDER_IDS = new string[] { "123456789012" };
    }
}
