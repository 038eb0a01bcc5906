using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// What FcmSend returns: the sent FcmMessage or an FcmErrorResponse.
    /// </summary>
    public interface IFcmResponse
    {
    }

    /// <summary>
    /// Webpush part of an FCM message (JSON "webpush").
    /// </summary>
    public class WebpushConfig : JsonObject<WebpushConfig>
    {
        [JsonProperty("headers", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, string> Headers { get; set; }

        [JsonProperty("data", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, string> Data { get; set; }
    }

    /// <summary>
    /// LED colour and timing of an Android notification (JSON "light_settings").
    /// </summary>
    public class LightSettings : JsonObject<LightSettings>
    {
        [JsonProperty("color", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Color Color { get; set; }

        [JsonProperty("light_on_duration", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LightOnDuration { get; set; }

        [JsonProperty("light_off_duration", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string LightOffDuration { get; set; }
    }

    public enum NotificationPriority
    {
        PRIORITY_UNSPECIFIED,
        PRIORITY_MIN,
        PRIORITY_LOW,
        PRIORITY_DEFAULT,
        PRIORITY_HIGH,
        PRIORITY_MAX
    }

    public enum Visibility
    {
        VISIBILITY_UNSPECIFIED,
        PRIVATE,
        PUBLIC,
        SECRET
    }

    public enum AndroidMessagePriority
    {
        NORMAL,
        HIGH
    }
}
