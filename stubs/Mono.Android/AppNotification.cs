// Stand-in for the Android platform: notifications and pending intents (printed and kept by the host).
using System;
using Android.Content;

namespace Android.App
{
	[Flags]
	public enum PendingIntentFlags { CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, OneShot = 0x40000000 }

	public class PendingIntent : Java.Lang.Object
	{
		readonly Context mContext;
		readonly Intent mIntent;
		PendingIntent(Context context, Intent intent) { mContext = context; mIntent = intent; }
		/// <summary>
		/// The request code and flags are ignored, so each call gives an independent intent.
		/// Android matches equal intents by request code and uses the flags to update or cancel an
		/// existing one.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent(context, intent); }
		public void Send() { Host.StartActivity(mContext, mIntent, -1); }
	}

	public class Notification : Java.Lang.Object
	{
		public string Title;
		public string Text;
		public PendingIntent ContentIntent;

		public class Builder : Java.Lang.Object
		{
			readonly Notification mN = new Notification();
			public Builder(Context context) { }
			public Builder SetAutoCancel(bool autoCancel) { return this; }
			public Builder SetContentIntent(PendingIntent intent) { mN.ContentIntent = intent; return this; }
			public Builder SetContentTitle(string title) { mN.Title = title; return this; }
			public Builder SetContentText(string text) { mN.Text = text; return this; }
			public Builder SetSmallIcon(int icon) { return this; }
			public Builder SetStyle(Style style) { if (style.Text != null) mN.Text = style.Text; return this; }
			public Notification Build() { return mN; }
		}

		public abstract class Style : Java.Lang.Object
		{
			internal string Text;
		}

		public class InboxStyle : Style
		{
			public InboxStyle AddLine(string line) { Text = Text == null ? line : Text + " / " + line; return this; }
			public InboxStyle SetSummaryText(string text) { return this; }
		}

		public class BigTextStyle : Style
		{
			public BigTextStyle BigText(string text) { Text = text; return this; }
			public BigTextStyle SetSummaryText(string text) { return this; }
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		public void Notify(int id, Notification notification) { Host.Notify(id, notification); }
	}
}

namespace Android.OS
{
	public static class Process
	{
		public static int MyPid() { return System.Environment.ProcessId; }
		/// <summary>
		/// The pid is ignored: any value calls Host.KillProcess. Android signals only the process
		/// with that id.
		/// </summary>
		public static void KillProcess(int pid) { Android.App.Host.KillProcess(); }
	}
}

namespace Android.Content
{
	public class IntentFilter : Java.Lang.Object
	{
		public System.Collections.Generic.List<string> Actions { get; } = new System.Collections.Generic.List<string>();
		public IntentFilter() { }
		public IntentFilter(string action) { Actions.Add(action); }
		public void AddAction(string action) { Actions.Add(action); }
	}
}
