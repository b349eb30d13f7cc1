/*
 * Plain property holder for an account's subscription state, notification and playback settings,
 * and a server error code and message. The flag-like values are ints, so code that reads them
 * compares numbers rather than booleans.
 */
using Android.OS;
using Android.Widget;
using Flurl.Http;
using Newtonsoft.Json;

namespace ElbeRel
{
    public class MondoRegistrationSubscription
    {
        public int isAccountSubscribed { get; set; }
        public int isAccountTrial { get; set; }
        public int isAccountLimit { get; set; }
        public int isTopicCreated { get; set; }
        public int errorCode { get; set; }
        public string productCode { get; set; }
        public string errorMessage { get; set; }
        public string newEmail { get; set; }
        public int playOnlyDuringWifi { get; set; }
        public int onlyPostVideosWithThumbnails { get; set; }
        public int playDuringRoaming { get; set; }
        public int pushNotificationAllowed { get; set; }
        public int emailNotificationAllowed { get; set; }
        public int autoPlayAllowed { get; set; }

    }
}
