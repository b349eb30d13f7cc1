// Stand-in for the Android platform: Android.Content (contexts, intents, receivers) over the Host.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

	public abstract class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method";
		public const string NotificationService = "notification";
		public const string ConnectivityService = "connectivity";
		public const string WifiService = "wifi";
		public const string TelephonyService = "phone";
		public const string WindowService = "window";
		public const string AudioService = "audio";

		protected Context() { }
		protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		public virtual Context ApplicationContext { get { return Application.Context; } }
		public virtual string PackageName { get { return Host.PackageName; } }
		public virtual Android.Content.PM.PackageManager PackageManager { get { return Host.PackageManager; } }
		public virtual Android.Content.Res.AssetManager Assets { get { return Host.Assets; } }
		public virtual Android.Content.Res.Resources Resources { get { return Host.Resources; } }

		/// <summary>
		/// The mode is ignored. Current Android rejects WorldReadable and WorldWriteable with a
		/// SecurityException.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return Host.GetSharedPreferences(name); }
		public virtual Java.Lang.Object GetSystemService(string name) { return Host.GetSystemService(name); }
		public virtual void StartActivity(Intent intent) { Host.StartActivity(this, intent, -1); }
		public virtual void SendBroadcast(Intent intent) { Host.SendBroadcast(this, intent); }
		/// <summary>
		/// This always returns null. Android returns the latest sticky broadcast matching the
		/// filter, if there is one.
		/// </summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { Host.RegisterReceiver(receiver, filter); return null; }
		public virtual void UnregisterReceiver(BroadcastReceiver receiver) { Host.UnregisterReceiver(receiver); }
		public string GetString(int resId) { return Resources.GetString(resId); }
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
	}

	[Flags]
	public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, ResetTaskIfNeeded = 0x200000, ReorderToFront = 0x20000, SingleTop = 0x20000000, NoHistory = 0x40000000, ClearTask = 0x8000, ExcludeFromRecents = 0x800000 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// The context is ignored and only the class is stored. Android builds a ComponentName from
		/// the context's package and the class name.
		/// </summary>
		public Intent(Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public Type Component { get; set; }
		public Bundle Extras { get; private set; }

		Bundle Ensure() { if (Extras == null) Extras = new Bundle(); return Extras; }
		public Intent PutExtra(string name, string value) { Ensure().Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { Ensure().Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { Ensure().Put(name, value); return this; }
		public string GetStringExtra(string name) { return Extras == null ? null : Extras.GetString(name); }
		public bool GetBooleanExtra(string name, bool defaultValue) { return Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue); }
		public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public static Intent CreateChooser(Intent target, string title)
		{
			Intent chooser = new Intent(ActionChooser);
			chooser.Ensure().Put(ExtraIntent, target);
			chooser.Ensure().Put(ExtraTitle, title);
			return chooser;
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver() { }
		protected BroadcastReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public abstract void OnReceive(Context context, Intent intent);
	}

	public interface ISharedPreferences : Android.Runtime.IJavaObject
	{
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		bool Contains(string key);
		IDictionary<string, object> All { get; }
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
	}
}
