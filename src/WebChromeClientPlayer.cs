// Android API: WebChromeClient.CustomViewCallback
// http://developer.android.com/reference/android/webkit/WebChromeClient.CustomViewCallback.html
// Android API: WebChromeClient
// http://developer.android.com/reference/android/webkit/WebChromeClient.html

using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Util;

namespace ElbeRel
{
	/// <summary>
	/// Forwards page-load progress to the player's view client. It also swaps the activity's
	/// content between the main player frame and a black full-screen container when the page shows
	/// or hides a custom view.
	/// </summary>
	class WebChromeClientPlayer : WebChromeClientDebug
	{
		Activity                        mActivity;
		View          		mCustomView;
		FrameLayout  		mContentView;
		FrameLayout 		mCustomViewContainer;
		WebChromeClient.ICustomViewCallback  mCustomViewCallback;
        /// <summary>
        /// One match-parent params object is shared by the container and by each custom view placed
        /// in it.
        /// </summary>
        readonly FrameLayout.LayoutParams FrameLayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        private int PageProgress { get; set; }
        private CaldeNorState PlayerState { get; set; }

		/// <summary>
		/// Must run before any callback, because LogDebug reads PlayerState.PreloadMode without a
		/// null check and OnShowCustomView needs mActivity.
		/// </summary>
		public void Initialize(Activity context, CaldeNorState playerState)
		{
            mActivity = context;
            PlayerState = playerState;
            
            Reset();
		}

        public void Reset()
		{
			PageProgress = 0;
		}
		        
		public override void OnProgressChanged(WebView view, int newProgress)
		{
			base.OnProgressChanged(view, newProgress);

			PageProgress = newProgress;

            // Progress is always stored, but it is forwarded only when the state, its WebView and
            // its ViewClient are all set.
            if (PlayerState != null && PlayerState.WebView != null && PlayerState.ViewClient != null)
            {
				PlayerState.ViewClient.SetPageProgress(PlayerState.WebView, PageProgress);
			}
        }

		public override void OnShowCustomView(View view, WebChromeClient.ICustomViewCallback callback)
		{
			// if a view already exists then immediately terminate the new one
			if (mCustomView != null)
			{
                LogDebug("OnShowCustomView custom view exists");
                // Telling the caller its new view is already hidden keeps mCustomView as the one
                // held view.
                callback.OnCustomViewHidden();
				return;
			}

            LogDebug("OnShowCustomView create custom view");

			// Save the main content view
			mContentView = mActivity.FindViewById<FrameLayout>(Resource.Id.MainVideoPlayerView1);
			mContentView.Visibility = ViewStates.Gone;
							
			// Create the custom view
			if (mCustomViewContainer == null)
			{
				// The container is made once and reused across show and hide cycles, since hiding
				// only empties it and sets it Gone.
				mCustomViewContainer = new FrameLayout(mActivity);
				mCustomViewContainer.LayoutParameters = FrameLayoutParameters;
				mCustomViewContainer.SetBackgroundColor(Color.Black);
			}

			view.LayoutParameters = FrameLayoutParameters;
			mCustomViewContainer.AddView(view);

			mCustomView = view;
			mCustomViewCallback = callback;
			mCustomViewContainer.Visibility = ViewStates.Visible;
			// This replaces the whole activity content. OnHideCustomView restores it by passing
			// mContentView back the same way.
			mActivity.SetContentView(mCustomViewContainer);
		}
        
        public override void  OnHideCustomView()
		{
			// if no custom view exists then there is nothing to hide
			if (mCustomView == null)
			{
				LogDebug("OnHideCustomView no custom view");
                return;
			}

            LogDebug("OnHideCustomView hide custom view");

			// Hide the custom view.
			mCustomView.Visibility = ViewStates.Gone;
			mCustomViewContainer.RemoveView(mCustomView);
			// Clearing the field lets the next OnShowCustomView through, and the saved callback
			// then tells the page the view is gone.
			mCustomView = null;
			mCustomViewContainer.Visibility = ViewStates.Gone;
			mCustomViewCallback.OnCustomViewHidden();

			// Show the content view.
			mContentView.Visibility = ViewStates.Visible;
			mActivity.SetContentView(mContentView);
		}



		private void LogDebug(String message)
		{
            // The prefix tells preloader and player log lines apart.
            if (PlayerState.PreloadMode)
				{
				MondoAndroidHelper.LogDebug("[Preloader]" + message);
				}
			else
				{
				MondoAndroidHelper.LogDebug("[Player]" + message);
				}
		}

		private void LogException(String where, Exception ex)
		{
			if (PlayerState.PreloadMode)
				{
				MondoAndroidHelper.LogException("[Preloader]" + where, ex);
				}
			else
				{
				MondoAndroidHelper.LogException("[Player]" + where, ex);
				}
        }
	}
}
