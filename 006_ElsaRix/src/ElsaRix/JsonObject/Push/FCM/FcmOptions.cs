/*
 * Holds the cross-platform analytics label, sent as FcmMessage's "fcm_options". The Android and
 * APNs blocks have separate label classes with the same shape.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;

namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// Options for features provided by the FCM SDK for Web
    ///
    /// Reference: https://firebase.google.com/docs/reference/fcm/rest/v1/projects.messages#WebpushFcmOptions
    /// </summary>
    public class FcmOptions : JsonObject<FcmOptions>
    {
        /// <summary>
        /// Left null, the label is omitted, and an attached FcmOptions then serializes as an empty
        /// object.
        /// </summary>
        private string analytics_label;

        /// <summary>
        /// Label associated with the message's analytics data.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("analytics_label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AnalyticsLabel
        {
            get => analytics_label;
            set => analytics_label = value;
        }
    }
}
