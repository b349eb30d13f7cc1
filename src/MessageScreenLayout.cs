/*
 * Shows a text message in an overlay layout of the parent activity and hides it on request or
 * after a timeout. Every view change goes through DoShowMessage, which runs on the UI thread. An
 * empty or whitespace message hides the overlay, and any other message sets the text and makes it
 * visible. A timed message stores a deadline and starts a 2-second polling timer, which hides the
 * overlay on its first tick after that deadline. An untimed message clears the deadline and stops
 * the timer, so it stays until HideMessage is called.
 */
using System;
using System.Timers;

using Android.App;
using Android.Widget;
using Android.Views;

namespace ElbeRel
{
    public class MessageScreenLayout
    {
        private Activity mParentActivity;
        /// <summary>
        /// Runs only while a timed message is pending; ShowMessage with a timeout starts it, and
        /// the expired check or an untimed message stops it.
        /// </summary>
        private Timer  mTimerHideMessage;
        /// <summary>
        /// DateTime.MaxValue means there is no deadline, so the polling check can never pass.
        /// </summary>
        private DateTime mTimeToHideMessage;

    public MessageScreenLayout(Activity parent_activity)
    {
        mParentActivity = parent_activity;

        mTimerHideMessage = new Timer();
        // Example: ShowMessage("x", 5) at 0 s gives ticks at 2, 4 and 6 s, and only the 6 s tick
        // finds Now past the deadline, so a message can stay up to two seconds past its timeout.
        mTimerHideMessage.Interval = 2000;
        mTimerHideMessage.Enabled = false;
        // Elapsed fires on a worker thread, so the deadline is read on the UI thread, where
        // ShowMessage shows its message and stores its deadline; a poll in between would hide the
        // new message.
        mTimerHideMessage.Elapsed += delegate
        {
            mParentActivity.RunOnUiThread(() =>
            {
                if (DateTime.Now > mTimeToHideMessage)
                {
                    mTimeToHideMessage = DateTime.MaxValue;
                    mTimerHideMessage.Stop();
                    DoShowMessage(string.Empty);
                }
            });
        };
        mTimeToHideMessage = DateTime.MaxValue;
    }

    public void ShowMessage(string message)
    {
        MondoAndroidHelper.LogDebug("ShowMessage: " + message);
        DoShowMessage(message);
        mTimeToHideMessage = DateTime.MaxValue;
        if (mTimerHideMessage.Enabled)
        {
            mTimerHideMessage.Stop();
        }
    }

    public void ShowMessage(string message, int timeOutInSeconds)
    {
        MondoAndroidHelper.LogDebug("ShowMessage: " + message);
        DoShowMessage(message);
        // A later timed call replaces the deadline but does not restart a running timer, so the
        // ticks keep their earlier phase; a zero or negative timeout hides on the next tick.
        mTimeToHideMessage = DateTime.Now.AddSeconds(timeOutInSeconds);
        if (!mTimerHideMessage.Enabled)
        {
            mTimerHideMessage.Start();
        }
    }

    public void HideMessage()
    {
        HideMessage(true);
    }

    /// <summary>
    /// With forceHide false, a timed message whose deadline has not passed stays visible; once it
    /// has passed, or when no timer is running, the overlay is hidden at once.
    /// </summary>
    public void HideMessage(bool forceHide)
    {
        if (forceHide)
        {
            MondoAndroidHelper.LogDebug("HideMessage - force hide");
            // A forced hide leaves the timer and deadline as they are, so a running timer keeps
            // polling until the deadline passes, then hides again and stops.
            DoShowMessage(string.Empty);
            return;
        }
        if (mTimerHideMessage.Enabled)
        {
            if (DateTime.Now > mTimeToHideMessage)
            {
                mTimeToHideMessage = DateTime.MaxValue;
                mTimerHideMessage.Stop();
                MondoAndroidHelper.LogDebug("HideMessage - timeout hide");
                DoShowMessage(string.Empty);
            }
            else
            {
                MondoAndroidHelper.LogDebug("HideMessage - no hide before timeout");
            }
        }
        else
        {
            MondoAndroidHelper.LogDebug("HideMessage - normal hide");
            DoShowMessage(string.Empty);
        }
    }

    private void DoShowMessage(string message)
    {
        if (mParentActivity != null)
        {
            mParentActivity.RunOnUiThread(() => {
            // Stuff that updates the UI
                if (string.IsNullOrWhiteSpace(message))
                    {
                        var txt = mParentActivity.FindViewById<TextView>(Resource.Id.textview_message_from_buffering_screen);
                        if (txt != null)
                        {
                            txt.Text = string.Empty;
                            txt.Invalidate();
                        }
                        var layout = mParentActivity.FindViewById<RelativeLayout>(Resource.Id.layout_message_screen);
                        if (layout != null)
                        {
                            layout.Visibility = ViewStates.Gone;
                            layout.Invalidate();
                        }
                        else
                        {
                            // A missing text view is skipped silently, but a missing overlay
                            // layout is logged.
                            MondoAndroidHelper.LogDebug("Cannot find layout_message_screen");
                        }
                    }
                    else
                    {
                        var txt = mParentActivity.FindViewById<TextView>(Resource.Id.textview_message_from_buffering_screen);
                        if (txt != null)
                        {
                            txt.Text = message;
                            txt.Invalidate();
                        }
                        var layout = mParentActivity.FindViewById<RelativeLayout>(Resource.Id.layout_message_screen);
                        if (layout != null)
                        {
                            layout.Visibility = ViewStates.Visible;
                            layout.Invalidate();
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("Cannot find layout_message_screen");
                        }
                    }
                });
            }
        }
    }
}
