/*
 * Logs each page-load event of a WebView through MondoAndroidHelper.LogDebug and then hands it to
 * the base WebViewClient. The class keeps no state of its own, and every override calls its base
 * method afterwards, so attaching it to a WebView adds only debug output and leaves loading
 * behaviour unchanged.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Util;
using Android.Webkit;
using Android.Net.Http;
using Android.Graphics;
using Android.Support.V4.Widget;

namespace ElbeRel
{
	internal class WebViewClientDebug : WebViewClient
	{
		// Constructor
		public WebViewClientDebug ()
		{
		}

		public override void OnPageStarted (WebView view, string url, Bitmap favicon)
		{
			// Each log line shows the view's runtime class name rather than its contents. A null
			// view would throw here, before the base method is reached.
			MondoAndroidHelper.LogDebug (string.Format ("OnPageStarted view: {0}, url: {1}", view.GetType ().Name, url));
			base.OnPageStarted (view, url, favicon);
		}

		public override void OnPageFinished (WebView view, string url)
		{
			MondoAndroidHelper.LogDebug (string.Format ("OnPageFinished view: {0}, url: {1}", view.GetType ().Name, url));
			base.OnPageFinished (view, url);
		}

		public override void OnLoadResource (WebView view, string url)
		{
			MondoAndroidHelper.LogDebug (string.Format ("OnLoadResource view: {0}, url: {1}", view.GetType ().Name, url));
			base.OnLoadResource (view, url);
		}

		public override void DoUpdateVisitedHistory (WebView view, string url, bool isReload)
		{
			MondoAndroidHelper.LogDebug (string.Format ("DoUpdateVisitedHistory view: {0}, url: {1}, isReoload: {2}", view.GetType ().Name, url, isReload));
			base.DoUpdateVisitedHistory (view, url, isReload);
		}

		public override void OnFormResubmission (WebView view, Message dontResend, Message resend)
		{
			// Both messages are turned into text with ToString, so a null message would throw
			// before the base method decides about resending.
			MondoAndroidHelper.LogDebug (string.Format ("DoUpdateVisitedHistory view: {0}, dontResend: {1}, resend: {2}", view.GetType ().Name, dontResend.ToString (), resend.ToString ()));
			base.OnFormResubmission (view, dontResend, resend);
		}

		public override void OnReceivedHttpAuthRequest (WebView view, HttpAuthHandler handler, string host, string realm)
		{
			MondoAndroidHelper.LogDebug (string.Format ("OnReceivedHttpAuthRequest view: {0}, handler: {1}, host: {2}, realm: {3}", view.GetType ().Name, handler.ToString (), host, realm));
			base.OnReceivedHttpAuthRequest (view, handler, host, realm);
		}

		public override void OnReceivedLoginRequest (WebView view, string realm, string account, string args)
		{
			MondoAndroidHelper.LogDebug (string.Format ("OnReceivedHttpAuthRequest view: {0}, realm: {1}, account: {2}, args: {3}", view.GetType ().Name, realm, account, args));
			base.OnReceivedLoginRequest (view, realm, account, args);
		}

		public override void OnReceivedSslError (WebView view, SslErrorHandler handler, SslError error)
		{
			// The base call keeps the platform's default handling of the certificate error; the
			// log line only records the handler and the error.
			MondoAndroidHelper.LogDebug (string.Format ("OnReceivedSslError view: {0}, handler: {1}, error: {2}", view.GetType ().Name, handler.ToString (), error.ToString ()));
			base.OnReceivedSslError (view, handler, error);
		}

		public override void OnScaleChanged (WebView view, float oldScale, float newScale)
		{
			// The 0.00 format prints the scales with two decimals, so a change from 1 to 1.5 is
			// logged as 1.00 and 1.50.
			MondoAndroidHelper.LogDebug (string.Format ("OnScaleChanged view: {0}, oldScale: {1:0.00}, newScale: {2:0.00}", view.GetType ().Name, oldScale, newScale));
			base.OnScaleChanged (view, oldScale, newScale);
		}

		public override bool ShouldOverrideKeyEvent (WebView view, KeyEvent e)
		{
			MondoAndroidHelper.LogDebug (string.Format ("ShouldOverrideKeyEvent view: {0}, event: {1}", view.GetType ().Name, e.ToString ()));
			// The base result is returned unchanged, so key handling stays with the base
			// implementation.
			return base.ShouldOverrideKeyEvent (view, e);
		}

		public override bool ShouldOverrideUrlLoading (WebView webView, string url)
		{
			MondoAndroidHelper.LogDebug (string.Format ("ShouldOverrideUrlLoading view: {0}, url: {1}", webView.GetType ().Name, url));
			// The base result is returned unchanged, so URL loading stays with the base
			// implementation.
			return base.ShouldOverrideUrlLoading (webView, url);
		}
	}
}
