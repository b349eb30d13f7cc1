/*
 * Vertical scroll view that snaps its top edge to a multiple of object_height once the user lifts
 * a finger or a scroll slows to a few pixels per step. On its first layout it instead scrolls to
 * an item picked from current_object and display_objects. Every delay is a one-shot
 * System.Timers.Timer whose handler posts the actual scroll to the main looper. The shared
 * snapping flag is raised when a timer is scheduled and lowered after the posted scroll starts, so
 * touch and scroll events schedule no second snap while one is waiting. Scroll and overscroll
 * notifications go to optional listeners after the base ScrollView has handled them.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.alvoro.caldenor
{
	public class ObservableVerticalScrollView : ScrollView
    {

        private OnScrollListener mScrollListener;
        private OnOverScrolledListener mOverScrolledListener;
        /// <summary>
        /// Updated on every overscroll before the listener is called, so the listener sees whether
        /// this overscroll was clamped vertically.
        /// </summary>
        public bool ClampedY;

        public ObservableVerticalScrollView(Context context) : base(context) { }
        public ObservableVerticalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// These public layout values are expected to be set by the owner before snapping;
        /// while object_height is 0 (the tag cloud never sets it) SnapToNearest leaves the view
        /// where it is.
        /// </summary>
        public int window_height = 0;
        public int object_height = 0;
        /// <summary>
        /// Only read on the first layout: the start item is current_object - display_objects / 2,
        /// so current_object 8 and display_objects 4 give item 6, at 6 * object_height.
        /// </summary>
        public int display_objects = 0;
        public int snap_height = 0;
        private bool first_opened = true;
        public bool snapping = false;
        public int current_object = 0;

        System.Timers.Timer snap_timer;

        /// <summary>
        /// Runs the start scroll once, 200 ms after the first layout. Until that scroll is posted,
        /// the snapping flag is true and other snap requests are ignored.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            if (first_opened)
            {
                first_opened = false;

                snapping = true;
                snap_timer = new System.Timers.Timer();
                snap_timer.AutoReset = false;
                snap_timer.Interval = 200;
                snap_timer.Enabled = false;
                // System.Timers.Timer fires on a thread-pool thread, not the UI thread, so the scroll
                // is posted to the main loop.
                snap_timer.Elapsed += (obj, elapsed) =>
                {
                    ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel snapping " + ScrollY);
                    snap_timer.Stop();
                    new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
                    {
                        // A negative item gives a negative position, which ScrollToPosition raises
                        // to 0; with object_height still 0 the target is 0 as well.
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
            // A snap is scheduled 250 ms after the finger lifts, even if the content did not move.
            // Every event is passed to the base ScrollView, and true is returned whatever the base
            // returns, so this view always consumes the touch.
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
                        ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel snapping " + ScrollY);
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
            // Only the vertical change is looked at. A step smaller than 10 pixels up or down is
            // taken as the scroll settling, so a fast fling triggers a snap only once it slows
            // below that.
            int delta = t - oldt;

            {
                if (delta < 10 && delta > -10 && !snapping)
                {
                    snapping = true;
                    snap_timer = new System.Timers.Timer();
                    snap_timer.AutoReset = false;
                    snap_timer.Interval = 200;
                    snap_timer.Enabled = false;
                    snap_timer.Elapsed += (obj, elapsed) =>
                    {
                        ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel snapping " + ScrollY);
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


            base.OnScrollChanged(l, t, oldl, oldt);
            if (mScrollListener != null)
            {
                mScrollListener.OnScrollChanged(this);
            }
        }


        protected override void OnOverScrolled(int l, int t, bool clampedx, bool clampedy)
        {
            base.OnOverScrolled(l, t, clampedx, clampedy);
            this.ClampedY = clampedy;
            if (mOverScrolledListener != null)
            {
                mOverScrolledListener.OnOverScrolled(this);
            }
        }

        public bool IsScrollPossible()
        {
            // True only when the content is taller than the view; equal heights count as not
            // scrollable.
            return this.ComputeVerticalScrollRange() > this.Height;

        }

        public void SetOnScrollListener(OnScrollListener listener)
        {
            mScrollListener = listener;
        }

        public void SetOnOverScrolledListener(OnOverScrolledListener listener)
        {
            mOverScrolledListener = listener;
        }

        //Snap to current nearest media
        public void SnapToNearest()
        {
            // Rounds to the nearest multiple. With object_height 250 and ScrollY 380, item is 1
            // with remainder 130; that is over 125, so the target is 500. Exactly 125 rounds down
            // to 250.
            if (object_height == 0) return;
            int value = ScrollY;
            int item = value / object_height;
            if (value % object_height > object_height / 2) item += 1;
            ScrollToPosition(item * object_height);
        }
        //Snap to item
        public void ScrollToObject(int item)
        {
            ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel scroll snapping item " + item);
            ScrollToPosition(item * object_height);
        }

        // Snap to position
        public void ScrollToPosition(int position)
        {
            // When the view is taller than window_height, the target is capped at Height -
            // window_height: with Height 1200 and window_height 500, a target of 900 becomes 700.
            // Any negative result is then raised to 0 before the smooth scroll.
            if (Height - position < window_height && Height > window_height)
            {
                position = Height - window_height;
            }
            if (position < 0) position = 0;

            ElbeRel.MondoAndroidHelper.LogDebug("MondoCarousel.DrawCarousel scroll snapping pos " + position);
            SmoothScrollTo(0, position);
        }



        /// <summary>
        /// Both listener interfaces receive this view after the base handler has run, so they can
        /// read ScrollY and ClampedY as they now are.
        /// </summary>
        public interface OnOverScrolledListener
        {
            void OnOverScrolled(ObservableVerticalScrollView view);
        }

        public interface OnScrollListener
        {
            void OnScrollChanged(ObservableVerticalScrollView view);
        }

        public static class State
        {
            public const int GONE = 6;
            public const int SHOW = 7;
        }
    }
}
