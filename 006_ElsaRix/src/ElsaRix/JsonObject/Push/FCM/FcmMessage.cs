/*
 * Represents one FCM message and is used in both directions. FcmSend wraps it in FcmRequest as the
 * request body, and on a 200 reply parses the returned JSON into a new FcmMessage, which is why it
 * implements IFcmResponse. The common notification and data apply to every platform, while the
 * android, webpush and apns blocks add platform-specific settings. Every member drops out of the
 * JSON when null, so only what the caller sets is sent.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;
using System.Collections.Generic;

namespace ElsaRix.JsonObject.Push.FCM
{
    /*
     "FcmMessage": {
        "name": "projects/{project_id}/messages/{message_id}",
        "data": {
            "additionalProp1": "string",
            "additionalProp2": "string",
            "additionalProp3": "string"
        },
        "notification": {
            "title": "string",
            "body": "string",
            "image": "string"
        },
        "android": {},
        "webpush": {},
        "apns": {},
        "fcm_options": {},
        "token": "string",
        "topic": "string",
        "condition": "string"
    }, */
     public class FcmMessage : JsonObject<FcmMessage>, IFcmResponse
     {
        /// <summary>
        /// Not meant to be set on outgoing messages; on a parsed success reply it holds the id FCM
        /// assigned to the sent message.
        /// </summary>
        private string name;
        /// <summary>
        /// Every value must be a string, so the caller converts numbers or flags, for example
        /// "count": "3". AndroidConfig.Data can carry a second map for Android only.
        /// </summary>
        private Dictionary<string, string> data;
        /// <summary>
        /// Cross-platform title, body and image; platform blocks such as AndroidNotification can
        /// set their own values next to it.
        /// </summary>
        private FcmNotification notification;
        private AndroidConfig android;
        private WebpushConfig webpush;
        private ApnsConfig apns;
        private FcmOptions fcm_options;
        /// <summary>
        /// Token, topic and condition each select recipients. This class does not enforce that
        /// exactly one is set, and every one that is set gets sent.
        /// </summary>
        private string token;
        /// <summary>
        /// A topic name without the "/topics/" prefix, for example "weather"; the value is not
        /// stripped or checked here.
        /// </summary>
        private string topic;
        /// <summary>
        /// A boolean expression over topics; the string is sent unparsed.
        /// </summary>
        private string condition;

        /// <summary>
        /// Output only. The identifier of the message sent, in the format of
        /// projects/{project_number}/messages/{message_id}.
        /// </summary>
        [JsonProperty("name", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Arbitrary key/value payload. The key should not be a reserved word (from,
        /// notification, message_type, etc.).  Do not duplicate notification keys in
        /// the payload.  Arbitrary key / value payload which are available for the
        /// client app to access.
        /// </summary>
        [JsonProperty("data", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Dictionary<string, string> Data
        {
            get => data;
            set => data = value;
        }
        
        /// <summary>
        /// Optional. Compiled. Basic notification template to use across all platforms.
        /// </summary>
        [JsonProperty("notification", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public FcmNotification Notification
        {
            get => notification;
            set => notification = value;
        }
        
        /// <summary>
        /// Android specific options for messages sent through FCM connection
        /// server.
        /// </summary>
        [JsonProperty("android", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public AndroidConfig Android
        {
            get => android;
            set => android = value;
        }
        
        /// <summary>
        /// Webpush protocol options.
        /// </summary>
        [JsonProperty("webpush", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public WebpushConfig Webpush
        {
            get => webpush;
            set => webpush = value;
        }

        /// <summary>
        /// Apple Push Notification Service specific options.
        /// </summary>
        [JsonProperty("apns", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ApnsConfig Apns
        {
            get => apns;
            set => apns = value;
        }
        
        /// <summary>
        /// Template for FCM SDK feature options to use across all platforms.
        /// </summary>
        [JsonProperty("fcm_options", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public FcmOptions FcmOptions
        {
            get => fcm_options;
            set => fcm_options = value;
        }
        
        /// <summary>
        /// Registration token to send a message to.
        /// </summary>
        [JsonProperty("token", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Token
        {
            get => token;
            // A null token drops the key, so a message with neither topic nor condition set has no
            // recipient at all.
            set => token = value;
        }
        
        /// <summary>
        /// Topic name to send a message to, e.g. "weather".
        ///    Note: "/topics/" prefix should not be provided. 
        /// </summary>
        [JsonProperty("topic", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Topic
        {
            get => topic;
            set => topic = value;
        }
        
        /// <summary>
        /// Condition to send a message to, e.g. "'foo' in topics &amp;&amp; 'bar' in
        /// topics".
        /// </summary>
        [JsonProperty("condition", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Condition
        {
            get => condition;
            set => condition = value;
        }
    }
}
