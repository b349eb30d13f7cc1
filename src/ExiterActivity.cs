/*
 * Ends the app from an invisible activity that is kept out of recents: OnCreate finishes the
 * activity and then kills the whole process.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;

namespace ElbeRel
{
    [Activity(Label = "ExiterActivity", Theme = "@android:style/Theme.NoDisplay", ExcludeFromRecents = true)]
    public class ExiterActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // properly finish the app                       
            Finish();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
