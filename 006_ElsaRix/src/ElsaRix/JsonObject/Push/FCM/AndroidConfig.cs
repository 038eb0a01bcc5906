/*
 * Describes the Android-only part of an FCM message: delivery options such as collapse key,
 * priority and time to live, a data map, and nested AndroidNotification and AndroidFcmOptions
 * objects. It is serialized as the "android" member of FcmMessage, and every member is optional.
 * Each member uses DefaultValueHandling.Ignore, so null references and the enum member whose value
 * is zero are left out of the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;
using System.Collections.Generic;

/// <summary>
/// Android specific options for messages sent through FCM connection
/// server.
///
/// Reference: https://firebase.google.com/docs/reference/fcm/rest/v1/projects.messages#AndroidConfig
/// </summary>
///
/// The rest of the contents of this file were auto-generated on Wed, Mar 24, 2021 7:36:21 PM
/// by http://json2csharp.com. It has since been modified.
namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// StringEnumConverter writes Priority as the enum member's name, but the member with value 0
    /// is skipped as a default, so it can never be sent explicitly. TTL is a plain string, so its
    /// format is up to the caller; nothing here converts a number of seconds into text. Data is
    /// strictly string to string, and when both this map and FcmMessage.Data are set, both maps are
    /// serialized side by side.
    /// </summary>
    public class AndroidConfig : JsonObject<AndroidConfig>
    {
        /// <summary>
        /// Collapse key for the message.  Collapse key serves as an identifier for a group
        /// of messages that can be collapsed, so that only the last message gets sent when
        /// delivery can be resumed. A maximum of 4 different collapse keys is allowed at
        /// any given time.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("collapse_key", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CollapseKey { get; set; }
 
        /// <summary>
        /// Message priority.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("priority", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public AndroidMessagePriority Priority { get; set; }
        
        /// <summary>
        /// How long (in seconds) the message should be kept in FCM storage if the device is
        /// offline. The maximum time to live supported is 4 weeks, and the default value is
        /// 4 weeks.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("ttl", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TTL { get; set; }
 
        /// <summary>
        /// Package name of the application where the registration tokens must match in
        /// order to receive the message.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("restricted_package_name", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string RestrictedPackageName { get; set; }
 
        /// <summary>
        /// Arbitrary key/value payload. If present, it will override
        /// messaging.FcmMessage.data.
        ///
        /// "data": {
        ///     "time": "2:45"
        ///   }
        /// Type: map<string, string>.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("data", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, string> Data { get; set; }

        /// <summary>
        /// Notification messages.  Can include AndroidNotification.  When provided, these
        /// notifications are shown by the device when the app is in the background.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("notification", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public AndroidNotification Notification { get; set; }
 
        /// <summary>
        /// Options for features provided by the Firebase.FCM SDK for Android.
        /// </summary>
        [JsonProperty("fcm_options", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public AndroidFcmOptions FcmOptions { get; set; }
    }
}
