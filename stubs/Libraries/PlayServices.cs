// Stand-in for Google Play services (Xamarin.GooglePlayServices Analytics and Ads Identifier): no Google
// servers here. Analytics does nothing; the advertising id is a fixed all-zero id.
using Android.Content;

namespace Android.Gms.Analytics
{
	public class CampaignTrackingReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent) { }
	}
}

namespace Android.Gms.Ads.Identifier
{
	public class AdvertisingIdClient : Java.Lang.Object
	{
		public class Info : Java.Lang.Object
		{
			public string Id { get { return "00000000-0000-0000-0000-000000000000"; } }
		}

		public static Info GetAdvertisingIdInfo(Context context) { return new Info(); }
	}
}

namespace Com.Google.Android.Gms.Analytics.Identifier
{
	public class AdvertisingIdClient : global::Android.Gms.Ads.Identifier.AdvertisingIdClient
	{
	}
}
