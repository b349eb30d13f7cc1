// Stand-in for the Android platform: Android.Webkit. The WebView fetches and runs nothing: it records each load and
// raises the page events on the main loop; the host can act for the page with Navigate(url).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	public enum CacheModes { Default = -1, NoCache = 2 }

	public class WebSettings : Java.Lang.Object
	{
		public enum PluginState { On = 0, OnDemand = 1, Off = 2 }

		public bool JavaScriptEnabled { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool LoadWithOverviewMode { get; set; }
		public bool DomStorageEnabled { get; set; }
		public bool AllowContentAccess { get; set; } = true;
		public bool DisplayZoomControls { get; set; } = true;
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
		public CacheModes CacheMode { get; set; } = CacheModes.Default;
		public string UserAgentString { get; set; } =
			"Mozilla/5.0 (Linux; Android 7.0; Phone Build/NRD90M; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/64.0.3282.137 Mobile Safari/537.36";

		public void SetSupportZoom(bool support) { }
		public void SetPluginState(PluginState state) { }
	}

	public class WebView : ViewGroup
	{
		WebViewClient mClient = new WebViewClient();
		WebChromeClient mChromeClient = new WebChromeClient();
		int mLoad;

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();
		public string Url { get; private set; }
		public int Progress { get; private set; } = 100;
		/// <summary>Every URL given to LoadUrl or Navigate, javascript: ones included, oldest first (for the host).</summary>
		public List<string> Loads { get; } = new List<string>();

		public void SetWebViewClient(WebViewClient client) { mClient = client ?? new WebViewClient(); }
		public void SetWebChromeClient(WebChromeClient client) { mChromeClient = client ?? new WebChromeClient(); }

		public void LoadUrl(string url) { LoadUrl(url, null); }

		/// <summary>
		/// A javascript: URL is recorded only. Any other URL becomes Url, and then, on the main loop, OnPageStarted,
		/// OnProgressChanged (10, then 100) and OnPageFinished follow, unless another load or StopLoading comes first.
		/// </summary>
		public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
		{
			lock (Loads) Loads.Add(url);
			if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) return;
			int load = ++mLoad;
			Url = url;
			Progress = 0;
			Host.Post(() =>
			{
				if (load != mLoad) return;
				mClient.OnPageStarted(this, url, null);
				Progress = 10;
				mChromeClient.OnProgressChanged(this, 10);
				Host.Post(() =>
				{
					if (load != mLoad) return;
					Progress = 100;
					mChromeClient.OnProgressChanged(this, 100);
					mClient.OnPageFinished(this, url);
				});
			});
		}

		/// <summary>The page navigates (a link, a script, a redirect): the client may take it, else it loads.</summary>
		public void Navigate(string url)
		{
			Host.Post(() =>
			{
				if (!mClient.ShouldOverrideUrlLoading(this, url)) LoadUrl(url);
				else lock (Loads) Loads.Add(url);
			});
		}

		public void StopLoading()
		{
			mLoad++;
			Progress = 100;
		}

		public void ClearHistory() { }
	}

	/// <summary>
	/// The WebView raises only OnPageStarted, OnPageFinished and ShouldOverrideUrlLoading; Android
	/// also raises the others as a page loads.
	/// </summary>
	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnLoadResource(WebView view, string url) { }
		public virtual void DoUpdateVisitedHistory(WebView view, string url, bool isReload) { }
		public virtual void OnFormResubmission(WebView view, Message dontResend, Message resend) { }
		public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm) { handler.Cancel(); }
		public virtual void OnReceivedLoginRequest(WebView view, string realm, string account, string args) { }
		public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) { handler.Cancel(); }
		public virtual void OnScaleChanged(WebView view, float oldScale, float newScale) { }
		public virtual bool ShouldOverrideKeyEvent(WebView view, KeyEvent e) { return false; }
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
	}

	public class HttpAuthHandler : Java.Lang.Object
	{
		/// <summary>
		/// Does nothing here, where Android's Cancel abandons the pending authentication request.
		/// </summary>
		public void Cancel() { }
	}

	public class SslErrorHandler : Java.Lang.Object
	{
		public void Cancel() { }
	}

	/// <summary>
	/// The WebView raises only OnProgressChanged; no page runs, so no alert, console, window or
	/// title callbacks come as they do on Android.
	/// </summary>
	public class WebChromeClient : Java.Lang.Object
	{
		public interface ICustomViewCallback : Android.Runtime.IJavaObject
		{
			void OnCustomViewHidden();
		}

		public virtual void OnCloseWindow(WebView window) { }
		public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) { return false; }
		public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) { return false; }
		public virtual void OnGeolocationPermissionsHidePrompt() { }
		public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
		public virtual void OnHideCustomView() { }
		public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) { return false; }
		public virtual bool OnJsBeforeUnload(WebView view, string url, string message, JsResult result) { return false; }
		public virtual bool OnJsConfirm(WebView view, string url, string message, JsResult result) { return false; }
		public virtual bool OnJsPrompt(WebView view, string url, string message, string defaultValue, JsPromptResult result) { return false; }
		public virtual void OnProgressChanged(WebView view, int newProgress) { }
		public virtual void OnReceivedIcon(WebView view, Bitmap icon) { }
		public virtual void OnReceivedTitle(WebView view, string title) { }
		public virtual void OnReceivedTouchIconUrl(WebView view, string url, bool precomposed) { }
		public virtual void OnRequestFocus(WebView view) { }
		public virtual void OnShowCustomView(View view, ICustomViewCallback callback) { }
	}

	public class ConsoleMessage : Java.Lang.Object
	{
	}

	public class JsResult : Java.Lang.Object
	{
	}

	public class JsPromptResult : JsResult
	{
	}

	public class GeolocationPermissions : Java.Lang.Object
	{
		public interface ICallback : Android.Runtime.IJavaObject
		{
		}
	}

	public sealed class CookieSyncManager : Java.Lang.Object
	{
		static CookieSyncManager sInstance;

		CookieSyncManager() { }

		public static CookieSyncManager CreateInstance(Context context) { return sInstance ?? (sInstance = new CookieSyncManager()); }

		public void Sync() { }
	}

	/// <summary>Keeps cookies per URL in memory; nothing sends them.</summary>
	public class CookieManager : Java.Lang.Object
	{
		readonly Dictionary<string, string> mCookies = new Dictionary<string, string>();

		public static CookieManager Instance { get; } = new CookieManager();

		public void SetAcceptCookie(bool accept) { }
		/// <summary>
		/// Clears every cookie, where Android removes only session cookies, those with no expiry.
		/// </summary>
		public void RemoveSessionCookie() { lock (mCookies) mCookies.Clear(); }

		public void SetCookie(string url, string value)
		{
			// Values are kept per exact URL text and joined with "; " as given, attributes and
			// all, so a cookie set again is appended a second time, where Android replaces it by
			// name and matches by domain and path.
			lock (mCookies) mCookies[url] = mCookies.TryGetValue(url, out string old) && old.Length > 0 ? old + "; " + value : value;
		}

		public string GetCookie(string url) { lock (mCookies) return mCookies.TryGetValue(url, out string value) ? value : null; }
	}
}
