// Stand-in for the Android platform: Android.App (activities, application, services), driven by the Host.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	public class Application : ContextWrapper
	{
		public Application() { }
		public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		public static Context Context { get { return Host.Application; } }

		public virtual void OnCreate() { }
		public virtual void OnTerminate() { }
		public virtual void OnLowMemory() { }
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
	}

	public abstract class Service : ContextWrapper
	{
		protected Service() { }
		protected Service(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
	}

	public class Activity : ContextWrapper
	{
		View mContent;
		Window mWindow;

		public Activity() { }
		public Activity(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		public Intent Intent { get; set; }
		public bool IsFinishing { get; internal set; }
		public bool IsDestroyed { get; internal set; }
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal int RequestCode = -1;
		internal Activity Caller;
		internal readonly System.Collections.Generic.List<Tuple<int, Result, Intent>> PendingResults = new System.Collections.Generic.List<Tuple<int, Result, Intent>>();

		public View ContentView { get { return mContent; } }
		public virtual Window Window { get { if (mWindow == null) mWindow = new Window(this); return mWindow; } }
		public virtual LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }
		/// <summary>
		/// This is only stored. Setting it neither rotates the screen nor recreates the activity,
		/// as Android may do.
		/// </summary>
		public virtual Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

		public virtual void SetContentView(int layoutResID) { SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null)); }
		public virtual void SetContentView(View view) { mContent = view; FragmentManager.AttachAll(view); }
		public FragmentManager FragmentManager { get { return mFragments ?? (mFragments = new FragmentManager(this)); } }
		FragmentManager mFragments;
		public View FindViewById(int id) { return mContent == null ? null : mContent.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return mContent == null ? null : mContent.FindViewById<T>(id); }
		/// <summary>
		/// This always returns true and records nothing. On Android the feature applies only if it
		/// is supported, and asking after the content view is set throws.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) { return true; }

		// On the UI thread the action runs at once, as on Android; from another thread it is queued.
		public void RunOnUiThread(Action action) { if (Host.IsMainThread) action(); else Host.Post(action); }

		public virtual void StartActivityForResult(Intent intent, int requestCode) { Host.StartActivity(this, intent, requestCode); }
		public void SetResult(Result resultCode) { ResultCode = resultCode; }
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		public virtual void Finish() { Host.Finish(this); }
		public virtual void FinishAffinity() { Host.FinishAffinity(); }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
		public virtual bool OnTouchEvent(MotionEvent e) { return false; }
		public virtual void OnLowMemory() { }

		// Lifecycle entry points for the Host (the device).
		internal void PerformCreate(Bundle b) { OnCreate(b); }
		internal void PerformStart() { OnStart(); }
		internal void PerformRestart() { OnRestart(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { OnStop(); }
		internal void PerformDestroy() { OnDestroy(); }
		internal void PerformNewIntent(Intent i) { OnNewIntent(i); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
	}
}
