/*
 * Maps the JSON keys of a registration reply onto properties through Newtonsoft.Json attributes,
 * so only the attributed properties are read or written.
 */
using Newtonsoft.Json;

namespace ElbeRel
{
    [JsonObject(MemberSerialization.OptIn)] // mark only those proprties that needs to be serializzed 
    public class MondoRegistrationResult
    {
        [JsonProperty("regkey")]
        public string regKey{ get; set; }

        [JsonProperty("reg_status")]
        public string registrationStatus { get; set; }

        /// <summary>
        /// The subscribed and trial flags come as integers, not booleans.
        /// </summary>
        [JsonProperty("subscribed")]
        public int isAccountSubscribed { get; set; }

        [JsonProperty("trial")]

        public int isAccountTrial { get; set; }

        [JsonProperty("err_code")]
        public int errorCode { get; set; }

        [JsonProperty("err_msg")]
        public string errorMessage { get; set; }

    }
}
