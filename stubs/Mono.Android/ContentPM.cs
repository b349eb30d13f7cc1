// Stand-in for the Android platform: Android.Content.PM (package info read from the app's AndroidManifest.xml).
using System;
using System.Xml.Linq;
using Android.App;

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges { Orientation = 128, ScreenSize = 1024, KeyboardHidden = 32, Keyboard = 16 }
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }
	[Flags]
	public enum PackageInfoFlags { Activities = 1 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
		public int VersionCode;
	}

	public class PackageManager : Java.Lang.Object
	{
		PackageInfo mInfo;

		internal PackageInfo Info
		{
			get
			{
				if (mInfo == null)
				{
					XElement m = XDocument.Load(Host.ManifestPath).Root;
					XNamespace android = "http://schemas.android.com/apk/res/android";
					mInfo = new PackageInfo {
						PackageName = (string)m.Attribute("package"),
						VersionName = (string)m.Attribute(android + "versionName"),
						VersionCode = int.Parse((string)m.Attribute(android + "versionCode") ?? "0") };
				}
				return mInfo;
			}
		}

		/// <summary>
		/// The flags are ignored, so Activities adds no activity list as it would on Android. Any
		/// other package name throws.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != Info.PackageName) throw new NameNotFoundException(packageName);
			return Info;
		}

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name) { }
		}
	}
}
