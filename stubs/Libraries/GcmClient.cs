// Stand-in for the Gcm.Client library (Xamarin's Google Cloud Messaging client): no Google servers here.
// Register issues a registration id itself (made once per device and kept in its data folder, as GCM gives the
// same id again to the same app) and broadcasts it the way GCM does; the app's receiver
// (a GcmBroadcastReceiverBase<T>, found by the Android stand-in from its intent filters) hands it to the
// service T, which runs OnRegistered on a worker thread. DeliverMessage does the same for a push message
// (the device's `push key=value ...` command), which ends in OnMessage.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Gcm.Client
{
	public static class Constants
	{
		public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
		public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
	}

	public static class GcmClient
	{
		public static void CheckDevice(Context context) { }

		public static void CheckManifest(Context context) { }

		public static void Register(Context context, params string[] senderIds)
		{
			string file = System.IO.Path.Combine(Host.DataDir, "gcm_registration_id");
			lock (typeof(GcmClient))
				if (!System.IO.File.Exists(file))
					System.IO.File.WriteAllText(file, "APA91b" + Guid.NewGuid().ToString("N"));
			Intent intent = new Intent(Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK);
			intent.PutExtra("registration_id", System.IO.File.ReadAllText(file));
			context.SendBroadcast(intent);
		}

		/// <summary>Delivers a push message with these extras, as GCM would.</summary>
		public static void DeliverMessage(Context context, IDictionary<string, string> extras)
		{
			Intent intent = new Intent(Constants.INTENT_FROM_GCM_MESSAGE);
			foreach (KeyValuePair<string, string> extra in extras)
				intent.PutExtra(extra.Key, extra.Value);
			context.SendBroadcast(intent);
		}
	}

	public abstract class GcmServiceBase : Service
	{
		protected GcmServiceBase(params string[] senderIds) { }

		protected abstract void OnRegistered(Context context, string registrationId);
		protected abstract void OnUnRegistered(Context context, string registrationId);
		protected abstract void OnMessage(Context context, Intent intent);
		protected abstract void OnError(Context context, string errorId);
		protected virtual bool OnRecoverableError(Context context, string errorId) { return true; }

		internal void HandleIntent(Context context, Intent intent)
		{
			if (intent.Action == Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK)
				OnRegistered(context, intent.GetStringExtra("registration_id"));
			else
				OnMessage(context, intent);
		}
	}

	public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase
	{
		static readonly object sWorker = new object();

		public override void OnReceive(Context context, Intent intent)
		{
			// As an IntentService: the intents are handled one at a time off the main thread; a crash there is
			// logged like Android's.
			T service = Activator.CreateInstance<T>();
			Task.Run(() =>
			{
				lock (sWorker)
				{
					try { service.HandleIntent(context.ApplicationContext, intent); }
					catch (Exception e)
					{
						Host.Log("E/AndroidRuntime: FATAL EXCEPTION: IntentService[" + typeof(T).Name + "] " + e);
						Host.Post(() => Host.Errors.Add(e));
					}
				}
			});
		}
	}
}
