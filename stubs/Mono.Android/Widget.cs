// Stand-in for the Android platform: Android.Widget text, buttons, images, layouts and toasts (state only, no drawing).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	/// <summary>
	/// Keeps the state that app code reads back from widgets, while several setters that only
	/// change how a widget looks do nothing.
	/// </summary>
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ToastLength { Short = 0, Long = 1 }

	public class TextView : View
	{
		string mText = "";

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>Setting the text raises TextChanged, as the text watchers of a TextView see it.</summary>
		public string Text
		{
			get { return mText; }
			set
			{
				mText = value ?? "";
				if (TextChanged != null) TextChanged(this, new TextChangedEventArgs(mText));
			}
		}

		/// <summary>
		/// Spans are lost both ways: the getter wraps plain text and the setter keeps only the
		/// string, while Android keeps the spans of formatted text.
		/// </summary>
		public ISpanned TextFormatted { get { return new SpannedString(mText); } set { Text = value == null ? "" : value.ToString(); } }
		public Typeface Typeface { get; set; }
		public GravityFlags Gravity { get; set; }
		public string Error { get; set; }
		public IMovementMethod MovementMethod { get; set; }

		/// <summary>
		/// Color, size, spacing, ems and selectability are dropped, where Android applies them.
		/// </summary>
		public void SetTextColor(Color color) { }
		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }
		public void SetTextSize(ComplexUnitType unit, float size) { }
		public void SetLineSpacing(float add, float mult) { }
		public void SetMinEms(int minems) { }
		public void SetTextIsSelectable(bool selectable) { }
		public void SetGravity(GravityFlags gravity) { Gravity = gravity; }
		public virtual bool OnPreDraw() { return true; }

		/// <summary>The device's IME action (Done, Next ...): raises EditorAction; true when a handler took it.</summary>
		public bool OnEditorAction(Android.Views.InputMethods.ImeAction action)
		{
			// Nothing runs besides the handler; Android's TextView, when no listener handles the
			// action, also does its default, such as focusing the next view on Next.
			if (EditorAction == null) return false;
			var args = new EditorActionEventArgs(true, action, null);
			EditorAction(this, args);
			return args.Handled;
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; private set; }
			public KeyEvent Event { get; private set; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }

		/// <summary>
		/// The cursor position is not kept and no range check is made, where Android throws for an
		/// index outside the text.
		/// </summary>
		public void SetSelection(int index) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
	}

	public abstract class CompoundButton : Button
	{
		bool mChecked;

		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual bool Checked
		{
			get { return mChecked; }
			set
			{
				if (mChecked == value) return;
				mChecked = value;
				if (CheckedChange != null) CheckedChange(this, new CheckedChangeEventArgs(value));
			}
		}

		public override bool PerformClick()
		{
			if (!Enabled) return false;
			Checked = !Checked;
			base.PerformClick();
			return true;
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; private set; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>The drawable resource last set (0 when a bitmap or nothing is shown).</summary>
		public int ImageResource { get; private set; }

		public void SetImageResource(int resId) { ImageResource = resId; }
		public void SetImageBitmap(Bitmap bm) { ImageResource = 0; }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { Clickable = true; }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }

			public GravityFlags Gravity { get; set; }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public Orientation Orientation { get; set; }

		/// <summary>
		/// Ignored, whereas Android places the children by this gravity.
		/// </summary>
		public void SetGravity(GravityFlags gravity) { }

		internal override int Wrapped(bool across)
		{
			bool along = across == (Orientation == Orientation.Horizontal);
			int size = 0;
			for (int i = 0; i < ChildCount; i++)
			{
				View c = GetChildAt(i);
				if (c.Visibility == ViewStates.Gone) continue;
				var m = c.LayoutParameters as MarginLayoutParams;
				int s = (across ? c.Width : c.Height) + (m == null ? 0 : across ? m.LeftMargin + m.RightMargin : m.TopMargin + m.BottomMargin);
				size = along ? size + s : Math.Max(size, s);
			}
			return size + (across ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom);
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }

			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	public enum LayoutRules
	{
		LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11,
		AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public new class LayoutParams : MarginLayoutParams
		{
			readonly int[] mRules = new int[22];

			public LayoutParams(int width, int height) : base(width, height) { }

			public void AddRule(LayoutRules verb) { mRules[(int)verb] = -1; }
			public void AddRule(LayoutRules verb, int anchor) { mRules[(int)verb] = anchor; }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// Jumps at once, where Android animates the scroll.
		/// </summary>
		public void SmoothScrollTo(int x, int y) { ScrollTo(Clamped(x, true), Clamped(y, false)); }
		internal override bool Scrolls(bool across) { return !across; }
		protected override int ComputeVerticalScrollRange() { View c = GetChildAt(0); return c == null ? 0 : c.Height + ((c.LayoutParameters as MarginLayoutParams)?.TopMargin ?? 0); }
		protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY) { ScrollTo(scrollX, scrollY); }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public void SmoothScrollTo(int x, int y) { ScrollTo(Clamped(x, true), Clamped(y, false)); }
		internal override bool Scrolls(bool across) { return across; }
		protected override int ComputeHorizontalScrollRange() { View c = GetChildAt(0); return c == null ? 0 : c.Width + ((c.LayoutParameters as MarginLayoutParams)?.LeftMargin ?? 0); }
		protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY) { ScrollTo(scrollX, scrollY); }
	}

	/// <summary>Toasts are printed by the device: "TOAST &lt;text&gt;".</summary>
	public class Toast : Java.Lang.Object
	{
		readonly string mText;

		Toast(string text) { mText = text; }

		/// <summary>
		/// The duration is ignored; on Android it sets how long the toast stays.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }

		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
		public void Show() { Host.Print("TOAST " + mText); }
	}
}
