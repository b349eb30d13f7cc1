// Stand-in for the Android platform: Android.Views.LayoutInflater, building view trees from src/Resources/layout/<name>.axml.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
		static readonly string[] WidgetNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

		readonly Context mContext;

		LayoutInflater(Context context) { mContext = context; }

		public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			string name = Host.ResourceName("Layout", resource);
			if (name == null)
				throw new InvalidOperationException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
			return InflateLayout(name, root, attachToRoot);
		}

		View InflateLayout(string name, ViewGroup root, bool attachToRoot)
		{
			XElement top = XDocument.Load(Path.Combine(Host.ResourcesDir, "layout", name + ".axml")).Root;
			if (top.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(top, root);
				return root;
			}
			View view = Build(top);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Build(XElement e)
		{
			string tag = e.Name.LocalName;
			View view;
			if (tag == "include")
			{
				// Without layout_width and layout_height on the include, ApplyCommon gives the
				// view wrap_content, where Android keeps the included layout's own size.
				view = InflateLayout(Ref(e.Attribute("layout").Value), null, false);
				ApplyCommon(view, e);
				return view;
			}
			if (tag == "fragment")
			{
				view = new FrameLayout(mContext);
				view.FragmentClass = (string)e.Attribute(Ns + "name") ?? (string)e.Attribute("class");
				ApplyCommon(view, e);
				return view;
			}
			if (tag == "view")
				tag = (string)e.Attribute("class");
			view = Create(FindType(tag));
			ApplyCommon(view, e);
			if (view is TextView text)
			{
				string value = (string)e.Attribute(Ns + "text");
				if (value != null) text.Text = Value(value);
			}
			if (view is CompoundButton button && (string)e.Attribute(Ns + "checked") == "true")
				button.Checked = true;
			if (view is LinearLayout linear && (string)e.Attribute(Ns + "orientation") == "vertical")
				linear.Orientation = Orientation.Vertical;
			if (view is ImageView image && e.Attribute(Ns + "src") != null)
				image.SetImageResource(Host.ResourceId("Drawable", Ref(e.Attribute(Ns + "src").Value)));
			if (view is Spinner spinner && e.Attribute(Ns + "entries") != null)
				spinner.Adapter = new ArrayAdapter<string>(mContext, 0, mContext.Resources.GetStringArray(Host.ResourceId("Array", Ref(e.Attribute(Ns + "entries").Value))));
			if (view is ViewGroup group)
				AddChildren(e, group);
			return view;
		}

		void AddChildren(XElement e, ViewGroup group)
		{
			foreach (XElement child in e.Elements())
			{
				// Skipped, where Android has the enclosing view request focus.
				if (child.Name.LocalName == "requestFocus") continue;
				group.AddView(Build(child));
			}
		}

		void ApplyCommon(View view, XElement e)
		{
			string id = (string)e.Attribute(Ns + "id");
			if (id != null)
			{
				int value = Host.ResourceId("Id", Ref(id));
				if (value != 0) view.Id = value;
			}
			switch ((string)e.Attribute(Ns + "visibility"))
			{
				case "gone": view.Visibility = ViewStates.Gone; break;
				case "invisible": view.Visibility = ViewStates.Invisible; break;
			}
			if ((string)e.Attribute(Ns + "enabled") == "false") view.Enabled = false;
			if ((string)e.Attribute(Ns + "clickable") == "true") view.Clickable = true;
			// Only these attributes and the ones Build checks are read; others, such as margins,
			// padding and gravity, are ignored, unlike Android.
			view.LayoutParameters = new ViewGroup.MarginLayoutParams(Size((string)e.Attribute(Ns + "layout_width")), Size((string)e.Attribute(Ns + "layout_height")));
		}

		static int Size(string value)
		{
			if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
			if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
			// A number with a unit, such as "16dp", gives 16 unscaled, where Android multiplies dp
			// and sp by the display density.
			float number;
			return float.TryParse(new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.NumberStyles.Float,
				System.Globalization.CultureInfo.InvariantCulture, out number) ? (int)number : ViewGroup.LayoutParams.WrapContent;
		}

		/// <summary>"@+id/x", "@id/x", "@layout/x" -> "x".</summary>
		static string Ref(string value) { return value.Substring(value.IndexOf('/') + 1); }

		static string Value(string value)
		{
			if (value.StartsWith("@string/")) return Host.GetStringByName(Ref(value));
			return value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
		}

		static Type FindType(string tag)
		{
			Type type = null;
			if (tag.IndexOf('.') < 0)
			{
				foreach (string ns in WidgetNamespaces)
					if ((type = typeof(View).Assembly.GetType(ns + tag)) != null) return type;
			}
			else
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					if ((type = assembly.GetType(tag, false, true)) != null) return type;
			}
			// InvalidOperationException here, where Android throws InflateException.
			throw new InvalidOperationException("Binary XML: Error inflating class " + tag);
		}

		View Create(Type type)
		{
			ConstructorInfo withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { mContext, null });
			return (View)Activator.CreateInstance(type, mContext);
		}
	}
}
