/*
 * Captures bitmaps from Android's drawing cache: one method returns a 200x200 crop from the centre
 * of a WebView, the other the whole root view that holds it. Each returns a new ARGB_8888 copy,
 * which the caller then owns. Each uses finally blocks to release intermediate bitmaps or restore
 * cache state. Any exception is logged and the method returns null.
 */
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Java.IO;
using Android.Webkit;
using PCLStorage;
using FileAccess = PCLStorage.FileAccess;
namespace ElbeRel
{
    public class MondoWebViewCapture
    {
         /// <summary>
         /// The crop starts at half the spare width and height: a 1080x1920 cache gives a 200x200
         /// region at x 440, y 860. A cache narrower or shorter than 200 pixels is copied whole.
         /// </summary>
         public static Bitmap CaptureWebViewCenter(WebView view, int width, int height)
         {
             Bitmap canvasBitmap = null;
             Bitmap centerBitmap = null;
                
            MondoAndroidHelper.LogDebug("CaptureWebViewCenter started....");
            try
            {
                view.BuildDrawingCache();

                try
                {
                    Bitmap drawingCache = view.DrawingCache;
                    if (drawingCache != null)
                    {
                        //we need to copy drawing cache because after view.destroyDrawingCache() drawing cache is destroyed.
                        // crop center image
                        if (drawingCache.Width >= 200 && drawingCache.Height >= 200)
                        {
                            centerBitmap = Bitmap.CreateBitmap(drawingCache, (drawingCache.Width - 200) / 2, (drawingCache.Height - 200) / 2, 200, 200);
                        }
                        else
                        {
                            centerBitmap = Bitmap.CreateBitmap(drawingCache);
                        }
                        drawingCache = null;
                        if (centerBitmap != null)
                        {
                            // This immutable ARGB_8888 copy is the returned bitmap;
                            // DestroyDrawingCache runs in the inner finally, and the outer finally
                            // disposes centerBitmap.
                            canvasBitmap = centerBitmap.Copy(Bitmap.Config.Argb8888, false);
                        }
                    }
                    else
                    {
                        MondoAndroidHelper.LogDebug("CaptureWebViewCenter DrawingCache = null");
                    }
                }
                finally
                {
                    // Runs on success and on failure, so once BuildDrawingCache has returned the
                    // cache is freed on every path.
                    view.DestroyDrawingCache();
                }
            }
            catch (Exception ex)
            {
               MondoAndroidHelper.LogException("CaptureWebViewCenter", ex);
               if (canvasBitmap != null)
               {
                   canvasBitmap.Dispose();
               }
               return null;
            }
            finally
            {
                if (centerBitmap != null)
                {
                    centerBitmap.Dispose();
                }
                MondoAndroidHelper.LogDebug("CaptureWebViewCenter ended.");
            }
            return canvasBitmap;
        }

        /// <summary>
        /// Captures the topmost view of the WebView's hierarchy, not only the WebView. The drawing
        /// cache is switched on only if it was off, and is switched back afterwards. A null cache
        /// makes Copy throw NullReferenceException, which is caught, so the method returns null.
        /// </summary>
        public static Bitmap CaptureWebView(WebView view)
        {
            Bitmap canvasBitmap = null;

            MondoAndroidHelper.LogDebug("CaptureWebView started....");

            try
            {
                var rootView = view.RootView;
                var isDrawingCacheEnabled = rootView.DrawingCacheEnabled;

                if (!isDrawingCacheEnabled)
                   rootView.DrawingCacheEnabled = true;

                try
                {
                    canvasBitmap = rootView.DrawingCache.Copy(Bitmap.Config.Argb8888,false);
                }
                finally
                {
                    if (!isDrawingCacheEnabled)
                        rootView.DrawingCacheEnabled = false;
                }

                return canvasBitmap;
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("CaptureWebView", ex);
                if (canvasBitmap != null)
                {
                    canvasBitmap.Dispose();
                }
                return null;
            }
            finally
            {
                // Runs after either return, so the end message is logged on every path.
                MondoAndroidHelper.LogDebug("CaptureWebView ended.");
            }
        }
    }
}
