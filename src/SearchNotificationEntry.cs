/*
 * Holds one search alert: its id, search terms and an hour value.
 */
using System;

namespace ElbeRel
{
	public class SearchNotificationEntry : Java.Lang.Object
	{
		public SearchNotificationEntry() : base()
		{
		}

		public string alert_id { get; set; }
		public string search_terms { get; set; }
		public int hour { get; set; }
	}
}
