using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JSON.Type;
using ElsaRix.JsonObject.Push.FIDO.V2;

namespace ElsaRix.JsonObject.Push.PelreZa
{
    /// <summary>
    /// Push request a mobile authenticator receives: a new login to approve
    /// ("tap_auth_push_request") or a status change of an earlier one ("tap_auth_push_update").
    /// Unset parts are not written.
    /// </summary>
    public class MfaPushRequest : JsonObject<MfaPushRequest>
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("appReqId", NullValueHandling = NullValueHandling.Ignore)]
        public string AppReqId { get; set; }

        [JsonProperty("statusUpdate", NullValueHandling = NullValueHandling.Ignore)]
        public string StatusUpdate { get; set; }

        [JsonProperty("updatedByDevice", NullValueHandling = NullValueHandling.Ignore)]
        public string UpdatedByDevice { get; set; }

        [JsonProperty("authnAccount", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthnAccount { get; set; }

        [JsonProperty("appName", NullValueHandling = NullValueHandling.Ignore)]
        public string AppName { get; set; }

        [JsonProperty("authnReason", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthnReason { get; set; }

        [JsonProperty("authnServer", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthnServer { get; set; }

        [JsonProperty("apiServerBaseUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string ApiServerBaseUrl { get; set; }

        [JsonProperty("authnChallenge", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(DataJsonConverter<Base64UrlData>))]
        public Base64UrlData AuthnChallenge { get; set; }

        [JsonProperty("timeoutSeconds", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int TimeoutSeconds { get; set; }

        [JsonProperty("assertionOptions", NullValueHandling = NullValueHandling.Ignore)]
        public AssertionOptionsResponse AssertionOptions { get; set; }

        [JsonProperty("tokenIdList", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> TokenIdList { get; set; }
    }
}
