/*
 * Holds the title, body and image shown on every platform, serialized under FcmMessage's
 * "notification" key; null parts are left out.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.FCM
{
    /*
     "FcmNotification": {
        "title": "string",
        "body": "string",
        "image": "string"
    },
    */
    public class FcmNotification : JsonObject<FcmNotification>
    {
        /// <summary>
        /// Strings are stored as given, with no length, markup or URL checks. The image is a link
        /// for the device to fetch, not uploaded data.
        /// </summary>
        private string title;
        private string body;
        private string image;

        /// <summary>
        /// Title of the notification (title in notification payload).
        /// </summary>
        [JsonProperty("title", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Title
        {
            get => title;
            set => title = value;
        }
        
        /// <summary>
        /// Body of the notification (body in the notification
        /// payload)
        /// </summary>
        [JsonProperty("body", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Body
        {
            get => body;
            set => body = value;
        }
        /// <summary>
        /// URL of an image to be displayed as
        /// part of the notification.
        /// </summary>
        [JsonProperty("image", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Image
        {
            get => image;
            // Assigning null removes image from the JSON and leaves title and body unaffected.
            set => image = value;
        }
    }
}
