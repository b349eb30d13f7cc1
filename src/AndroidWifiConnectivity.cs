/*
 * Tracks whether Wi-Fi is connected and raises NetworkStatusChanged when the system broadcasts a
 * Wi-Fi state change. OnStartUp creates a NetworkChangesReceiver, subscribes to it and registers
 * it for the wifi STATE_CHANGE action. Each broadcast then re-reads the status through
 * AndroidNetworkHelper, caches it in the two fields and notifies listeners. OnStop or CleanUp
 * unregisters and disposes the receiver, and a later OnStartUp builds a fresh one. Connected and
 * CurrentConnectionStatus query the system on every call rather than trusting the cache.
 */
using System;
using Android.App;
using Android.Content;

namespace ElbeRel
{
	public class AndroidWifiConnectivity
	{
		public event EventHandler NetworkStatusChanged;

		/// <summary>
		/// Derived from mWifiStatus, true only for Connected; refreshed by OnStartUp and
		/// UpdateCurrentConnectionStatus.
		/// </summary>
		private bool mWifiConnected;
		private NetworkChangesReceiver mNetworkChangesBroadcastReceiver;
		private AndroidNetworkStatus mWifiStatus = AndroidNetworkStatus.Unknown;

		/// <summary>
		/// Refreshes before returning, so the value is current even if no broadcast has arrived.
		/// </summary>
		public bool Connected {
			get {
				UpdateCurrentConnectionStatus ();
				return mWifiConnected;
			}
		}

		protected virtual void OnNetworkStatusChanged (object sender, EventArgs e)
		{
			// The event is null when nobody has subscribed, so raising it is skipped in that case.
			if (NetworkStatusChanged != null) {
				NetworkStatusChanged (sender, e);
			}
		}

		protected void NotifyNetworkStatusChanged()
		{
			OnNetworkStatusChanged (this, EventArgs.Empty);
		}

		public void OnStartUp ()
		{
			if (mNetworkChangesBroadcastReceiver == null) {
				mNetworkChangesBroadcastReceiver = new NetworkChangesReceiver ();
			}

			HookNetworkEvents ();

            mWifiConnected = (AndroidNetworkHelper.GetWifiConnectivityStatus () == AndroidNetworkStatus.Connected);
		}

		void HookNetworkEvents ()
		{
			try {
				// The handler is attached before registration, so a broadcast delivered as soon as
				// the receiver is registered already has a subscriber.
				mNetworkChangesBroadcastReceiver.NetworkStatusChanged += NetworkStatusChangedHandler;

				IntentFilter intentFilter = new IntentFilter ();
				intentFilter.AddAction ("android.net.wifi.STATE_CHANGE");

				// A failure here is only logged; OnStartUp still goes on to read the initial Wi-Fi
				// state.
				Application.Context.RegisterReceiver (mNetworkChangesBroadcastReceiver, intentFilter);
			} catch (System.Exception ex) {
				MondoAndroidHelper.LogException("HookNetworkEvents",ex);
			}
		}

		void UnhookNetworkEvents ()
		{
			// The handler is detached before unregistering; an unregister error, for example for a
			// receiver that never got registered, is caught and logged.
			mNetworkChangesBroadcastReceiver.NetworkStatusChanged -= NetworkStatusChangedHandler;
			try {
			Application.Context.UnregisterReceiver (mNetworkChangesBroadcastReceiver);
			} catch (System.Exception ex) {
				MondoAndroidHelper.LogException ("UnhookNetworkEvents",ex);
			}
		}

		void NetworkStatusChangedHandler (object sender, EventArgs e)
		{
			MondoAndroidHelper.LogDebug ("Network Status Changed fired");
            // The cached status is updated before listeners are told, so handlers that read
            // Connected or the status see the new value.
            UpdateCurrentConnectionStatus();
            NotifyNetworkStatusChanged();
		}

		public void OnStop ()
		{
            CleanUp();
        }

        public void CleanUp()
        {
            // The receiver is nulled after disposal, so a second CleanUp does nothing and a later
            // OnStartUp creates a new receiver.
            if (mNetworkChangesBroadcastReceiver != null)
            {
                UnhookNetworkEvents();
                mNetworkChangesBroadcastReceiver.Dispose();
                mNetworkChangesBroadcastReceiver = null;
            }
        }

		public AndroidNetworkStatus CurrentConnectionStatus ()
		{
			return UpdateCurrentConnectionStatus ();
		}

		AndroidNetworkStatus UpdateCurrentConnectionStatus ()
		{
			mWifiStatus = AndroidNetworkHelper.GetWifiConnectivityStatus ();

			mWifiConnected = (mWifiStatus == AndroidNetworkStatus.Connected);
			
			return mWifiStatus;
		}
	}
}
