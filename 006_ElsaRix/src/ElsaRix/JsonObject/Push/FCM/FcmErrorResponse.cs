/*
 * Wraps the "error" object FCM returns on failure; FcmSend returns this type for any reply other
 * than 200.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.FCM
{
    public class FcmErrorResponse : JsonObject<FcmErrorResponse>, IFcmResponse
    {
        [JsonProperty("error", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public FcmError Error { get; set; }
    }
}
