/*
 * Static helpers for a WebView: running JavaScript by loading a javascript: URL, requesting a
 * redraw, showing a toast, and logging media and page URLs. Each UI helper checks whether the
 * view's Context is an Activity. If it is, the work is posted with RunOnUiThread; otherwise it
 * runs on the calling thread. ShowMediaAndWebViewUrl only logs, reading Media and WebView from a
 * CaldeNorState.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;

namespace ElbeRel
{
    static class WebViewClientHelper
    {
        public static void CallJS(WebView view, string js, string where, string comment)
        {
            // Does nothing when js is null, empty or whitespace, or when view is null; where and
            // comment only tag the log lines.
            if (!String.IsNullOrWhiteSpace(js) && null != view)
            {
                MondoAndroidHelper.LogDebug("[" + comment + "]CallJS: [" + where + "] call begins");
                try
                {
                    Activity host = view.Context as Activity;
                    if (null != host)
                    {
                        // The lambda is queued and may run later, so the "call ended" line from
                        // finally can be logged before the script runs.
                        host.RunOnUiThread(() =>
                        {
                            MondoAndroidHelper.LogDebug("[" + comment + "]CallJS: [" + where + "] is running from Host UI thread...");
                            view.LoadUrl("javascript:" + js);
                            MondoAndroidHelper.LogDebug("[" + comment + "]CallJS: [" + where + "] is running from Host UI thread Done");
                        });
                    }
                    else
                    {
                        // Without an Activity, LoadUrl runs on whatever thread called CallJS.
                        MondoAndroidHelper.LogDebug("[" + comment + "]CallJS: [" + where + "] is called directly ...");
                        view.LoadUrl("javascript:" + js);
                        MondoAndroidHelper.LogDebug("[" + comment + "]CallJS: [" + where + "] is called directly Done");
                    }
                }
                finally
                {
                    // Runs even if the Context lookup or a direct LoadUrl throws; the exception
                    // still propagates to the caller.
                    MondoAndroidHelper.LogDebug("[" + comment + "]CallJS: [" + where + "] call ended");
                }
            }
        }

        public static void RefreshWebView(WebView view)
        {
            if (null != view)
            {
                Activity host = view.Context as Activity;
                if (null != host)
                {
                    host.RunOnUiThread(() =>
                    {
                        // Invalidate only marks the view for redraw; it does not reload the page.
                        view.Invalidate();
                    });
                }
                else
                {
                    view.Invalidate();
                }
            }
        }

        public static void ShowToast(WebView view, string msg)
        {
            if (null != view)
            {
                Activity host = view.Context as Activity;
                if (null != host)
                {
                    host.RunOnUiThread(() =>
                    {
                        Toast t = Toast.MakeText(host, msg, ToastLength.Long);
                        // Places the toast at top centre with no offset.
                        t.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
                        t.Show();
                    });
                }
                else
                {
                    // Without an Activity, the toast is built from Application.Context and shown
                    // from the calling thread.
                    Toast t = Toast.MakeText(Application.Context, msg, ToastLength.Long);
                    t.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
                    t.Show();
                }
            }
        }

        public static void ShowMediaAndWebViewUrl(CaldeNorState playerState, string where)
        {
            if (null != playerState && null != playerState.WebView)
            {
                // Media is optional; the WebView URL is logged either way.
                if (null != playerState.Media)
                {
                    MondoAndroidHelper.LogDebug(where + " Media ID = " + playerState.Media.ID);
                    MondoAndroidHelper.LogDebug(where + " Media URL = " + playerState.Media.MediaURL);
                }

                MondoAndroidHelper.LogDebug(where + " WebView URL = " + playerState.WebView.Url);
            }
        }
    }
}
