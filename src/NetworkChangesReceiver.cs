/*
 * Broadcast receiver that passes every broadcast it receives to its NetworkStatusChanged delegate
 * without looking at the intent. The code that registers it chooses which actions arrive.
 */
using System;
using Android.App;
using Android.Content;

namespace ElbeRel
{
	[BroadcastReceiver ()]
	public class NetworkChangesReceiver : BroadcastReceiver
	{
		/// <summary>
		/// A public delegate field rather than an event, so outside code can assign or invoke it
		/// directly as well as use += and -=.
		/// </summary>
		public EventHandler NetworkStatusChanged;

		public override void OnReceive (Context context, Intent intent)
		{
			if (NetworkStatusChanged != null) {
				NetworkStatusChanged (this, EventArgs.Empty);
			}
		}
	}
}
