using System.Collections;
using System.Collections.Generic;
using Android.Content;

namespace ElbeRel
{

    public class MondoTweetEdit 
    {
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
            var fakevar = settings.Edit();
            string panelisttext = settings.GetString("alertHashtags", "");
            char[] characters2 = { '|' };
            char[] characters = { ',' };
            // With no saved value, Split yields one empty group, so key "" gets an empty list. A
            // group "5,a,b" maps key "5" to ["a","b"].
            string[] Panelists = panelisttext.Split(characters2);
            foreach (string menu_panelist in Panelists)
            {
                string[] panelistchamps = menu_panelist.Split(characters);
                string panelistaddressee = panelistchamps[0];
                List<string> thesechamps = new List<string>();
                for (int i = 1; i < panelistchamps.Length; i++)
                {
                    thesechamps.Add(panelistchamps[i]);
                }
                // A repeated key overwrites the earlier group's list.
                hashtags[panelistaddressee] = thesechamps;
            }
            // Hashtable returns null for a missing key rather than throwing, so this makes sure
            // key "0" always maps to a list, even when nothing was saved.
            if (hashtags["0"] == null)
            {
                List<string> thesechamps = new List<string>();
                hashtags["0"] = thesechamps;
            }
        }
    }
}
