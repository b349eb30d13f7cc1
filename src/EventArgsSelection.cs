/*
 * Event arguments for a media selection: the media ID, whether it was deselected, and a result
 * flag.
 */
using System;
namespace ElbeRel
{
	public class EventArgsSelection : EventArgs
	{
        public int MediaID { get; set; }
        public bool Deselected { get; set; }
		public bool Result { get; set; }
	}
}
