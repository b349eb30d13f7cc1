/*
 * Horizontal scroll view that, once a finger lifts or a scroll slows down, waits briefly and then
 * smooth-scrolls the left edge to a multiple of object_width. On its first layout it instead
 * scrolls to a configured item. Each delay is a one-shot System.Timers.Timer whose handler posts
 * the scroll to the main looper. The snapping flag is set when a timer is scheduled and cleared
 * after the posted scroll has started, so touch and scroll events do not schedule a new snap while
 * one is pending. Scroll and overscroll events go to optional listeners after the base class has
 * handled them, and the owner sets the public layout fields that the snap targets are computed
 * from.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.alvoro.caldenor
{
	public class ObservableHorizontalScrollView : HorizontalScrollView
	{

		private OnScrollListener mScrollListener;
		private OnOverScrolledListener mOverScrolledListener;
		public bool ClampedX;

		public ObservableHorizontalScrollView (Context context) : base(context) { }
		public ObservableHorizontalScrollView (Context context, IAttributeSet attrs) : base(context, attrs) { }



		/// <summary>
		/// Snaps need object_width; while it is 0 (the tag cloud never sets it) SnapToNearest
		/// leaves the view where it is.
		/// </summary>
		public int window_width = 0;
		public int object_width = 0;
		/// <summary>
		/// Used only on the first layout, together with current_object: the view scrolls to item
		/// current_object - display_objects / 2, so current_object 5 and display_objects 3 give
		/// item 4.
		/// </summary>
		public int display_objects = 0;
		public int snap_width = 0;
        private bool first_opened = true;
        public bool snapping = false;
        public int current_object = 0;

        System.Timers.Timer snap_timer;


        /// <summary>
        /// The first layout schedules a one-shot scroll after 200 ms. The snapping flag stays true
        /// until that scroll is posted, which keeps touches and scrolls in the meantime from
        /// scheduling their own snap.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);
			if (first_opened) {
				first_opened = false;
                snapping = true;
                snap_timer = new System.Timers.Timer();
				snap_timer.AutoReset = false;
				snap_timer.Interval = 200;
				snap_timer.Enabled = false;
				// The timer callback runs off the UI thread, so the scroll is posted to the main loop.
				snap_timer.Elapsed += (obj, elapsed) => {
                    ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel snapping " + ScrollX);
                    snap_timer.Stop();
                    new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                    {
                        // While object_width is still 0 this targets position 0, and a negative
                        // item is clamped to 0 in ScrollToPosition.
                        ScrollToObject(current_object - display_objects / 2);
                        snapping = false;
                    });
				};

				snap_timer.Start();
			}
		}
        protected override void Dispose(bool disposing)
        {
            // A snap still pending would scroll the view after it is gone.
            if (disposing && snap_timer != null)
            {
                snap_timer.Dispose();
            }
            base.Dispose(disposing);
        }

        //Should snap to the nearest element when lifting up finger regardless 
        //of whether the user did a scroll or not
        public override bool OnTouchEvent(MotionEvent ev)
        {
            // Only the finger lifting schedules a snap, 250 ms later. The event always reaches the
            // base view and is reported as handled whatever the base does with it.
            if (ev.Action == MotionEventActions.Up)
            {
                if (!snapping)
                {
                    snapping = true;
                    snap_timer = new System.Timers.Timer();
                    snap_timer.AutoReset = false;
                    snap_timer.Interval = 250;
                    snap_timer.Enabled = false;
                    snap_timer.Elapsed += (obj, elapsed) =>
                    {
                        ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel snapping " + ScrollX);
                        snap_timer.Stop();
                        new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                        {
                            SnapToNearest();
                            snapping = false;
                        });
                    };
                    
                    snap_timer.Start();
                }
            }
            base.OnTouchEvent(ev);
            return true;
        }

        //Should snap to the nearest element if we are scrolling and we stopped a few pixels
        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel scroll " + l + " " + t + " " + oldl + " " + oldt);
            // A change under 10 pixels either way means the scroll is slow or ending, so a fast
            // fling schedules a snap only once its steps shrink below that.
            int delta = l - oldl;
            if (delta < 10 && delta > -10 && !snapping)
            {
                snapping = true;
                snap_timer = new System.Timers.Timer();
                snap_timer.AutoReset = false;
                snap_timer.Interval = 200;
                snap_timer.Enabled = false;
                snap_timer.Elapsed += (obj, elapsed) =>
                {
                    ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel snapping " + ScrollX);
                    snap_timer.Stop();
                    new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                    {
                        SnapToNearest();
                        snapping = false;
                    });
                };
                snap_timer.Start();
            }
            
            base.OnScrollChanged(l, t, oldl, oldt);
            if (mScrollListener != null){
                mScrollListener.OnScrollChanged(this);
            }
        }


        protected override void OnOverScrolled(int l, int t, bool clampedx, bool clampedy)
        {
            base.OnOverScrolled(l, t, clampedx, clampedy);
            // Stored so an overscroll listener can read whether the latest horizontal overscroll
            // was clamped at an edge.
            this.ClampedX = clampedx;
            if (mOverScrolledListener != null)
            {
                mOverScrolledListener.OnOverScrolled(this);
            }
        }

        public bool IsScrollPossible(){
            // True when the content is wider than the view itself.
            return this.ComputeHorizontalScrollRange() > this.Width;

        }

		public void SetOnScrollListener(OnScrollListener listener){
            mScrollListener = listener;
        }

        public void SetOnOverScrolledListener(OnOverScrolledListener listener){
            mOverScrolledListener = listener;
        }

        //Snap to current nearest media
        public void SnapToNearest(){
			// Rounds to the nearest multiple. With object_width 300 and ScrollX 460, item is 1
			// with remainder 160; that is over 150, so the target is 600. A remainder of exactly
			// 150 rounds down.
			if (object_width == 0) return;
			int value = ScrollX;
			int item = value / object_width;
            if (value % object_width > object_width / 2) item += 1;
			ScrollToPosition(item * object_width);
		}
        //Snap to item
        public void ScrollToObject(int item)
        {
            ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel scroll snapping item " + item);
            ScrollToPosition(item * object_width);
		}

		// Snap to position
		public void ScrollToPosition(int position){
            // When the view is wider than window_width, the target may not pass Width -
            // window_width: with Width 1000 and window_width 400, a target of 700 becomes 600.
            // Negative targets then become 0.
            if (Width - position < window_width && Width > window_width)
            {
				position = Width - window_width;
			}
			if (position < 0) position = 0;

            ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel scroll snapping pos " + position);
            SmoothScrollTo(position, 0);
		}



		/// <summary>
		/// Both listener interfaces are called after the base handler, with this view as the
		/// argument.
		/// </summary>
		public interface OnOverScrolledListener {
			void OnOverScrolled(ObservableHorizontalScrollView view);
		}

		public interface OnScrollListener {
			void OnScrollChanged(ObservableHorizontalScrollView view);
		}
	}
}
