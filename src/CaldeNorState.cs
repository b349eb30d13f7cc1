/*
 * Keeps the state of one web view player: its view, two client objects, two timers and the current
 * media, on top of the state held by CaldeNorStateBase. The intended order is to construct it with
 * the app context, call InitializeWebView to attach the view objects, then call
 * InitializePlayerState for each media item. Each VideoState change is written to the debug log,
 * prefixed with the current mode and the view name.
 */
using System.Text;

using Android.Webkit;

namespace ElbeRel
{
	/// <summary>
	/// Holds the state of a single web view player.
	/// </summary>
	internal class CaldeNorState : CaldeNorStateBase
	{
		public string ViewName { get; private set; }
		public CaldeNorApp Context { get; private set; }

        public WebView WebView { get; private set; }
		public WebViewClientPlayer ViewClient { get; private set; }
		public WebChromeClientPlayer ChromeClient { get; private set; }
		public System.Timers.Timer TimerDelayLoad { get; private set; }
		public System.Timers.Timer TimerLoadUrl { get; private set; }

		public MondoMedia Media { get; set; }

		/// <summary>
		/// Overridden only to log each assignment; the value itself is stored by the base class.
		/// </summary>
		public override CaldeNorVideoState VideoState
		{
            get 
			{
				return base.VideoState;
			}
			set
			{
				base.VideoState = value;
				LogDebug("VideoState set to " + value.ToString());
			}
		}

		public void LogDebug(string msg)
		{
			StringBuilder sb = new StringBuilder();

			// PreloadMode is checked before DomMode, so when both are set the prefix reads
			// [Preloader]. For example, view "main" in player mode logging "x" gives
			// "[Player][main]x".
			if (PreloadMode)
				sb.Append("[Preloader][");
			else if (DomMode)
				sb.Append("[DOM][");
			else
				sb.Append("[Player][");

			sb.Append(ViewName);
			sb.Append("]");
			sb.Append(msg);
			MondoAndroidHelper.LogDebug(sb.ToString() );
			sb.Length = 0;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="context">The context.</param>
		public CaldeNorState(CaldeNorApp context)
		{
			Context = context;

            WebView = null;
			ViewClient = null;
			ChromeClient = null;

			Media = null;

			TimerDelayLoad = null;
		}

		/// <summary>
		/// Initializes the main web view player.
		/// </summary>
		/// <param name="viewName">Name of the view.</param>
		/// <param name="view">The view.</param>
		/// <param name="viewClient">The view client.</param>
		/// <param name="chromeClient">The chrome client.</param>
		/// <param name="timerDelayLoad">The delay load timer.</param>
		public void InitializeWebView(
			string viewName,
            WebView view, 
			WebViewClientPlayer viewClient, 
			WebChromeClientPlayer chromeClient,
			System.Timers.Timer timerDelayLoad,
			System.Timers.Timer timerLoadUrl)
		{
			ViewName = viewName;
            WebView = view;
			ViewClient = viewClient;
			ChromeClient = chromeClient;
			TimerDelayLoad = timerDelayLoad;
			TimerLoadUrl = timerLoadUrl;
			// This is set last so that the logged state change already carries the new ViewName in
			// its prefix.
			VideoState = CaldeNorVideoState.WebViewInitialized;
		}

		public override void ResetEverything()
		{
			// Media is the only field this override clears; the view, clients and timers stay
			// attached.
			Media = null;
			base.ResetEverything();
		}

		public void InitializePlayerState(MondoMedia media)
		{
			Media = media;

			// A null media only clears Media and leaves the source element, video state and aspect
			// ratio as they were.
			if (media != null)
			{
				SourceElement.PageUrl = media.MediaURL;
				SourceElement.VectorID = media.VectorID;
				SourceElement.VectorIndex = media.VectorIndex;
				SourceElement.VectorParentID = media.VectorParentID;
				SourceElement.VectorTag = media.VectorTag;
				SourceElement.custom_dom_tag_tag = media.custom_dom_tag_tag;
				SourceElement.custom_dom_tag_class = media.custom_dom_tag_class;
				SourceElement.custom_dom_tag_id = media.custom_dom_tag_id;
				SourceElement.custom_dom_tag_index = media.custom_dom_tag_index;
				VideoState = CaldeNorVideoState.BeforePageLoading;

				// The strategy is looked up by the index stored on the media. When the lookup
				// returns null, the previous aspect ratio limits stay in effect.
				AspectRatioStrategy strategy = Context.Strategies.GetAspectRatioStrategy(media.Strategy.AspectRatioStrategyIndex);
				if (strategy != null)
				{
					AspectRatio.Copy(strategy);
					LogDebug("InitializePlayerState AspecRatioStrategy with MinWidth=" + AspectRatio.MinWidth.ToString());
					LogDebug("InitializePlayerState AspecRatioStrategy with MinHeight=" + AspectRatio.MinHeight.ToString());
					LogDebug("InitializePlayerState AspecRatioStrategy with MinAspectRatio=" + AspectRatio.MinAspectRatio.ToString("F2"));
					LogDebug("InitializePlayerState AspecRatioStrategy with MaxAspectRatio=" + AspectRatio.MaxAspectRatio.ToString("F2"));
				}
			}
		}

		public void StartDelayLoadTimer()
		{
			LogDebug("StartDelayLoadTimer started");
			// Only logs when no delay timer was passed to InitializeWebView.
			if (TimerDelayLoad != null)
				TimerDelayLoad.Start();
			LogDebug("StartDelayLoadTimer ended");
		}
	}
}
