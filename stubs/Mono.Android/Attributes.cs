// Stand-in for the Android platform: the manifest attributes ([Activity], [Application], [Service], ...).
// The host reads MainLauncher, LaunchMode, NoHistory and the intent filters from them.
using System;
using Android.Content.PM;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool Exported { get; set; }
		public bool NoHistory { get; set; }
		public bool ExcludeFromRecents { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public Android.Views.SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public bool Debuggable { get; set; }
	}

	/// <summary>
	/// This stub carries no properties, unlike Xamarin.Android's, which has Name, Exported, Label
	/// and others.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
	}
}

namespace Android.Content
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
	}
}
