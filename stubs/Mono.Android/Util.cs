// Stand-in for the Android platform: Android.Util (log lines to stderr through the host, one fixed phone display).
using System;
using Android.App;

namespace Android.Util
{
	public interface IAttributeSet : Android.Runtime.IJavaObject
	{
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		// One fixed phone: 1080 x 1920 at 420 dpi.
		public float Density = 2.625f;
		public float ScaledDensity = 2.625f;
		public int WidthPixels = 1080;
		public int HeightPixels = 1920;
		public int DensityDpi = 420;
		public float Xdpi = 420f;
		public float Ydpi = 420f;
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * metrics.Density;
				case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
				case ComplexUnitType.In: return value * metrics.Xdpi;
				case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
				default: return value;
			}
		}
	}

	public static class Log
	{
		/// <summary>
		/// Returns 0, where Android's Log methods return the number of bytes written.
		/// </summary>
		static int Write(string level, string tag, string msg) { Host.Log(level + "/" + tag + ": " + msg); return 0; }
		public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
		public static int Info(string tag, string msg) { return Write("I", tag, msg); }
		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
		public static int Error(string tag, string msg) { return Write("E", tag, msg); }
		public static int Verbose(string tag, string msg) { return Write("V", tag, msg); }
	}
}
