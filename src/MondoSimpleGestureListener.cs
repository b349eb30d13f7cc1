/*
 * Turns raw touch gestures from an Android GestureDetector into swipe-direction and single-tap
 * events for subscribers. OnFling calls a fling horizontal or vertical only when one velocity axis
 * is more than three times the other. It then requires both a speed and a density-scaled distance
 * past per-axis thresholds before raising one of the four swipe events through the OnSwipe
 * methods. OnSingleTapUp raises the tap event. The other overrides only log and report the event
 * as not consumed.
 */
using System;
using Android.Util;
using Android.Views;

namespace ElbeRel
{
    internal class MondoSimpleGestureListener : GestureDetector.SimpleOnGestureListener
    {
        /// <summary>
        /// Distances are compared after scaling by display density, while velocities are compared
        /// as the fling callback delivers them. The vertical velocity threshold is lower than the
        /// horizontal one.
        /// </summary>
        static readonly int SWIPE_HORIZONTAL_THRESHOLD = 80;
        static readonly int SWIPE_HORIZONTAL_VELOCITY_THRESHOLD = 50;

        static readonly int SWIPE_VERTICAL_THRESHOLD = 80;
        static readonly int SWIPE_VERTICAL_VELOCITY_THRESHOLD = 40;

        public event EventHandler OnHandleSwipeRight;
        public event EventHandler OnHandleSwipeLeft;
        public event EventHandler OnHandleSwipeTop;
        public event EventHandler OnHandleSwipeBottom;
        //------------------------------

        public event EventHandler OnHandleSingleTap;
        //------------------------------

        public override Boolean OnDown(MotionEvent e)
        {
            // Returning true claims the down event. When a touch handler passes the detector's
            // result back, this keeps the later move and up events, and so OnFling, arriving.
            return true;
        }

        //----------------------------------------------------------------
        public override Boolean OnFling(MotionEvent e1, MotionEvent e2, Single velocityX, Single velocityY)
        {
            //----------------------------
            Single diffX = ( e2.GetX() - e1.GetX() ) * Android.App.Application.Context.Resources.DisplayMetrics.Density;
            // The pixel difference between end and start is multiplied by density. On a density
            // 2.0 screen a 50 px drag becomes 100 and clears the threshold of 80.
            Single diffY = ( e2.GetY() - e1.GetY() ) * Android.App.Application.Context.Resources.DisplayMetrics.Density;

            //----------------------------
            int gestureType = 0;
            // gestureType 1 means horizontal, 2 means vertical and 0 means diagonal. Velocities
            // 900 and 200 give 900 > 600, so 1. Velocities 500 and 300 meet neither test and stay
            // 0, which no swipe branch accepts.
            if (Math.Abs(velocityX) > ( Math.Abs(velocityY) * 3.0f ))
            {
                gestureType = 1;
            }
            else if (Math.Abs(velocityY) > ( Math.Abs(velocityX) * 3.0f ))
            {
                gestureType = 2;
            }

            //----------------------------

            Log.Debug("CaldeNor", string.Format("Fling: velocity: {0:F2} x {1:F2}", velocityX, velocityY));
            Log.Debug("CaldeNor", string.Format("Fling: Even1 is {0} at [{1:F2}, {2:F2}], MS{3}, PR{4:F2}, SZ{5:F2} DT{6}, ET{7}", e1.Action.ToString(), e1.GetX(), e1.GetY(), e1.MetaState, e1.Pressure, e1.Size, e1.DownTime, e1.EventTime));
            Log.Debug("CaldeNor", string.Format("Fling: Even2 is {0} at [{1:F2}, {2:F2}], MS{3}, PR{4:F2}, SZ{5:F2} DT{6}, ET{7}", e2.Action.ToString(), e2.GetX(), e2.GetY(), e2.MetaState, e2.Pressure, e2.Size, e2.DownTime, e2.EventTime));

            try
            {
                // Each branch needs velocity, distance and axis type to agree in direction. The
                // first match raises its event and returns true, so at most one swipe fires per
                // fling.
                if (velocityX > SWIPE_HORIZONTAL_VELOCITY_THRESHOLD &&
                    diffX > SWIPE_HORIZONTAL_THRESHOLD &&
                    gestureType == 1)
                {
                    OnSwipeRight();
                    return true;
                }

                if (velocityX < -SWIPE_HORIZONTAL_VELOCITY_THRESHOLD &&
                    diffX < -SWIPE_HORIZONTAL_THRESHOLD &&
                    gestureType == 1)
                {
                    OnSwipeLeft();
                    return true;
                }

                // Y grows down the screen, so a positive diffY (finger moving down) raises the Top
                // event and a negative one raises Bottom.
                if (velocityY > SWIPE_VERTICAL_VELOCITY_THRESHOLD &&
                    diffY > SWIPE_VERTICAL_THRESHOLD &&
                    gestureType == 2)
                {
                    OnSwipeTop();
                    return true;
                }

                if (velocityY < -SWIPE_VERTICAL_VELOCITY_THRESHOLD &&
                    diffY < -SWIPE_VERTICAL_THRESHOLD &&
                    gestureType == 2)
                {
                    OnSwipeBottom();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // An exception from a subscriber is logged and swallowed, and the fling is then
                // reported as not handled.
                MondoAndroidHelper.LogException("MondoSimpleGestureListener.OnFling", ex);
            }

            // The false result also covers flings that are too slow, too short or diagonal.
            return false;
        }

        //----------------------------------------------------------------
        public override void OnLongPress(MotionEvent e)
        {
            MondoAndroidHelper.LogDebug("LongPress (passed)");
        }
        
        //----------------------------------------------------------------
        public override Boolean OnScroll(MotionEvent e1, MotionEvent e2, Single distanceX, Single distanceY)
        {
            MondoAndroidHelper.LogDebug("Scroll (passed)");
            return false;
        }

        //----------------------------------------------------------------
        public override void OnShowPress(MotionEvent e)
        {
            MondoAndroidHelper.LogDebug("ShowPress (passed)");
        }

        //----------------------------------------------------------------
        public override Boolean OnSingleTapUp(MotionEvent e)
        {
            MondoAndroidHelper.LogDebug("SingleTapUp (passed)");

            if (OnHandleSingleTap != null)
            {
                // Subscribers get this listener as sender and null event args, and the tap is
                // still reported as not consumed.
                OnHandleSingleTap(this, null);
            }
            return false;
        }
        
        //----------------------------------------------------------------
        public override Boolean OnSingleTapConfirmed(MotionEvent e)
        {
            MondoAndroidHelper.LogDebug("SingleTapConfirmed (passed)");
            return false;
        }

        //----------------------------------------------------------------
        public override Boolean OnDoubleTap(MotionEvent e)
        {
            MondoAndroidHelper.LogDebug("SingleTapConfirmed (passed)");
            return false;
        }
        //----------------------------------------------------------------
        //----------------------------------------------------------------
        public void OnSwipeRight()
        {
            MondoAndroidHelper.LogDebug("Swipe RIGHT");

            if (OnHandleSwipeRight != null)
            {
                // The null check skips raising an event that has no subscribers.
                OnHandleSwipeRight(this, null);
            }
        }

        public void OnSwipeLeft()
        {
            MondoAndroidHelper.LogDebug("Swipe LEFT");

            if (OnHandleSwipeLeft != null)
            {
                OnHandleSwipeLeft(this, null);
            }
        }

        public void OnSwipeTop()
        {
            MondoAndroidHelper.LogDebug("Swipe TOP");

            if (OnHandleSwipeTop != null)
            {
                OnHandleSwipeTop(this, null);
            }
        }

        public void OnSwipeBottom()
        {
            MondoAndroidHelper.LogDebug("Swipe BOTTOM");

            if (OnHandleSwipeBottom != null)
            {
                OnHandleSwipeBottom(this, null);
            }
        }
    }
}
