// Stand-in for the Android platform: the host side (what Android itself does for an app).
// The device program and the tests use this class to run the app: folders, the one main loop,
// activity management, broadcasts, and what Android shows the user (printed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public static class Host
	{
		static readonly object sLock = new object();
		static readonly List<(long due, long seq, Action action)> sQueue = new List<(long, long, Action)>();
		static long sSeq;
		static Thread sMainThread;
		static readonly System.Diagnostics.Stopwatch sClock = System.Diagnostics.Stopwatch.StartNew();
		static readonly List<Activity> sStack = new List<Activity>();
		static int sPendingLaunches;
		static readonly object sPrintLock = new object();

		// ---- folders and the app ----
		public static string AssetsDir { get; set; }
		public static string ResourcesDir { get; set; }
		public static string ManifestPath { get; set; }
		public static string DataDir { get; set; }
		public static Assembly AppAssembly { get; set; }
		public static Type ResourceType { get; set; }
		public static Application Application { get; private set; }
		public static TextWriter Output { get; set; } = Console.Out;
		public static TextWriter LogOutput { get; set; } = Console.Error;
		/// <summary>Exceptions thrown by work on the main loop (Android would show "has stopped").</summary>
		public static List<Exception> Errors { get; } = new List<Exception>();
		/// <summary>True once the last activity has finished or the process was killed.</summary>
		public static bool Exited { get; private set; }
		/// <summary>"wifi", "mobile", "roaming" or "off".</summary>
		public static string Network { get; set; } = "wifi";

		/// <summary>Sets the folders: appRoot holds Assets/, Resources/ and Properties/AndroidManifest.xml.</summary>
		public static void Configure(string appRoot, string dataDir, Assembly appAssembly)
		{
			AssetsDir = Path.Combine(appRoot, "Assets");
			ResourcesDir = Path.Combine(appRoot, "Resources");
			ManifestPath = Path.Combine(appRoot, "Properties", "AndroidManifest.xml");
			DataDir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(DataDir);
			AppAssembly = appAssembly;
			ResourceType = appAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("Id") != null);
			// A fresh process: nothing of a previous run survives but the data folder.
			lock (sPrefs) sPrefs.Clear();
			lock (sLock) sQueue.Clear();
			lock (sStack) sStack.Clear();
			sPendingLaunches = 0;
			lock (sReceivers) sReceivers.Clear();
			lock (sDialogs) sDialogs.Clear();
			lock (Notifications) Notifications.Clear();
			lock (Errors) Errors.Clear();
			sResources = null;
			sPackageManager = null;
			Network = "wifi";
			Exited = false;
		}

		/// <summary>Creates the app object named by [Application] (or the given type) and runs its OnCreate on the main loop.</summary>
		public static Application StartApplication(Type appType = null)
		{
			sMainThread = Thread.CurrentThread;
			if (appType == null)
				appType = AppAssembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
			Application = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				appType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? new object[0] : new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
			Run(Application.OnCreate);
			return Application;
		}

		/// <summary>Starts the activity marked MainLauncher = true.</summary>
		public static void StartMainActivity()
		{
			Type main = AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			StartActivity(Application, new Intent(Application, main), -1);
		}

		// ---- output ----
		public static void Print(string line) { lock (sPrintLock) { Output.WriteLine(line); Output.Flush(); } }
		public static void Log(string line) { lock (sPrintLock) { LogOutput.WriteLine(line); LogOutput.Flush(); } }

		// ---- the main loop ----
		public static bool IsMainThread { get { return sMainThread == null || Thread.CurrentThread == sMainThread; } }
		public static void Post(Action action) { PostDelayed(action, 0); }
		public static void PostDelayed(Action action, long delayMillis)
		{
			lock (sLock)
			{
				sQueue.Add((sClock.ElapsedMilliseconds + Math.Max(0, delayMillis), sSeq++, action));
				Monitor.PulseAll(sLock);
			}
		}

		static Action TakeDue()
		{
			lock (sLock)
			{
				long now = sClock.ElapsedMilliseconds;
				int best = -1;
				for (int i = 0; i < sQueue.Count; i++)
					if (sQueue[i].due <= now && (best < 0 || sQueue[i].due < sQueue[best].due || (sQueue[i].due == sQueue[best].due && sQueue[i].seq < sQueue[best].seq)))
						best = i;
				if (best < 0) return null;
				Action a = sQueue[best].action;
				sQueue.RemoveAt(best);
				return a;
			}
		}

		static void Run(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				lock (Errors) Errors.Add(e);
				Log("E/AndroidRuntime: FATAL EXCEPTION: main " + e);
			}
		}

		/// <summary>Runs every piece of main-loop work that is due now; returns how many ran.</summary>
		public static int Pump()
		{
			sMainThread = Thread.CurrentThread;
			int n = 0;
			Action a;
			while (!Exited && (a = TakeDue()) != null) { Run(a); n++; }
			return n;
		}

		/// <summary>Pumps the main loop for the given time (work posted by timers and threads runs as it comes).</summary>
		public static void RunFor(int milliseconds)
		{
			RunUntil(() => false, milliseconds);
		}

		/// <summary>Pumps the main loop until the condition holds (checked after each round) or the time is up.</summary>
		public static bool RunUntil(Func<bool> condition, int timeoutMilliseconds)
		{
			long end = sClock.ElapsedMilliseconds + timeoutMilliseconds;
			while (true)
			{
				Pump();
				if (condition()) return true;
				long now = sClock.ElapsedMilliseconds;
				if (now >= end || Exited) return condition();
				lock (sLock)
				{
					long next = end;
					foreach (var e in sQueue) next = Math.Min(next, e.due);
					if (next > now) Monitor.Wait(sLock, (int)Math.Min(next - now, 50));
				}
			}
		}

		/// <summary>Runs the work due now, and what it posts, until nothing is due.</summary>
		public static void RunUntilIdle() { while (Pump() > 0) { } }

		// ---- activities ----
		public static Activity CurrentActivity { get { lock (sStack) return sStack.LastOrDefault(a => !a.IsFinishing) ?? sStack.LastOrDefault(); } }
		public static IList<Activity> Activities { get { lock (sStack) return sStack.ToList(); } }

		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			Type type = intent.Component ?? FindActivityFor(intent);
			if (type == null)
			{
				Print("OPEN " + Describe(intent));
				return;
			}
			Activity caller = from as Activity;
			Interlocked.Increment(ref sPendingLaunches);
			Post(() => { Interlocked.Decrement(ref sPendingLaunches); Launch(type, intent, caller, requestCode); });
		}

		static string Describe(Intent intent)
		{
			if (intent.Action == Intent.ActionChooser && intent.Extras != null && intent.Extras.Get(Intent.ExtraIntent) is Intent target)
				return Describe(target);
			if (intent.Data != null) return intent.Data.ToString();
			return intent.GetStringExtra(Intent.ExtraText) ?? intent.Action;
		}

		static Type FindActivityFor(Intent intent)
		{
			if (intent.Action == null || AppAssembly == null) return null;
			string scheme = intent.Data == null ? null : intent.Data.Scheme;
			foreach (Type t in AppAssembly.GetTypes())
			{
				if (!typeof(Activity).IsAssignableFrom(t)) continue;
				foreach (IntentFilterAttribute f in t.GetCustomAttributes<IntentFilterAttribute>())
					if (f.Actions.Contains(intent.Action) && (f.DataScheme == null || f.DataScheme == scheme))
						return t;
			}
			return null;
		}

		static Android.Content.PM.LaunchMode LaunchModeOf(Type t)
		{
			var a = t.GetCustomAttribute<ActivityAttribute>();
			return a == null ? Android.Content.PM.LaunchMode.Multiple : a.LaunchMode;
		}

		static void Launch(Type type, Intent intent, Activity caller, int requestCode)
		{
			if (Exited) return;
			Activity top = CurrentActivity;
			Activity existing;
			lock (sStack) existing = sStack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
			var mode = LaunchModeOf(type);
			bool clearTop = (intent.Flags & ActivityFlags.ClearTop) != 0;
			bool reuse = existing != null && (mode == Android.Content.PM.LaunchMode.SingleTask || mode == Android.Content.PM.LaunchMode.SingleInstance
				|| (mode == Android.Content.PM.LaunchMode.SingleTop && existing == top) || (intent.Flags & ActivityFlags.ReorderToFront) != 0
				|| (clearTop && (intent.Flags & ActivityFlags.SingleTop) != 0));
			if (reuse)
			{
				if (existing != top)
				{
					if (top != null && !top.IsFinishing) top.PerformPause();
					if (mode != Android.Content.PM.LaunchMode.Multiple || clearTop)
						foreach (Activity above in Activities.SkipWhile(a => a != existing).Skip(1)) Destroy(above, false);
					else
						lock (sStack) { sStack.Remove(existing); sStack.Add(existing); }
					existing.PerformNewIntent(intent);
					Resume(existing, true);
					if (top != null && !top.IsFinishing) top.PerformStop();
				}
				else
				{
					existing.PerformPause();
					existing.PerformNewIntent(intent);
					existing.PerformResume();
				}
				return;
			}
			if ((intent.Flags & (ActivityFlags.ClearTask | ActivityFlags.NewTask)) == (ActivityFlags.ClearTask | ActivityFlags.NewTask))
				foreach (Activity old in Activities.AsEnumerable().Reverse()) Destroy(old, false);
			else if (clearTop && existing != null)
				foreach (Activity above in Activities.SkipWhile(a => a != existing)) Destroy(above, false);
			top = CurrentActivity;
			if (top != null && !top.IsFinishing) top.PerformPause();
			Activity act = (Activity)Activator.CreateInstance(type, true);
			act.Intent = intent;
			act.Caller = requestCode >= 0 ? caller : null;
			act.RequestCode = requestCode;
			lock (sStack) sStack.Add(act);
			act.PerformCreate(null);
			if (!act.IsFinishing)
			{
				act.PerformStart();
				act.PerformResume();
				act.OnWindowFocusChanged(true);
			}
			if (top != null && !top.IsFinishing)
			{
				top.PerformStop();
				if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Finish(top);
			}
		}

		static void Resume(Activity a, bool restart)
		{
			if (restart) { a.PerformRestart(); a.PerformStart(); }
			if (a.PendingResults.Count > 0)
			{
				var results = a.PendingResults.ToList();
				a.PendingResults.Clear();
				foreach (var r in results) a.PerformActivityResult(r.Item1, r.Item2, r.Item3);
			}
			a.PerformResume();
			// A window that finished or was covered while its results were delivered gets no focus.
			if (!a.IsFinishing && CurrentActivity == a) a.OnWindowFocusChanged(true);
		}

		internal static void Finish(Activity a)
		{
			if (a.IsFinishing) return;
			a.IsFinishing = true;
			Post(() => Destroy(a, true));
		}

		static void Destroy(Activity a, bool resumePrevious)
		{
			if (a.IsDestroyed) return;
			a.IsFinishing = true;
			bool wasTop;
			lock (sStack) wasTop = sStack.LastOrDefault() == a;
			if (wasTop) a.PerformPause();
			lock (sStack) sStack.Remove(a);
			if (a.Caller != null && a.RequestCode >= 0)
				a.Caller.PendingResults.Add(Tuple.Create(a.RequestCode, a.ResultCode, a.ResultData));
			Activity prev = CurrentActivity;
			if (wasTop && resumePrevious && prev != null && !prev.IsFinishing) Resume(prev, true);
			if (wasTop) a.PerformStop();
			a.PerformDestroy();
			a.IsDestroyed = true;
			// The app has ended when no activity is left and none is about to start.
			lock (sStack) if (sStack.Count == 0 && sPendingLaunches == 0) Exited = true;
		}

		internal static void FinishAffinity()
		{
			foreach (Activity a in Activities) { a.IsFinishing = true; }
			Post(() => { foreach (Activity a in Activities.AsEnumerable().Reverse()) Destroy(a, false); });
		}

		/// <summary>Android.OS.Process.KillProcess: the app's process ends; nothing more runs.</summary>
		internal static void KillProcess()
		{
			Exited = true;
			lock (sLock) sQueue.Clear();
		}

		/// <summary>Back key: the current activity's OnBackPressed.</summary>
		public static void Back()
		{
			Post(() => { Activity a = CurrentActivity; if (a != null) a.OnBackPressed(); });
		}

		/// <summary>The phone turned a quarter: the screen's sides swap and the current activity hears of it (the app's
		/// activities take orientation changes themselves).</summary>
		public static void Rotate()
		{
			Post(() =>
			{
				var m = Resources.DisplayMetrics;
				(m.WidthPixels, m.HeightPixels) = (m.HeightPixels, m.WidthPixels);
				Resources.Configuration.Orientation = m.WidthPixels > m.HeightPixels ? Android.Content.Res.Orientation.Landscape : Android.Content.Res.Orientation.Portrait;
				CurrentActivity?.OnConfigurationChanged(Resources.Configuration);
			});
		}

		/// <summary>A finger's drag on a scroll view by dx, dy pixels.</summary>
		public static void Drag(Android.Views.View scroll, int dx, int dy) { Post(() => scroll.DragBy(dx, dy)); }

		// ---- broadcasts ----
		static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> sReceivers = new List<(BroadcastReceiver, IntentFilter)>();
		internal static void RegisterReceiver(BroadcastReceiver r, IntentFilter f) { lock (sReceivers) sReceivers.Add((r, f)); }
		internal static void UnregisterReceiver(BroadcastReceiver r) { lock (sReceivers) sReceivers.RemoveAll(e => e.receiver == r); }

		/// <summary>Delivers the intent on the main loop to registered receivers and to the app's receivers whose [IntentFilter] names its action.</summary>
		public static void SendBroadcast(Context from, Intent intent)
		{
			Post(() =>
			{
				List<BroadcastReceiver> targets;
				lock (sReceivers) targets = sReceivers.Where(e => e.filter.Actions.Contains(intent.Action)).Select(e => e.receiver).ToList();
				foreach (Type t in AppAssembly.GetTypes())
					if (typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract && (intent.Component == t
						|| t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
						targets.Add((BroadcastReceiver)Activator.CreateInstance(t, true));
				foreach (BroadcastReceiver r in targets) Run(() => r.OnReceive(Application, intent));
			});
		}

		// ---- services of the platform ----
		static readonly Android.Media.AudioManager sAudio = new Android.Media.AudioManager();
		internal static Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case Context.NotificationService: return new NotificationManager();
				case Context.ConnectivityService: return new Android.Net.ConnectivityManager();
				case Context.WifiService: return new Android.Net.Wifi.WifiManager();
				case Context.AudioService: return sAudio;
				default: return null;
			}
		}

		// ---- dialogs ----
		static readonly List<Dialog> sDialogs = new List<Dialog>();
		/// <summary>The dialog on top, or null.</summary>
		public static Dialog CurrentDialog { get { lock (sDialogs) return sDialogs.LastOrDefault(); } }
		internal static void ShowDialog(Dialog d) { lock (sDialogs) sDialogs.Add(d); Print(d.ToString()); }
		internal static void DismissDialog(Dialog d) { lock (sDialogs) sDialogs.Remove(d); }
		/// <summary>Taps the current dialog's button with this text; false if there is none.</summary>
		public static bool TapDialogButton(string text) { Dialog d = CurrentDialog; return d != null && d.Tap(text); }

		// ---- notifications ----
		public static Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();
		internal static void Notify(int id, Notification n)
		{
			lock (Notifications) Notifications[id] = n;
			Print("NOTIFY " + id + " " + n.Title + ": " + n.Text);
		}
		/// <summary>The user taps a notification: its content intent is sent.</summary>
		public static void OpenNotification(int id)
		{
			Notification n;
			lock (Notifications) Notifications.TryGetValue(id, out n);
			if (n != null && n.ContentIntent != null) n.ContentIntent.Send();
		}

		// ---- preferences ----
		static readonly Dictionary<string, SharedPreferences> sPrefs = new Dictionary<string, SharedPreferences>();
		internal static ISharedPreferences GetSharedPreferences(string name)
		{
			lock (sPrefs)
			{
				SharedPreferences p;
				if (!sPrefs.TryGetValue(name, out p))
					sPrefs[name] = p = new SharedPreferences(Path.Combine(DataDir, "shared_prefs", name + ".xml"));
				return p;
			}
		}

		// ---- resources, assets, package ----
		static Android.Content.Res.Resources sResources;
		internal static Android.Content.Res.Resources Resources { get { return sResources ?? (sResources = new Android.Content.Res.Resources()); } }
		internal static Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();
		static Android.Content.PM.PackageManager sPackageManager;
		internal static Android.Content.PM.PackageManager PackageManager { get { return sPackageManager ?? (sPackageManager = new Android.Content.PM.PackageManager()); } }
		public static string PackageName { get { return PackageManager.Info.PackageName; } }

		/// <summary>The field name in Resource.{kind} that has this id, or null.</summary>
		public static string ResourceName(string kind, int id)
		{
			Type t = ResourceType == null ? null : ResourceType.GetNestedType(kind);
			if (t == null) return null;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
				if (f.FieldType == typeof(int) && (int)f.GetValue(null) == id) return f.Name;
			return null;
		}

		/// <summary>The value of Resource.{kind}.{name}, or 0.</summary>
		public static int ResourceId(string kind, string name)
		{
			Type t = ResourceType == null ? null : ResourceType.GetNestedType(kind);
			FieldInfo f = t == null ? null : t.GetField(name, BindingFlags.Public | BindingFlags.Static);
			return f == null || f.FieldType != typeof(int) ? 0 : (int)f.GetValue(null);
		}

		/// <summary>values/*.xml &lt;string name="..."&gt; by name, or null.</summary>
		public static string GetStringByName(string name) { return Resources.StringByName(name); }
	}
}
