/*
 * Event data for UI events: a search term, an alert id, two flags and two integer options.
 */
using System;

namespace ElbeRel
{
	public class EventArgsUI : EventArgs 
	{
		public string SearchTerm { get; set; }
		public string AlertId { get; set; }
		public bool ManualSearch { get; set; }
		public bool Result { get; set; }
		public int sort_by_date { get; set; }
		public int include_previously_posted { get; set; }
	}
}
