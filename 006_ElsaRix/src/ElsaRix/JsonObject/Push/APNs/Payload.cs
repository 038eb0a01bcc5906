using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.APNs
{
    /// <summary>
    /// The APNs payload of an FCM message ("apns.payload"): the "aps" dictionary.
    /// </summary>
    public class Payload : JsonObject<Payload>
    {
        [JsonProperty("aps", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, object> Aps { get; set; }
    }
}
