// Stands in for the phone: creates the app object, runs OnCreate, starts the MainLauncher activity through the
// Android stand-in, pumps the one main loop, and reads one command a line from standard input:
// screen, tap <id-or-text>, type <id> <text>, select <id> <position>, back, wait <seconds>, start <Activity>,
// open <uri> [key=value ...], push key=value ..., broadcast <action> key=value ..., page <url>, pick <path>,
// net wifi|mobile|roaming|off, notify <id>, rotate, scroll <id-or-text> <dx> <dy>, browse <url>, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Device
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = ".device";
			string app = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--data") data = args[++i];
				else if (args[i] == "--app") app = args[++i];
			}
			app = app ?? FindAppRoot();
			if (app == null) { Console.Error.WriteLine("device: cannot find src/ (give --app DIR)"); return 2; }

			Host.Configure(app, data, Assembly.Load("ElbeRel"));
			Host.StartApplication();
			Host.StartMainActivity();

			var input = new BlockingCollection<string>();
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) input.Add(line);
				input.CompleteAdding();
			}) { IsBackground = true };
			reader.Start();

			while (!Host.Exited)
			{
				string line = null;
				Host.RunUntil(() => input.TryTake(out line) || input.IsCompleted, 100000);
				if (Host.Exited) break;
				if (line == null)
				{
					if (input.IsCompleted) break;
					continue;
				}
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line == "quit") break;
				try { Command(line); }
				catch (Exception e) { Host.Print("ERROR " + e.Message); }
				Host.RunUntilIdle();
			}
			Host.Print(Host.Exited ? "EXITED" : "QUIT");
			// The process ends here, as Android kills it, whatever threads the app left running.
			Environment.Exit(0);
			return 0;
		}

		static string FindAppRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "src", "ElbeRel.csproj"))) return Path.Combine(d.FullName, "src");
			return null;
		}

		public static void Command(string line)
		{
			string[] w = line.Split(' ', 2);
			string rest = w.Length > 1 ? w[1].Trim() : "";
			switch (w[0])
			{
				case "screen": Screen(); break;
				case "tap": Tap(rest); break;
				case "type":
					{
						string[] p = rest.Split(' ', 2);
						EditText e = Find(p[0]) as EditText ?? throw new Exception("no text field " + p[0]);
						e.Text = p.Length > 1 ? p[1] : "";
						break;
					}
				case "select":
					{
						string[] p = rest.Split(' ');
						Spinner s = Find(p[0]) as Spinner ?? throw new Exception("no spinner " + p[0]);
						s.SetSelection(int.Parse(p[1]));
						break;
					}
				case "back": Host.Back(); break;
				case "wait": Host.RunFor((int)(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture) * 1000)); break;
				case "start":
					{
						Type t = Host.AppAssembly.GetTypes().FirstOrDefault(x => x.Name == rest && typeof(Activity).IsAssignableFrom(x))
							?? throw new Exception("no activity " + rest);
						Host.Application.StartActivity(new Intent(Host.Application, t));
						break;
					}
				case "open":
					{
						// as `am start -a VIEW -d <uri> --es key value ...`
						string[] p = rest.Split(' ', 2);
						Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(p[0]));
						foreach (var e in Extras(p.Length > 1 ? p[1] : "")) intent.PutExtra(e.Key, e.Value);
						Host.Application.StartActivity(intent);
						break;
					}
				case "push": Gcm.Client.GcmClient.DeliverMessage(Host.Application, Extras(rest)); break;
				case "broadcast":
					{
						// as `am broadcast -a <action> --es key value ...`, e.g. the store's install referrer
						string[] p = rest.Split(' ', 2);
						Intent intent = new Intent(p[0]);
						foreach (var e in Extras(p.Length > 1 ? p[1] : "")) intent.PutExtra(e.Key, e.Value);
						Host.SendBroadcast(Host.Application, intent);
						break;
					}
				case "page":
					{
						WebView v = All(Root()).OfType<WebView>().FirstOrDefault(x => x.Visibility == ViewStates.Visible) ?? throw new Exception("no page");
						v.Navigate(rest);
						break;
					}
				case "pick": Plugin.FilePicker.CrossFilePicker.NextPick = rest; break;
				case "net":
					Host.Network = rest;
					Host.SendBroadcast(Host.Application, new Intent(Android.Net.ConnectivityManager.ConnectivityAction));
					Host.SendBroadcast(Host.Application, new Intent(Android.Net.Wifi.WifiManager.NetworkStateChangedAction));
					break;
				case "rotate": Host.Rotate(); break;
				case "scroll":
					{
						// scroll <id-or-text> <dx> <dy>: a drag on the scroll view that holds the view, or the first one inside it
						string[] p = rest.Split(' ');
						View v = Find(p[0]) ?? throw new Exception("nothing to scroll: " + p[0]);
						Func<View, bool> scrolls = c => c is ScrollView || c is HorizontalScrollView;
						View s = v;
						while (s != null && !scrolls(s)) s = s.Parent as View;
						s = s ?? All(v).FirstOrDefault(scrolls) ?? throw new Exception("no scroll view at " + p[0]);
						Host.Drag(s, int.Parse(p[1]), int.Parse(p[2]));
						break;
					}
				case "browse":
					{
						// the phone's browser, for a link the app opens (OPEN ...): fetches the page and shows its title
						string page = new System.Net.Http.HttpClient().GetStringAsync(rest).Result;
						var title = System.Text.RegularExpressions.Regex.Match(page, "<title>(.*?)</title>", System.Text.RegularExpressions.RegexOptions.Singleline);
						Host.Print("PAGE " + System.Net.WebUtility.HtmlDecode(title.Groups[1].Value));
						break;
					}
				case "notify":
					Host.OpenNotification(int.Parse(rest));
					break;
				default: Host.Print("ERROR unknown command " + w[0]); break;
			}
		}

		/// <summary>key=value pairs; a value with spaces is written in double quotes: key="a b"</summary>
		static Dictionary<string, string> Extras(string text)
		{
			var extras = new Dictionary<string, string>();
			foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text, "(\\w+)=(\"([^\"]*)\"|\\S*)"))
				extras[m.Groups[1].Value] = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[2].Value;
			return extras;
		}

		static View Root() { Activity a = Host.CurrentActivity; return a == null ? null : a.ContentView; }

		static IEnumerable<View> All(View v)
		{
			if (v == null || v.Visibility != ViewStates.Visible) yield break;
			yield return v;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					foreach (View c in All(g.GetChildAt(i))) yield return c;
		}

		static string IdName(View v) { return v.Id > 0 ? Host.ResourceName("Id", v.Id) : null; }

		/// <summary>A visible view by id name, else by its text.</summary>
		static View Find(string key)
		{
			List<View> views = All(Root()).ToList();
			return views.FirstOrDefault(v => IdName(v) == key)
				?? views.FirstOrDefault(v => v is TextView t && string.Equals(t.Text?.Trim(), key, StringComparison.OrdinalIgnoreCase));
		}

		static void Tap(string key)
		{
			if (Host.TapDialogButton(key)) return;
			View v = Find(key);
			if (v != null)
			{
				// A tap lands on the view, or on the nearest clickable parent, as a finger would.
				for (View c = v; c != null; c = c.Parent as View)
					if (c.PerformClick()) return;
				return;
			}
			foreach (var n in Host.Notifications)
				if (n.Value.Title == key || n.Value.Text == key) { Host.OpenNotification(n.Key); return; }
			throw new Exception("nothing to tap: " + key);
		}

		static void Screen()
		{
			Activity a = Host.CurrentActivity;
			Host.Print("SCREEN " + (a == null ? "(none)" : a.GetType().Name));
			Dump(Root(), 1);
			if (Host.CurrentDialog != null) Host.Print("  " + Host.CurrentDialog);
			Host.Print("END");
		}

		static void Dump(View v, int depth)
		{
			if (v == null || v.Visibility != ViewStates.Visible) return;
			var s = new System.Text.StringBuilder(new string(' ', depth * 2)).Append(v.GetType().Name);
			string id = IdName(v);
			if (id != null) s.Append(" #").Append(id);
			if (v is TextView t && !string.IsNullOrEmpty(t.Text)) s.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
			if (v is CompoundButton cb) s.Append(cb.Checked ? " [x]" : " [ ]");
			if (v is Spinner sp) s.Append(" selection=").Append(sp.SelectedItemPosition);
			if (v is WebView wv) s.Append(" url=").Append(wv.Url);
			if (v is ImageView iv && iv.ImageResource != 0) s.Append(" image=").Append(Host.ResourceName("Drawable", iv.ImageResource));
			Host.Print(s.ToString());
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++) Dump(g.GetChildAt(i), depth + 1);
		}
	}
}
