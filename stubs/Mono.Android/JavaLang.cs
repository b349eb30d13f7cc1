// Stand-in for the Android platform: Java.Lang (plain .NET classes, no JNI).
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IJavaObject, IDisposable
	{
		public Object() { }
		/// <summary>
		/// Both arguments are ignored and Handle is always zero, unlike Xamarin.Android, where the
		/// object wraps a JNI reference and Handle returns it.
		/// </summary>
		public Object(IntPtr handle, JniHandleOwnership transfer) { }
		public IntPtr Handle { get { return IntPtr.Zero; } }
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose(bool disposing) { }
		public override string ToString() { return base.ToString(); }
		public static implicit operator Object(string s) { return s == null ? null : new String(s); }
		public static explicit operator string(Object o) { return o == null ? null : o.ToString(); }
		public static implicit operator Object(int value) { return new Boxed(value); }
		public static explicit operator int(Object o) { return (int)((Boxed)o).Value; }
		public static implicit operator Object(int[] value) { return value == null ? null : new Boxed(value); }
		public static explicit operator int[](Object o) { return o == null ? null : (int[])((Boxed)o).Value; }
	}

	// A .NET value held as a Java object (Java's boxing: Integer, int[] ...).
	sealed class Boxed : Object
	{
		internal readonly object Value;
		internal Boxed(object value) { Value = value; }
		public override string ToString() { return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
		public override bool Equals(object o) { return o is Boxed b && Equals(b.Value, Value); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	public sealed class String : Object
	{
		readonly string mValue;
		public String(string value) { mValue = value; }
		public override string ToString() { return mValue; }
		public override bool Equals(object o) { return o is String s && s.mValue == mValue; }
		public override int GetHashCode() { return mValue == null ? 0 : mValue.GetHashCode(); }
	}
}
