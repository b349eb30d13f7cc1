// Stand-in for the Android platform: Android.OS (bundles, the main-loop handler, build info).
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		public Bundle() { }
		internal void Put(string key, object value) { mValues[key] = value; }
		public Java.Lang.Object Get(string key)
		{
			object v;
			if (!mValues.TryGetValue(key, out v) || v == null) return null;
			// A value that is not a Java object comes back as a Java string of its text, where
			// Android returns the boxed Java value, such as a Boolean.
			return v as Java.Lang.Object ?? new Java.Lang.String(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Replace("True", "true").Replace("False", "false"));
		}
		public string GetString(string key) { object v; return mValues.TryGetValue(key, out v) && v != null ? v.ToString() : null; }
		public bool GetBoolean(string key) { return GetBoolean(key, false); }
		public bool GetBoolean(string key, bool defaultValue) { object v; return mValues.TryGetValue(key, out v) && v is bool b ? b : defaultValue; }
	}

	public class Looper : Java.Lang.Object
	{
		static readonly Looper sMain = new Looper();
		public static Looper MainLooper { get { return sMain; } }
	}

	public class Handler : Java.Lang.Object
	{
		/// <summary>
		/// The looper is ignored, and each Post goes to the host's loop.
		/// </summary>
		public Handler(Looper looper) { }
		public bool Post(Action action) { Host.Post(action); return true; }
	}
}

namespace Android.OS
{
	public interface IBinder : Android.Runtime.IJavaObject
	{
	}
}

namespace Android.OS
{
	public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28 }

	// One fixed phone.
	public static class Build
	{
		public static readonly string Manufacturer = "CaldeNorDevice";
		public static readonly string Model = "Stand-in Phone";
		public static readonly string Product = "standin";
		public static readonly string Serial = "0000000000";

		public static class VERSION
		{
			public static readonly string Codename = "REL";
			public static readonly string Release = "9";
			public static readonly BuildVersionCodes SdkInt = BuildVersionCodes.P;
		}
	}

	public class Message : Java.Lang.Object
	{
	}

	public class Environment : Java.Lang.Object
	{
	}
}
