/*
 * Listens for the install referrer broadcast and keeps the first non-empty referrer string in the
 * app's private preferences. It then passes the intent on to the campaign tracking base receiver.
 */
using System;

using Android.App;
using Android.Content;
using Android.Gms.Analytics;
using Android.OS;

namespace ElbeRel
{
	[Android.Content.BroadcastReceiver(Name = "com.alvoro.caldenor.InstallReferrerBroadcastReceiver", Exported = true)]
	[IntentFilter(new[] { "com.android.vending.INSTALL_REFERRER" })]
	public class InstallReferrerBroadcastReceiver : CampaignTrackingReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			try
			{
				Bundle extras = intent.Extras;
				if (extras == null)
				{
					MondoAndroidHelper.LogDebug("No install intent extras");
					return;
				}

				// A missing referrer becomes an empty string, which the check below never stores.
				string referralData = extras.GetString("referrer") ?? string.Empty;
				MondoAndroidHelper.LogDebug("Install referrer = " + referralData);
								
				ISharedPreferences prefs = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
				ISharedPreferencesEditor editor = prefs.Edit();
				// The first stored value wins: an existing referrer is never overwritten.
				if (prefs.GetString("referrer", "") == "" && referralData != "") {
					editor.PutString("referrer", referralData);
					editor.Commit();
				}

			}
			catch (System.Exception ex)
			{
				MondoAndroidHelper.LogException("InstallReferrerBroadcastReceiver.OnReceive", ex);
			}

			// Runs after the catch, so a storage failure still reaches the base receiver. The
			// early return for missing extras skips this call.
			base.OnReceive(context, intent);
		}
	}

}
