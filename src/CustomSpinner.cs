/*
 * A TextView that sets the app's main font on itself just before each draw, then lets the base
 * class decide whether drawing goes ahead.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace ElbeRel
{
	public class CustomSpinner : TextView
	{
		public CustomSpinner(Context context) : base(context)
		{
		}

		public CustomSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public CustomSpinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public override bool OnPreDraw ()
		{
			CaldeNorApp app = (CaldeNorApp) Android.App.Application.Context;
			Typeface = app.main_font;
			return base.OnPreDraw ();
		}
	}
}
