// Stand-in for the Android platform: Android.Views (views keep their state; sizes only as below; no layout maths or drawing).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

	public enum LayerType { None = 0, Software = 1, Hardware = 2 }

	public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216, OutsideOverlay = 33554432, OutsideInset = 50331648 }

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Top = 48, Bottom = 80, Center = 17
	}

	public interface IViewParent : IJavaObject
	{
		IViewParent Parent { get; }
	}

	public class View : Java.Lang.Object
	{
		public const int NoId = -1;

		readonly Dictionary<int, Java.Lang.Object> mKeyedTags = new Dictionary<int, Java.Lang.Object>();
		IOnTouchListener mTouchListener;

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public Context Context { get; private set; }
		public virtual int Id { get; set; } = NoId;
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Clickable { get; set; }
		public virtual bool Focusable { get; set; }
		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
		public Android.OS.IBinder WindowToken { get { return null; } }
		public virtual float Alpha { get; set; } = 1f;
		public virtual float TranslationX { get; set; }
		public virtual float TranslationY { get; set; }
		/// <summary>Nothing is laid out: positions are 0. Width and Height are the size set in the layout params; match_parent
		/// is the room the parent gives (the screen's at the top; a scroll view's child wraps along its axis); wrap_content is
		/// what a LinearLayout's shown children take along its orientation, 0 for other views. Measured sizes are set ones only.</summary>
		public int Left { get { return 0; } }
		public int Top { get { return 0; } }
		public int Width { get { return Size(true); } }
		public int Height { get { return Size(false); } }
		public int MeasuredWidth { get { return Math.Max(0, Set(true)); } }
		public int MeasuredHeight { get { return Math.Max(0, Set(false)); } }

		int Set(bool across) { return LayoutParameters == null ? ViewGroup.LayoutParams.WrapContent : across ? LayoutParameters.Width : LayoutParameters.Height; }

		int Size(bool across)
		{
			int set = Set(across);
			if (set >= 0) return set;
			if (set == ViewGroup.LayoutParams.MatchParent && !(Parent is View p && p.Scrolls(across))) return Room(across);
			return Wrapped(across);
		}

		int Room(bool across)
		{
			if (!(Parent is View p))
			{
				DisplayMetrics m = Android.App.Host.Resources.DisplayMetrics;
				return across ? m.WidthPixels : m.HeightPixels;
			}
			int set = p.Set(across);
			return (set >= 0 ? set : p.Room(across)) - (across ? p.PaddingLeft + p.PaddingRight : p.PaddingTop + p.PaddingBottom);
		}

		internal virtual bool Scrolls(bool across) { return false; }
		internal virtual int Wrapped(bool across) { return 0; }

		/// <summary>The device's drag, as Android's overScrollBy: the offset stays within the content, and OnOverScrolled
		/// hears where it was clamped.</summary>
		internal void DragBy(int dx, int dy)
		{
			int x = ScrollX + dx, y = ScrollY + dy, cx = Clamped(x, true), cy = Clamped(y, false);
			OnOverScrolled(cx, cy, cx != x, cy != y);
		}

		/// <summary>A scroll offset kept within the content.</summary>
		internal int Clamped(int offset, bool across) { return Math.Max(0, Math.Min(offset, MaxScroll(across))); }

		int MaxScroll(bool across)
		{
			if (!Scrolls(across)) return 0;
			int inner = across ? Width - PaddingLeft - PaddingRight : Height - PaddingTop - PaddingBottom;
			return Math.Max(0, (across ? ComputeHorizontalScrollRange() : ComputeVerticalScrollRange()) - inner);
		}
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		/// <summary>
		/// True only on the view that holds the focus, where Android's HasFocus is also true on
		/// each of its ancestors.
		/// </summary>
		public bool HasFocus { get; private set; }
		public LayoutDirection LayoutDirection { get; set; }
		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }
		public bool VerticalScrollBarEnabled { get; set; }
		public bool HorizontalScrollBarEnabled { get; set; }
		public bool ScrollbarFadingEnabled { get; set; }
		public ScrollbarStyles ScrollBarStyle { get; set; }
		public LayerType LayerType { get; private set; }
		/// <summary>
		/// True only after SetLayerType with Hardware, where Android reports whether the view is
		/// attached to a hardware-accelerated window.
		/// </summary>
		public bool IsHardwareAccelerated { get { return LayerType == LayerType.Hardware; } }
		public bool DrawingCacheEnabled { get; set; }
		/// <summary>
		/// Always null, even after BuildDrawingCache with the cache enabled, where Android returns
		/// the drawn bitmap.
		/// </summary>
		public Bitmap DrawingCache { get { return null; } }
		/// <summary>The class an inflated &lt;fragment&gt; names (for the FragmentManager stand-in).</summary>
		public string FragmentClass { get; internal set; }

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;

		public void SetOnTouchListener(IOnTouchListener l) { mTouchListener = l; }

		public virtual bool PerformClick()
		{
			// A disabled view refuses the click here, while Android's PerformClick calls the
			// listener whatever the enabled state.
			if (!Enabled) return false;
			if (Click == null) return false;
			Click(this, EventArgs.Empty);
			return true;
		}

		/// <summary>The device's touch: the touch listener first, then OnTouchEvent.</summary>
		public bool DispatchTouchEvent(MotionEvent e)
		{
			// The listener hears the touch even on a disabled view, which Android skips, and a
			// ViewGroup passes nothing on to its children.
			if (mTouchListener != null && mTouchListener.OnTouch(this, e)) return true;
			return OnTouchEvent(e);
		}

		/// <summary>Takes the focus from the view of this tree that has it (both raise FocusChange).</summary>
		public bool RequestFocus()
		{
			if (!Focusable || Visibility != ViewStates.Visible) return false;
			if (HasFocus) return true;
			View old = RootView.FindFocus();
			if (old != null) old.SetFocus(false);
			SetFocus(true);
			return true;
		}

		internal virtual View FindFocus() { return HasFocus ? this : null; }

		void SetFocus(bool hasFocus)
		{
			HasFocus = hasFocus;
			if (FocusChange != null) FocusChange(this, new FocusChangeEventArgs(hasFocus));
		}

		/// <summary>The device's key press: raises KeyPress; true when a handler took it.</summary>
		public bool DispatchKeyEvent(KeyEvent e)
		{
			if (KeyPress == null) return false;
			var args = new KeyEventArgs(true, e.KeyCode, e);
			KeyPress(this, args);
			return args.Handled;
		}

		public virtual bool OnTouchEvent(MotionEvent e) { return false; }
		/// <summary>
		/// Never called, because nothing is laid out, where Android calls it after each layout
		/// pass.
		/// </summary>
		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
		protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
		protected virtual void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY) { }
		protected virtual int ComputeHorizontalScrollRange() { return Width; }
		protected virtual int ComputeVerticalScrollRange() { return Height; }

		public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
		public void RequestLayout() { }
		public void ForceLayout() { }
		public void Invalidate() { }
		public void BuildDrawingCache() { }
		public void DestroyDrawingCache() { }
		public void SetLayerType(LayerType layerType, Paint paint) { LayerType = layerType; }

		internal void ScrollTo(int x, int y)
		{
			int oldX = ScrollX, oldY = ScrollY;
			ScrollX = x; ScrollY = y;
			if (oldX != x || oldY != y) OnScrollChanged(x, y, oldX, oldY);
		}

		public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		/// <summary>
		/// Both ignore their argument and keep no background, unlike Android.
		/// </summary>
		public void SetBackgroundColor(Color color) { }
		public void SetBackgroundResource(int resid) { }

		public Java.Lang.Object GetTag(int key) { Java.Lang.Object o; return mKeyedTags.TryGetValue(key, out o) ? o : null; }
		/// <summary>
		/// Any int key is kept, where Android throws IllegalArgumentException for a key that is not
		/// an application resource id.
		/// </summary>
		public void SetTag(int key, Java.Lang.Object tag) { mKeyedTags[key] = tag; }

		public View FindViewById(int id) { return id == NoId ? null : FindViewTraversal(id); }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }
		internal virtual View FindViewTraversal(int id) { return Id == id ? this : null; }

		public interface IOnTouchListener : IJavaObject
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; private set; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; }
			public Keycode KeyCode { get; private set; }
			public KeyEvent Event { get; private set; }
		}
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> mChildren = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		public int ChildCount { get { return mChildren.Count; } }
		public Android.Animation.LayoutTransition LayoutTransition { get; set; }
		public View GetChildAt(int index) { return index >= 0 && index < mChildren.Count ? mChildren[index] : null; }

		public virtual void AddView(View child) { AddView(child, -1, child.LayoutParameters); }
		public virtual void AddView(View child, LayoutParams @params) { AddView(child, -1, @params); }

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			// Throws InvalidOperationException where Android throws IllegalStateException; below,
			// an index past the end appends, where Android throws IndexOutOfBoundsException.
			if (child.Parent != null)
				throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = @params ?? child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			child.Parent = this;
			if (index < 0 || index > mChildren.Count) mChildren.Add(child); else mChildren.Insert(index, child);
		}

		public virtual void RemoveView(View view)
		{
			if (mChildren.Remove(view)) view.Parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (View v in mChildren) v.Parent = null;
			mChildren.Clear();
		}

		internal override View FindFocus()
		{
			if (HasFocus) return this;
			foreach (View child in mChildren)
			{
				View found = child.FindFocus();
				if (found != null) return found;
			}
			return null;
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id) return this;
			foreach (View child in mChildren)
			{
				View found = child.FindViewTraversal(id);
				if (found != null) return found;
			}
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1;
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
			}
		}
	}

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly float mX, mY;

		public MotionEvent(MotionEventActions action, float x, float y) { Action = action; mX = x; mY = y; }

		public MotionEventActions Action { get; private set; }
		/// <summary>
		/// Fixed values whatever the touch: no meta keys, full pressure, zero size.
		/// </summary>
		public MetaKeyStates MetaState { get { return 0; } }
		public float Pressure { get { return 1f; } }
		public float Size { get { return 0f; } }
		public long DownTime { get; set; }
		public long EventTime { get; set; }
		public float GetX() { return mX; }
		public float GetY() { return mY; }
	}

	[Flags]
	public enum MetaKeyStates { None = 0 }

	public enum KeyEventActions { Down = 0, Up = 1 }

	public enum Keycode { Back = 4, Enter = 66 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }

		public KeyEventActions Action { get; private set; }
		public Keycode KeyCode { get; private set; }
		public override string ToString() { return "KeyEvent { action=" + Action + ", keyCode=" + KeyCode + " }"; }
	}
}
