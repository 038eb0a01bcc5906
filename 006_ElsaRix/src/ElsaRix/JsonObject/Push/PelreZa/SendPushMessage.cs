using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.PelreZa
{
    /// <summary>
    /// Request to the push relay: the payload goes to every listed FCM and APNs token.
    /// </summary>
    public class SendPushMessage : JsonObject<SendPushMessage>
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("fcmRegistrationTokenList")]
        public List<string> FcmRegistrationTokenList { get; set; }

        [JsonProperty("apnsDeviceTokenList")]
        public List<string> ApnsDeviceTokenList { get; set; }

        [JsonProperty("payload")]
        public SendPushMessagePayload Payload { get; set; }
    }
}
