/*
 * Holds the Android analytics label, sent inside AndroidConfig under "fcm_options". A null label
 * is omitted, and an attached instance with nothing set serializes as empty braces.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;

namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// Android specific options for messages sent through FCM connection
    /// servers. 
    ///
    /// Reference: https://firebase.google.com/docs/reference/fcm/rest/v1/projects.messages#AndroidFcmOptions
    /// </summary>
    public class AndroidFcmOptions : JsonObject<AndroidFcmOptions>
    {
        /// <summary>
        /// Backing field; no length or character check is applied on assignment.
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
