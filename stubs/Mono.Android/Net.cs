// Stand-in for the Android platform: Android.Net (Uri; the connection state the device sets).
using System;

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string mText;
		Uri(string text) { mText = text; }
		public static Uri Parse(string uriString) { return new Uri(uriString); }
		public string Scheme { get { int i = mText.IndexOf(':'); return i > 0 ? mText.Substring(0, i) : null; } }
		public override string ToString() { return mText; }
	}
}

namespace Android.Net
{
	public enum ConnectivityType { Mobile = 0, Wifi = 1, Wimax = 6, Ethernet = 9 }

	public class NetworkInfo : Java.Lang.Object
	{
		public ConnectivityType Type { get; internal set; }
		public int Subtype { get; internal set; }
		public bool IsConnected { get; internal set; }
		public bool IsAvailable { get; internal set; }
		public bool IsRoaming { get; internal set; }
	}

	// The connection is the one the device set in Host.Network ("wifi", "mobile", "roaming" or "off").
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

		public NetworkInfo ActiveNetworkInfo
		{
			get
			{
				string net = Android.App.Host.Network;
				if (net == "off") return null;
				return GetNetworkInfo(net == "wifi" ? ConnectivityType.Wifi : ConnectivityType.Mobile);
			}
		}

		public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
		{
			string net = Android.App.Host.Network;
			// Only the type matching Host.Network is up; "roaming" with Mobile gives IsConnected
			// and IsRoaming both true.
			bool up = net == "wifi" ? networkType == ConnectivityType.Wifi : (net == "mobile" || net == "roaming") && networkType == ConnectivityType.Mobile;
			return new NetworkInfo { Type = networkType, IsConnected = up, IsAvailable = up, IsRoaming = up && net == "roaming" };
		}
	}
}

namespace Android.Net.Wifi
{
	public class WifiManager : Java.Lang.Object
	{
		public const string NetworkStateChangedAction = "android.net.wifi.STATE_CHANGE";
		/// <summary>
		/// True only while Host.Network is "wifi", unlike Android, where this reports whether the
		/// Wi-Fi radio is on, connected or not.
		/// </summary>
		public bool IsWifiEnabled { get { return Android.App.Host.Network == "wifi"; } }
	}
}

namespace Android.Net.Http
{
	public class SslError : Java.Lang.Object
	{
	}
}
