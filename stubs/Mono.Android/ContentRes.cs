// Stand-in for the Android platform: Android.Content.Res (resources from src/Resources/values, assets from the built Assets/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.App;

namespace Android.Content.Res
{
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation = Orientation.Portrait;
	}

	public class AssetManager : Java.Lang.Object
	{
		public Stream Open(string fileName) { return File.OpenRead(Path.Combine(Host.AssetsDir, fileName)); }
	}

	public class Resources : Java.Lang.Object
	{
		readonly Dictionary<string, string> mStrings = new Dictionary<string, string>();
		readonly Dictionary<string, string[]> mArrays = new Dictionary<string, string[]>();

		internal Resources()
		{
			string dir = Host.ResourcesDir == null ? null : Path.Combine(Host.ResourcesDir, "values");
			if (dir == null || !Directory.Exists(dir)) return;
			foreach (string file in Directory.GetFiles(dir, "*.xml"))
				foreach (XElement e in XDocument.Load(file).Root.Elements())
				{
					string name = (string)e.Attribute("name");
					if (name == null) continue;
					if (e.Name.LocalName == "string")
						mStrings[name] = Unescape(e.Value);
					else if (e.Name.LocalName == "string-array" || e.Name.LocalName == "array")
						mArrays[name] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray();
				}
			foreach (string k in mArrays.Keys.ToList())
				mArrays[k] = mArrays[k].Select(v => Reference(v)).ToArray();
			foreach (string k in mStrings.Keys.ToList())
				mStrings[k] = Reference(mStrings[k]);
		}

		string Reference(string v)
		{
			string s;
			return v.StartsWith("@string/") && mStrings.TryGetValue(v.Substring(8), out s) ? s : v;
		}

		static string Unescape(string v)
		{
			v = v.Trim();
			if (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"') v = v.Substring(1, v.Length - 2);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < v.Length; i++)
			{
				if (v[i] == '\\' && i + 1 < v.Length)
				{
					char c = v[++i];
					sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
				}
				else sb.Append(v[i]);
			}
			return sb.ToString();
		}

		internal string StringByName(string name) { string s; return mStrings.TryGetValue(name, out s) ? s : null; }

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
		public Configuration Configuration { get; } = new Configuration();

		public string GetString(int id)
		{
			string name = Host.ResourceName("String", id);
			string s = name == null ? null : StringByName(name);
			if (s == null) throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
			return s;
		}

		public string[] GetStringArray(int id)
		{
			string name = Host.ResourceName("Array", id);
			string[] a;
			if (name == null || !mArrays.TryGetValue(name, out a)) throw new NotFoundException("Array resource ID #0x" + id.ToString("x"));
			return (string[])a.Clone();
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}
