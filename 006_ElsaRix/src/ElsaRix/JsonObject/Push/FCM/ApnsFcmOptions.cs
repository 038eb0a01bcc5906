/*
 * Carries the iOS-only analytics label and image URL, nested in ApnsConfig as "fcm_options". Both
 * are plain strings, and null values are left out of the JSON.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;

namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// Options for features provided by the Firebase FCM SDK for iOS.
    /// 
    /// Reference: https://firebase.google.com/docs/reference/fcm/rest/v1/projects.messages#ApnsFcmOptions
    /// </summary>
    public class ApnsFcmOptions : JsonObject<ApnsFcmOptions>
    {
        /// <summary>
        /// Independent of the Android and web analytics labels, so each platform block can carry
        /// its own label for the same message.
        /// </summary>
        private string analytics_label;
        
        /// <summary>
        /// Label associated with the message's analytics data.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("analytics_label", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AnalyticsLabel { get => analytics_label; set => analytics_label = value; }
 
        /// <summary>
        /// Stored unchecked; a non-null value is sent even when FcmNotification.Image is also set.
        /// </summary>
        private string image;
        
        /// <summary>
        /// Contains the URL of an image that is going to be displayed in an notification.
        /// 
        /// When present, the URL overrides the FcmNotification value.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("image", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Image { get => image; set => image = value; }
    }
}
