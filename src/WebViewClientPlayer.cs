using System;
using Android.Graphics;
using Android.Webkit;

namespace ElbeRel
{
	/// <summary>
	/// Plays the item of one CaldeNorState in its WebView. Once the page is loaded, the find, align
	/// and play scripts (CaldeNorApp.FindMediaJS, AlignMediaJS, PlayVideoJS, YouTubeVideoJS) run
	/// through WebViewClientHelper.CallJS. The page answers by navigating to
	/// caldenor-player://found|frame|notfound|aligned|started|ending|ended|unplayable, which
	/// ShouldOverrideUrlLoading catches: it moves the VideoState and raises the events, whose sender
	/// is the CaldeNorState.
	/// </summary>
	internal class WebViewClientPlayer : WebViewClientDebug
	{
		const string ReportScheme = "caldenor-player://";

		CaldeNorState mPlayerState;
		TelritroFrameFreezeDetector mFreezeDetector = new TelritroFrameFreezeDetector();
		// The page has answered the find script (found, frame or notfound).
		bool mMediaLocated;

		public event EventHandler OnVideoUnplayable;
		public event EventHandler OnVideoNotFound;
		public event EventHandler OnVideoUnplayablePending;
		public event EventHandler OnVideoEnding;
		public event EventHandler OnVideoStarted;
		public event EventHandler OnRefreshPlayer;
		public event EventHandler OnDelayedLoad;
		public event EventHandler OnStartFrameVideoUpdate;
		public event EventHandler OnFrameVideoEnded;

		public float DeviceDensity { get; set; }
		public bool LoadingUrl { get; set; }
		public DateTime TimeLoadUrl { get; set; }
		public bool UserTouched { get; set; }
		public bool AutoPlay { get; set; }

		public int MinPageProgress { get; set; }
		public int MaxThumbnailLoadingProgress { get; set; }
		public int MouseClickStrategy { get; set; }
		public int VideoReadyStrategy { get; set; }
		public int VideoCleanUpStrategy { get; set; }
		public int FrameVideoStrategy { get; set; }
		public int VideoZoomStrategy { get; set; }
		public int RunJavascriptStrategy { get; set; }

		public void Initialize(CaldeNorState playerState)
		{
			mPlayerState = playerState;
			Reset();
		}

		/// <summary>
		/// Called before each item is loaded; the strategy values are assigned after it.
		/// </summary>
		public void Reset()
		{
			mMediaLocated = false;
			LoadingUrl = false;
			UserTouched = false;
			mFreezeDetector.Reset();
		}

		public override void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
			base.OnPageStarted(view, url, favicon);
			// about:blank is the unloaded view, not an item.
			if (url != "about:blank")
			{
				LoadingUrl = true;
				if (mPlayerState.Media != null && mPlayerState.VideoState == CaldeNorVideoState.BeforePageLoading)
				{
					mPlayerState.TimePageStarted = DateTime.Now;
					mPlayerState.VideoState = CaldeNorVideoState.PageLoading;
				}
			}
		}

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);
			PageLoaded();
		}

		public void SetPageProgress(WebView view, int progress)
		{
			if (progress >= MinPageProgress)
			{
				PageLoaded();
			}
		}

		// The page counts as loaded at MinPageProgress or when it finishes, whichever comes first;
		// then PlayerActivity calls LocateMediaElement until it returns true.
		void PageLoaded()
		{
			if (mPlayerState.VideoState == CaldeNorVideoState.PageLoading)
			{
				mPlayerState.TimePageFinished = DateTime.Now;
				mPlayerState.VideoState = CaldeNorVideoState.PageLoaded;
				// In DOM mode the user browses the page and nothing is played for them.
				if (!mPlayerState.DomMode)
				{
					Raise(OnDelayedLoad);
				}
			}
		}

		/// <summary>
		/// Runs the find script again until the page has answered, or the view holds another
		/// state. Returns true when no more tries are needed.
		/// </summary>
		public bool LocateMediaElement(WebView view, bool hasSound, string where)
		{
			if (mMediaLocated || mPlayerState.VideoState != CaldeNorVideoState.PageLoaded)
			{
				return true;
			}
			WebViewClientHelper.CallJS(view, mPlayerState.Context.FindMediaJS, where, "FindMedia");
			return false;
		}

		/// <summary>
		/// Called after the swap, when the preloaded item becomes the player. An item still being
		/// found or aligned plays once it is aligned.
		/// </summary>
		public void StartPreloadVideo(bool hasSound)
		{
			if (mPlayerState.VideoState == CaldeNorVideoState.VideoAligned)
			{
				PlayVideo(mPlayerState.WebView);
			}
		}

		public void PauseHTML5Video(WebView view)
		{
			WebViewClientHelper.CallJS(view, "var v = document.querySelector('video'); if (v) { v.pause(); }", "PauseHTML5Video", "PauseVideo");
		}

		/// <summary>
		/// Polled every 2 s for a video in an iframe, which no script can watch: it has ended when
		/// its picture stops changing.
		/// </summary>
		public void UpdateFrameVideoStatus(WebView view, bool hasSound, string where)
		{
			if (mPlayerState.IsFrameVideo && mPlayerState.VideoState == CaldeNorVideoState.VideoStarted)
			{
				Bitmap frame = MondoWebViewCapture.CaptureWebViewCenter(view, view.Width, view.Height);
				try
				{
					if (mFreezeDetector.IsFrameFrozen(frame))
					{
						mPlayerState.LogDebug("[" + where + "] frame video ended");
						mPlayerState.VideoState = CaldeNorVideoState.VideoEnded;
						Raise(OnFrameVideoEnded);
					}
				}
				finally
				{
					if (frame != null)
					{
						frame.Dispose();
					}
				}
			}
		}

		void PlayVideo(WebView view)
		{
			if (mPlayerState.IsFrameVideo)
			{
				// The iframe's video counts as started; UpdateFrameVideoStatus watches for its end.
				VideoStarted();
				Raise(OnStartFrameVideoUpdate);
			}
			else
			{
				CaldeNorApp app = mPlayerState.Context;
				string js = YouTubeVideoHelper.IsYouTubeUrl(mPlayerState.Media.MediaURL) ? app.YouTubeVideoJS : app.PlayVideoJS;
				WebViewClientHelper.CallJS(view, "var cnAutoPlay = " + (AutoPlay ? "true" : "false") + ";" + js, "PlayVideo", "PlayVideo");
			}
		}

		void VideoStarted()
		{
			mPlayerState.TimeVideoStarted = DateTime.Now;
			mPlayerState.VideoState = CaldeNorVideoState.VideoStarted;
			Raise(OnVideoStarted);
		}

		void Raise(EventHandler handler)
		{
			if (handler != null)
			{
				handler(mPlayerState, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The page's reports arrive here as navigations to caldenor-player://; every other URL
		/// loads as usual.
		/// </summary>
		public override bool ShouldOverrideUrlLoading(WebView webView, string url)
		{
			if (url == null || !url.StartsWith(ReportScheme))
			{
				return base.ShouldOverrideUrlLoading(webView, url);
			}
			string report = url.Substring(ReportScheme.Length).TrimEnd('/');
			mPlayerState.LogDebug("Page reports " + report + " in VideoState " + mPlayerState.VideoState.ToString());
			// A view that holds no item has nothing to report on.
			if (mPlayerState.Media == null)
			{
				return true;
			}
			switch (report)
			{
				case "found":
					mMediaLocated = true;
					WebViewClientHelper.CallJS(webView, mPlayerState.Context.AlignMediaJS, "found", "AlignMedia");
					break;
				case "frame":
					// An iframe is not aligned; it plays as it is.
					mMediaLocated = true;
					mPlayerState.IsFrameVideo = true;
					Aligned(webView);
					break;
				case "notfound":
					mMediaLocated = true;
					Raise(OnVideoNotFound);
					break;
				case "aligned":
					mPlayerState.VideoAligned = true;
					Aligned(webView);
					break;
				case "started":
					VideoStarted();
					break;
				case "ending":
				case "ended":
					// The first of the two starts PlayerActivity's 4 s wait for the next item.
					if (mPlayerState.VideoState == CaldeNorVideoState.VideoStarted)
					{
						mPlayerState.VideoState = CaldeNorVideoState.VideoEnding;
						Raise(OnVideoEnding);
					}
					break;
				case "unplayable":
					// The player gives the video 10 s to start after all; the preloader moves on.
					if (mPlayerState.PreloadMode)
					{
						Raise(OnVideoUnplayable);
					}
					else
					{
						mPlayerState.VideoState = CaldeNorVideoState.VideoUnplayablePending;
						Raise(OnVideoUnplayablePending);
					}
					break;
			}
			return true;
		}

		// The preloader keeps its aligned item until StartPreloadVideo; the player plays it now.
		void Aligned(WebView view)
		{
			mPlayerState.VideoState = CaldeNorVideoState.VideoAligned;
			Raise(OnRefreshPlayer);
			if (!mPlayerState.PreloadMode)
			{
				PlayVideo(view);
			}
		}
	}
}
