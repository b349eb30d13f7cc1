/*
 * Reads the saved alert hashtags from the app's private shared preferences once, at construction,
 * and builds a table of alert id to tag list.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Content;

namespace ElbeRel
{

    public class MondoTweetEdit 
    {
        /// <summary>
        /// Maps each alert id string to a List&lt;string&gt; of its tags.
        /// </summary>
        public Hashtable hashtags = new Hashtable();
        private class MondoTweet : Java.Lang.Object
        {
            public int media_id { get; set; }
            public int alert_id { get; set; }
            public string message { get; set; }
        }
        public MondoTweetEdit()
        {
            var settings = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            string saved_hashtags = settings.GetString("alertHashtags", "");
            char[] group_separators = { '|' };
            char[] field_separators = { ',' };
            // For "5,a,b|0,c" the groups are "5,a,b" and "0,c", giving 5 → [a, b] and 0 → [c].
            string[] groups = saved_hashtags.Split(group_separators);
            foreach (string group in groups)
            {
                string[] fields = group.Split(field_separators);
                string alert_id = fields[0];
                List<string> tags = new List<string>();
                for (int i = 1; i < fields.Length; i++)
                {
                    tags.Add(fields[i]);
                }
                // A repeated id overwrites the earlier list, and an empty saved value yields an
                // empty-string key with no tags.
                hashtags[alert_id] = tags;
            }
            // Hashtable returns null for a missing key, so this makes sure id "0" always has a
            // list.
            if (hashtags["0"] == null)
            {
                hashtags["0"] = new List<string>();
            }
        }
    }
}
