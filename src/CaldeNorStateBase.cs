/*
 * Keeps the per-page state of a media-finding session: the source and found media elements, an
 * aspect-ratio strategy, scroll and zoom, the found element's geometry, tap counters, video timing
 * and timestamps. The constructor creates the three owned objects once, and ResetEverything
 * returns every field to a sentinel or default without replacing those objects.
 * NoMoreScrollRequired compares a newly reported scroll position with the stored one to decide
 * whether scrolling has settled.
 */
using System;

namespace ElbeRel
{
    class CaldeNorStateBase
    {
        // public properties
        public bool PreloadMode { get; set; }
        public bool DomMode { get; set; }
        public CaldeNorMediaElement SourceElement { get; private set; }
        public AspectRatioStrategy AspectRatio { get; private set; }
        public CaldeNorMediaElement FoundElement { get; private set; }
        public virtual CaldeNorVideoState VideoState { get; set; }
        public bool VideoAligned { get; set; }
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public int PageZoom { get; set; }
        public float FoundElementX { get; set; }
        public float FoundElementY { get; set; }
        public float FoundElementWidth { get; set; }
        public float FoundElementHeight { get; set; }
        public DateTime LastTimeTapEventDispatched { get; set; }
        public int TapCounter { get; set; }
        public int MouseClickStrategyApplied { get; set; }
        public double VideoDuration { get; set; }
        public double VideoCurrentTime { get; set; }
        
        public DateTime TimePageStarted { get; set; }
        public DateTime TimePageFinished { get; set; }
        public DateTime TimeVideoStarted { get; set; }
        public bool IsFrameVideo { get; set; }

        public CaldeNorStateBase()
        {
            // These objects must exist before ResetEverything runs, because it calls Reset on each
            // of them.
            SourceElement = new CaldeNorMediaElement();
            FoundElement = new CaldeNorMediaElement();
            AspectRatio = new AspectRatioStrategy();
            ResetEverything();
        }

        /// <summary>
        /// The constructor calls this virtual method, so an override runs before the derived
        /// class's own constructor body has executed.
        /// </summary>
        public virtual void ResetEverything()
        {
            DomMode = false;
            SourceElement.Reset();            
            AspectRatio.Reset();
            VideoState = CaldeNorVideoState.MediaNotSet;
            FoundElement.Reset();
            VideoAligned = false;
            // int.MinValue marks a scroll position that is not yet known; NoMoreScrollRequired
            // returns false while either the stored or the new value holds it.
            ScrollX = int.MinValue;
            ScrollY = int.MinValue;
            FoundElementX = 0;
            FoundElementY = 0;
            FoundElementWidth = 0;
            FoundElementHeight = 0;
            PageZoom = 100;
            LastTimeTapEventDispatched = DateTime.MinValue;
            TapCounter = 0;
            MouseClickStrategyApplied = 0;
            // NaN marks an unknown duration; NaN compares unequal to everything, including itself,
            // so a test must use double.IsNaN.
            VideoDuration = double.NaN;
            VideoCurrentTime = 0;
            // DateTime.MaxValue marks an event that has not happened yet for this page.
            TimePageStarted = DateTime.MaxValue;
            TimeVideoStarted = DateTime.MaxValue;
            TimePageFinished = DateTime.MaxValue;
            IsFrameVideo = false;
        }

        // check has browser completed the scrolling to top left corner
        public bool NoMoreScrollRequired(int newScrollX, int newScrollY, int zoom)
        {
            bool result = false;
            // Both positions must be known, the zoom must be positive and equal to PageZoom, or
            // the result stays false. The method only compares; it does not store the new
            // position.
            if (ScrollX != int.MinValue && ScrollY != int.MinValue && newScrollX != int.MinValue && newScrollY != int.MinValue && zoom > 0 && PageZoom == zoom)
            {
                // The allowed jitter grows as zoom shrinks: zoom 100 gives round(1)+2 = 3 pixels,
                // and zoom 25 gives round(4)+2 = 6 pixels.
                int delta = (int)Math.Round(100.0f / zoom) + 2;
                int deltaX = newScrollX - ScrollX;
                int deltaY = newScrollY - ScrollY;
                Console.Write(string.Format("Delta={0} DeltaX={1} DeltaY={2}", delta, deltaX, deltaY));
                if (deltaX <= delta && deltaX >= -delta && deltaY <= delta && deltaY >= -delta)
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
