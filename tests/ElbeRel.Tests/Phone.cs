using System;
using System.IO;
using System.Text;
using Android.App;
using Xunit;

// The app is one process with one main loop: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElbeRel.Tests
{
	/// <summary>Starts the app the way the device does and drives it with the device's own commands.</summary>
	public sealed class Phone
	{
		readonly StringWriter mOutput = new StringWriter();
		public string Data { get; }

		/// <summary>Starts the app; a data folder given again is a restart with what it kept.</summary>
		public Phone(string data = null)
		{
			Data = data ?? Path.Combine(Path.GetTempPath(), "caldenor-test-" + Guid.NewGuid().ToString("N"));
			Host.Configure(SrcDir(), Data, typeof(ElbeRel.Resource).Assembly);
			Host.Output = TextWriter.Synchronized(mOutput);
			Host.StartApplication();
			Host.StartMainActivity();
			Host.RunUntilIdle();
		}

		/// <summary>Runs device commands and returns what they printed.</summary>
		public string Do(params string[] commands)
		{
			int start = mOutput.GetStringBuilder().Length;
			foreach (string c in commands)
			{
				Device.Program.Command(c);
				Host.RunUntilIdle();
			}
			return mOutput.ToString().Substring(start);
		}

		public string Screen() { return Do("screen"); }

		/// <summary>Pumps the main loop until the screen shows the text, or the time is up.</summary>
		public string WaitFor(string text, int seconds = 30)
		{
			string screen = null;
			Host.RunUntil(() => (screen = Screen()).Contains(text), seconds * 1000);
			Assert.Contains(text, screen);
			return screen;
		}

		/// <summary>All the device printed so far (toasts, notifications, OPEN lines, screens).</summary>
		public string Printed { get { return mOutput.ToString(); } }

		/// <summary>What the servers' stand-in printed (verification codes, mails).</summary>
		public static string ServerLog
		{
			get
			{
				string log = Environment.GetEnvironmentVariable("STUB_SERVER_LOG");
				if (log == null) return "";
				using (var s = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var r = new StreamReader(s, Encoding.UTF8)) return r.ReadToEnd();
			}
		}

		/// <summary>The word after the pattern in the server's last-printed mail to the address ("" if none).</summary>
		public static string Mailed(string email, string pattern)
		{
			return System.Text.RegularExpressions.Regex.Match(ServerLog, "MAIL to " + System.Text.RegularExpressions.Regex.Escape(email) + ": .*" + pattern + " (\\S+)").Groups[1].Value;
		}

		static string SrcDir()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "src", "ElbeRel.csproj"))) return Path.Combine(d.FullName, "src");
			throw new DirectoryNotFoundException("src/");
		}
	}
}
