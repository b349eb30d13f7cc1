// Stand-in for the Android platform: fragments and dialogs (kept by the host; a dialog is printed and its buttons can be tapped).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using DialogClickEventArgs = Android.Content.DialogClickEventArgs;

namespace Android.App
{
	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; internal set; }
		public View View { get; internal set; }
		public int Id { get; internal set; }
		/// <summary>
		/// With no attached activity this fails with a NullReferenceException. Android's Fragment
		/// throws IllegalStateException instead.
		/// </summary>
		public string GetString(int resId) { return Activity.GetString(resId); }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
	}

	public class DialogFragment : Fragment
	{
		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(); }
		/// <summary>
		/// The tag is ignored, and the fragment is never added to the manager's list. Android
		/// commits the fragment under the tag so the manager can find it.
		/// </summary>
		public void Show(FragmentTransaction transaction, string tag)
		{
			Activity = transaction.Manager.Activity;
			Host.Post(() => { OnCreate(null); OnCreateDialog(null).Show(); });
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		internal FragmentManager Manager;
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal readonly Activity Activity;
		internal readonly List<Fragment> Fragments = new List<Fragment>();
		internal FragmentManager(Activity activity) { Activity = activity; }

		public FragmentTransaction BeginTransaction() { return new FragmentTransaction { Manager = this }; }

		public T FindFragmentById<T>(int id) where T : Fragment
		{
			foreach (Fragment f in Fragments) if (f.Id == id) return f as T;
			return null;
		}

		// A <fragment> element of a layout: the inflater made a container view naming the class; create it and its view.
		internal void Attach(View container)
		{
			Type t = Host.AppAssembly.GetType(container.FragmentClass) ?? Type.GetType(container.FragmentClass);
			if (t == null) return;
			Fragment f = (Fragment)Activator.CreateInstance(t, true);
			f.Activity = Activity;
			f.Id = container.Id;
			Fragments.Add(f);
			f.OnCreate(null);
			ViewGroup group = container as ViewGroup;
			f.View = f.OnCreateView(LayoutInflater.From(Activity), group, null);
			if (f.View != null && group != null && f.View.Parent == null) group.AddView(f.View);
		}

		internal void AttachAll(View v)
		{
			if (v == null) return;
			if (!string.IsNullOrEmpty(v.FragmentClass)) { Attach(v); return; }
			ViewGroup g = v as ViewGroup;
			if (g != null) for (int i = 0; i < g.ChildCount; i++) AttachAll(g.GetChildAt(i));
		}
	}

	public class Dialog : Java.Lang.Object
	{
		internal string Title, Message;
		internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
		public void Show() { Host.ShowDialog(this); }
		public void Dismiss() { Host.DismissDialog(this); }
		internal bool Tap(string text)
		{
			for (int i = 0; i < Buttons.Count; i++)
				if (string.Equals(Buttons[i].Key, text, StringComparison.OrdinalIgnoreCase))
				{
					Dismiss();
					Buttons[i].Value?.Invoke(this, new DialogClickEventArgs(i == 0 ? -1 : -2));
					return true;
				}
			return false;
		}
		public override string ToString() { return "DIALOG " + Title + ": " + Message + " [" + string.Join("] [", Buttons.ConvertAll(b => b.Key)) + "]"; }
	}

	public class AlertDialog : Dialog
	{
		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog mDialog = new AlertDialog();
			public Builder(Context context) { }
			public Builder SetTitle(string title) { mDialog.Title = title; return this; }
			public Builder SetMessage(string message) { mDialog.Message = message; return this; }
			/// <summary>
			/// Each call appends another button. Android keeps a single positive button, so a
			/// second call replaces the first.
			/// </summary>
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { mDialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler)); return this; }
			public AlertDialog Create() { return mDialog; }
		}
	}
}

namespace Android.Content
{
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; private set; }
	}
}
