// Stand-in for the Android platform: shared preferences, kept in one XML file per name in the device's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
	internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		readonly string mPath;
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		internal SharedPreferences(string path)
		{
			mPath = path;
			if (!File.Exists(path)) return;
			// Only string, boolean, int, long and float entries are read; others, such as
			// Android's string sets, are skipped.
			foreach (XElement e in XDocument.Load(path).Root.Elements())
			{
				string name = (string)e.Attribute("name");
				string v = (string)e.Attribute("value");
				switch (e.Name.LocalName)
				{
					case "string": mValues[name] = e.Value; break;
					case "boolean": mValues[name] = bool.Parse(v); break;
					case "int": mValues[name] = int.Parse(v, CultureInfo.InvariantCulture); break;
					case "long": mValues[name] = long.Parse(v, CultureInfo.InvariantCulture); break;
					case "float": mValues[name] = float.Parse(v, CultureInfo.InvariantCulture); break;
				}
			}
		}

		T Get<T>(string key, T defValue)
		{
			lock (mValues)
			{
				object v;
				if (!mValues.TryGetValue(key, out v)) return defValue;
				return (T)v; // a value of another type throws, as on Android (ClassCastException)
			}
		}

		public string GetString(string key, string defValue) { return Get(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
		public int GetInt(string key, int defValue) { return Get(key, defValue); }
		public long GetLong(string key, long defValue) { return Get(key, defValue); }
		public bool Contains(string key) { lock (mValues) return mValues.ContainsKey(key); }
		public IDictionary<string, object> All { get { lock (mValues) return new Dictionary<string, object>(mValues); } }
		public ISharedPreferencesEditor Edit() { return new Editor(this); }

		void Save()
		{
			XElement map = new XElement("map");
			lock (mValues)
				foreach (var kv in mValues)
				{
					object v = kv.Value;
					if (v is string s) map.Add(new XElement("string", new XAttribute("name", kv.Key), s));
					else map.Add(new XElement(v is bool ? "boolean" : v is int ? "int" : v is long ? "long" : "float",
						new XAttribute("name", kv.Key), new XAttribute("value", Convert.ToString(v, CultureInfo.InvariantCulture).ToLowerInvariant())));
				}
			Directory.CreateDirectory(Path.GetDirectoryName(mPath));
			lock (this) new XDocument(map).Save(mPath);
		}

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences mPrefs;
			readonly Dictionary<string, object> mChanges = new Dictionary<string, object>();
			/// <summary>
			/// The changes and the clear mark are kept after Commit, so a second Commit on this
			/// editor applies them again; Android's editor empties them at each commit.
			/// </summary>
			bool mClear;
			static readonly object Removed = new object();

			public Editor(SharedPreferences prefs) { mPrefs = prefs; }
			ISharedPreferencesEditor Put(string key, object value) { lock (mChanges) mChanges[key] = value ?? Removed; return this; }
			public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
			public ISharedPreferencesEditor Remove(string key) { return Put(key, null); }
			public ISharedPreferencesEditor Clear() { mClear = true; return this; }
			public bool Commit()
			{
				lock (mPrefs.mValues)
				{
					if (mClear) mPrefs.mValues.Clear();
					lock (mChanges)
						foreach (var kv in mChanges)
							if (kv.Value == Removed) mPrefs.mValues.Remove(kv.Key); else mPrefs.mValues[kv.Key] = kv.Value;
				}
				mPrefs.Save();
				// Always true: a failed write throws out of Save, where Android's commit returns
				// false.
				return true;
			}
		}
	}
}
