/*
 * Listens for device orientation changes, decides when to pass them on, and classifies the device
 * as phone or tablet by screen size. OnOrientationChanged stores the latest angle and raises
 * OrientationChanged only when requested_orientation is one of the variable settings. SetDevice
 * fills is_tablet.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace ElbeRel
{
	public class OrientationHelper: OrientationEventListener
	{
		public int current_orientation;
		public bool is_tablet;

		public orientation_settings requested_orientation;
		public enum orientation_settings
		{
			Portrait_fixed,
			Landscape_fixed,
			Portrait_variable,
			Landscape_variable
		}

		public OrientationHelper( Context context ) : base( context )
		{
		}

		public event EventHandler<int> OrientationChanged;

		public override void OnOrientationChanged( int orientation)
		{
			MondoAndroidHelper.LogDebug ("OrientationHelper.onOrientationChanged");		
			current_orientation = orientation;
			EventHandler<int> handler = OrientationChanged;
			if (handler != null) {
				// Fixed settings swallow the change, and both variable settings forward the angle
				// unchanged.
				if (requested_orientation != orientation_settings.Portrait_fixed && requested_orientation != orientation_settings.Landscape_fixed) {
					if( requested_orientation == orientation_settings.Portrait_variable )
					{
						handler (this, orientation);
					}
					else if(requested_orientation == orientation_settings.Landscape_variable )
					{
						handler (this, orientation);
					}
				}
			}
		}

		public void SetDevice()
		{
			bool is_tablet = false;

			try
			{
				DisplayMetrics dm = Android.App.Application.Context.Resources.DisplayMetrics;
				float width_inches = dm.WidthPixels / dm.Xdpi;
				float height_inches = dm.HeightPixels / dm.Ydpi;

				// The diagonal is in inches, from pixels over dpi: 1200×1920 at 320 dpi gives 3.75
				// and 6 inches, about 7.08 diagonal, so the device counts as a tablet.
				double diagonal = Math.Sqrt( Math.Pow(width_inches, 2) + Math.Pow(height_inches, 2) );

				if( diagonal >= 7 )
				{
					is_tablet = true;
				}
			}
			catch( System.Exception e )
			{
				MondoAndroidHelper.LogException ("OrientationHelper.IsTabletDevice", e);
			}
			this.is_tablet = is_tablet;
		}
	}

	public class EventArgsOrientation : System.EventArgs
	{
		public OrientationHelper.orientation_settings requested_orientation { get; set; }
		public ScreenOrientation screen_orientation { get; set; }
	}
}
