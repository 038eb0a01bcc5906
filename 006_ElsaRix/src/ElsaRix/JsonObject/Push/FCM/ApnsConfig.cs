/*
 * Holds the Apple-specific part of an FCM message: HTTP/2 headers for APNs, a Payload object and
 * APNs analytics options, serialized under FcmMessage's "apns" key. Null members are left out, so
 * an empty ApnsConfig becomes {}.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.APNs;
using ElsaRix.JsonObject.Push.FCM;

namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// Class for delivering messages through the Firebase.FCM connection server
    /// to Apple devices.
    /// 
    /// Reference: https://firebase.google.com/docs/reference/fcm/rest/v1/projects.messages#ApnsConfig
    /// </summary>
    public class ApnsConfig : JsonObject<ApnsConfig>
    {
        /// <summary>
        /// Keys and values are strings only and are passed to APNs unchanged. The dictionary is
        /// stored by reference, so later edits by the caller show up at serialization.
        /// </summary>
        private Dictionary<string, string> headers;
        
        /// <summary>
        /// HTTP/2.  Headers set with this parameter are delivered as HTTP/2 headers.  This
        /// parameter is intended for APNs HTTP headers.
        ///
        /// https://developer.apple.com/documentation/usernotifications/sending_notification_requests_to_apns
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("headers", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, string> Headers { get => headers; set => headers = value; }
 
        /// <summary>
        /// The ApnsPayload as a string. See ApnsPayload for details.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("payload", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Payload Payload { get; set; }
        
        /// <summary>
        /// Unlike Payload, this member has an explicit backing field. Both behave the same way, and
        /// a null value omits "fcm_options".
        /// </summary>
        private ApnsFcmOptions fcm_options;

        /// <summary>
        /// Options for features provided by the Firebase FcmOptions SDK to be used by
        /// iOS devices.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("fcm_options", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ApnsFcmOptions FcmOptions { get => fcm_options; set => fcm_options = value; }
    }
}
