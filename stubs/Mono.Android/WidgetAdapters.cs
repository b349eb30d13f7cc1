// Stand-in for the Android platform: Android.Widget adapters and adapter views (they hold their items and selection).
using System;
using System.Collections;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	/// <summary>
	/// Lets app code fill a Spinner from a string array or list and read back its selection.
	/// </summary>
	public abstract class BaseAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public class ArrayAdapter : BaseAdapter
	{
		readonly Context mContext;
		readonly List<object> mItems = new List<object>();

		public ArrayAdapter(Context context, int textViewResourceId, IList objects)
		{
			mContext = context;
			foreach (object o in objects) mItems.Add(o);
		}

		public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
		{
			return new ArrayAdapter(context, textViewResId, context.Resources.GetStringArray(textArrayResId));
		}

		public override int Count { get { return mItems.Count; } }
		/// <summary>
		/// Gives the item's string form, where Android gives the item itself.
		/// </summary>
		public override Java.Lang.Object GetItem(int position) { return mItems[position].ToString(); }
		public override long GetItemId(int position) { return position; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// The layout resource given to the constructor is never inflated; Android builds each
			// row from it.
			TextView view = convertView as TextView ?? new TextView(mContext);
			view.Text = mItems[position].ToString();
			return view;
		}

		public void SetDropDownViewResource(int resource) { }
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public abstract int Count { get; }

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		protected AbsListView(Context context) : base(context) { }
	}

	/// <summary>
	/// Holds an adapter and a selection. As on a phone, setting the adapter selects item 0, and a changed selection is
	/// reported once through ItemSelected from the main loop (Android reports it at the next layout).
	/// </summary>
	public class Spinner : AdapterView
	{
		BaseAdapter mAdapter;
		int mReported = -1;
		bool mNotifyPosted;

		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public BaseAdapter Adapter
		{
			get { return mAdapter; }
			set
			{
				mAdapter = value;
				mReported = -1;
				SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
				PostSelectionNotify();
			}
		}

		public int SelectedItemPosition { get; private set; } = -1;
		public override int Count { get { return mAdapter == null ? 0 : mAdapter.Count; } }
		public string Prompt { get; set; }

		public void SetSelection(int position)
		{
			if (mAdapter == null || position < 0 || position >= mAdapter.Count) return;
			SelectedItemPosition = position;
			PostSelectionNotify();
		}

		void PostSelectionNotify()
		{
			if (mNotifyPosted) return;
			mNotifyPosted = true;
			Host.Post(() =>
			{
				mNotifyPosted = false;
				if (SelectedItemPosition < 0 || SelectedItemPosition == mReported) return;
				mReported = SelectedItemPosition;
				// The view argument is null, where Android passes the selected item's view.
				if (ItemSelected != null)
					ItemSelected(this, new ItemSelectedEventArgs(this, null, SelectedItemPosition, mAdapter.GetItemId(SelectedItemPosition)));
			});
		}
	}
}
