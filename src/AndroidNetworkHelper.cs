/*
 * Reports the state of the Wi-Fi or mobile network by asking the Android connectivity service for
 * that network type's NetworkInfo and mapping it to an AndroidNetworkStatus value. Nothing is
 * cached, so every call queries the system again.
 */
using Android.App;
using Android.Content;
using Android.Net;

namespace ElbeRel
{
	public class AndroidNetworkHelper
	{
		public static AndroidNetworkStatus GetWifiConnectivityStatus ()
		{
			return GetConnectivityStatus (ConnectivityType.Wifi);
		}

		public static AndroidNetworkStatus GetMobileConnectivityStatus ()
		{
			return GetConnectivityStatus (ConnectivityType.Mobile);
		}

		static AndroidNetworkStatus GetConnectivityStatus (ConnectivityType connectivityType)
		{
			var manager = (ConnectivityManager)Application.Context.GetSystemService (Context.ConnectivityService);
			// A null NetworkInfo is passed straight on, and GetNetworkStatus turns it into
			// Unknown.
			var networkInfo = manager.GetNetworkInfo (connectivityType);

			return GetNetworkStatus (networkInfo);
		}

		/// <summary>
		/// Checks run in priority order, so a network that is both connected and available yields
		/// Connected. Available but not connected yields Available, neither yields Disconnected,
		/// and null yields Unknown.
		/// </summary>
		static AndroidNetworkStatus GetNetworkStatus (NetworkInfo networkInfo)
		{
			var status = AndroidNetworkStatus.Unknown;

			if (networkInfo != null) {
				if (networkInfo.IsConnected) {
					status = AndroidNetworkStatus.Connected;
				} else if (networkInfo.IsAvailable) {
					status = AndroidNetworkStatus.Available;
				} else {
					status = AndroidNetworkStatus.Disconnected;
				}
			}

			return status;
		}
	}
}
