using Android.App;
using Android.Views;
using Android.Widget;

namespace ElbeRel
{
    /// <summary>
    /// The busy overlay of an activity: the view busy_layout with the spinner busy_spinner and a caption
    /// (the first TextView inside busy_layout). Safe to call from any thread: the views are changed on the
    /// UI thread.
    /// </summary>
    public class BusyAnimation
    {
        private Activity mActivity;

        public string AnimationCaption { get; set; }

        public BusyAnimation(Activity activity)
        {
            mActivity = activity;
            AnimationCaption = "";
        }

        public void show_busy_animation(bool show)
        {
            show_busy_animation(show, true);
        }

        /// <summary>
        /// animate false shows the overlay and its caption without the spinner.
        /// </summary>
        public void show_busy_animation(bool show, bool animate)
        {
            string caption = AnimationCaption ?? "";
            mActivity.RunOnUiThread(() =>
            {
                ViewGroup busyLayout = mActivity.FindViewById<ViewGroup>(Resource.Id.busy_layout);
                View busySpinner = mActivity.FindViewById<View>(Resource.Id.busy_spinner);
                if (busyLayout != null)
                {
                    busyLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
                    for (int i = 0; i < busyLayout.ChildCount; i++)
                    {
                        TextView captionView = busyLayout.GetChildAt(i) as TextView;
                        if (captionView != null)
                        {
                            captionView.Text = caption;
                            break;
                        }
                    }
                }
                if (busySpinner != null)
                {
                    busySpinner.Visibility = (show && animate) ? ViewStates.Visible : ViewStates.Gone;
                }
            });
        }
    }
}
