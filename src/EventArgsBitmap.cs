using System;
using Android.Graphics;

namespace ElbeRel
{
    // custom EventArgs that contains the Bitmap frame capture
    public class EventArgsBitmap : EventArgs
    {
        public Bitmap Frame { get; set; }
        public bool Result { get; set; }
    }
}
