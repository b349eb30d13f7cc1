// Stand-in for the Android platform: Android.Views window, gestures and Android.Views.InputMethods (no screen, no keyboard).
using System;
using Android.Content;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags { Fullscreen = 1024, ForceNotFullscreen = 2048 }

	[Flags]
	public enum SoftInput { StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

	public enum WindowFeatures { NoTitle = 1 }

	public class Window : Java.Lang.Object
	{
		public Window(Context context) { }

		/// <summary>
		/// Flags and the soft input mode are dropped and nothing records them, where Android's
		/// window keeps them in its attributes.
		/// </summary>
		public void ClearFlags(WindowManagerFlags flags) { }
		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
		public void SetSoftInputMode(SoftInput mode) { }
	}

	/// <summary>There is no sensor: OnOrientationChanged is never called.</summary>
	public abstract class OrientationEventListener : Java.Lang.Object
	{
		protected OrientationEventListener(Context context) { }

		public abstract void OnOrientationChanged(int orientation);
	}

	public class GestureDetector : Java.Lang.Object
	{
		public class SimpleOnGestureListener : Java.Lang.Object
		{
			public virtual bool OnDown(MotionEvent e) { return false; }
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) { return false; }
			public virtual void OnLongPress(MotionEvent e) { }
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) { return false; }
			public virtual void OnShowPress(MotionEvent e) { }
			public virtual bool OnSingleTapUp(MotionEvent e) { return false; }
			public virtual bool OnSingleTapConfirmed(MotionEvent e) { return false; }
			public virtual bool OnDoubleTap(MotionEvent e) { return false; }
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public enum ShowFlags { Implicit = 1, Forced = 2 }

	public enum ImeAction { None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

	/// <summary>There is no keyboard: showing, hiding and toggling it do nothing.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { return false; }
		public bool ShowSoftInput(View view, ShowFlags flags) { return true; }
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
	}
}
