/*
 * Models the notification block of an Android FCM message, placed under
 * AndroidConfig.Notification. Each property is a plain pass-through over a private field with no
 * validation, so whatever the caller sets is serialized as given. DefaultValueHandling.Ignore on
 * every member drops null strings and arrays, false flags, a zero count and the zero enum members,
 * so to FCM an unset value looks the same as its default. StringEnumConverter sends the two enums
 * as member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ElsaRix.JSON;
using ElsaRix.JsonObject.Push.FCM;

/// <summary>
/// Notification specification for android
///
/// Reference: https://firebase.google.com/docs/reference/fcm/rest/v1/projects.messages#AndroidNotification
/// </summary>
///
/// The rest of the contents of this file were auto-generated on Wed, Mar 24, 2021 7:36:21 PM
/// by http://json2csharp.com. It has since been modified.
namespace ElsaRix.JsonObject.Push.FCM
{
    /// <summary>
    /// Json.NET reads and writes the public properties, not these fields. The snake_case field
    /// names only mirror the JSON keys, and renaming them changes nothing on the wire.
    /// </summary>
    public class AndroidNotification : JsonObject<AndroidNotification>
    {
        /// <summary>
        /// Title and body are literal texts. When the localization keys below are also set, both
        /// sets are sent side by side; this class does not pick one.
        /// </summary>
        private string title;
        private string body;
        /// <summary>
        /// Names a drawable resource in the app, not a URL; the image field further down holds a
        /// picture link.
        /// </summary>
        private string icon;
        /// <summary>
        /// Held as #rrggbb text, for example "#ff0000" for red. Nothing here checks the format, and
        /// the value is passed on unchanged.
        /// </summary>
        private string color;
        /// <summary>
        /// Either "default" or the name of a bundled sound file. It is independent of
        /// default_sound, and both may be sent together.
        /// </summary>
        private string sound;
        /// <summary>
        /// For example, sending twice with tag "login" leaves one notification in the drawer
        /// instead of two.
        /// </summary>
        private string tag;
        /// <summary>
        /// Must match an intent filter in the receiving app for a click to open it; an unmatched
        /// value is still sent as is.
        /// </summary>
        private string click_action;
        /// <summary>
        /// A localization key paired with body_loc_args, whose entries fill the key's format
        /// specifiers in order. For example, a string with "%1$s" and args ["2:45"] shows 2:45 in
        /// that place.
        /// </summary>
        private string body_loc_key;
        /// <summary>
        /// A null array is omitted, but an empty array is not a default value and is written as [].
        /// </summary>
        private string[] body_loc_args;
        /// <summary>
        /// Title counterpart of body_loc_key, paired the same way with title_loc_args.
        /// </summary>
        private string title_loc_key;
        private string[] title_loc_args;
        /// <summary>
        /// Names an Android notification channel that the app must have created; nothing here
        /// checks that it exists.
        /// </summary>
        private string channel_id;
        /// <summary>
        /// Text for accessibility services, kept separate from title and body.
        /// </summary>
        private string ticker;
        /// <summary>
        /// False is the default and is skipped, so "sticky": false is never written. Leaving the
        /// flag unset gives the same dismiss-on-click result.
        /// </summary>
        private bool sticky;
        /// <summary>
        /// A timestamp string sent unchanged. No DateTime conversion or format check happens here,
        /// so the caller must supply the timestamp text.
        /// </summary>
        private string event_time;
        /// <summary>
        /// Only a true value ever appears in the output.
        /// </summary>
        private bool local_only;
        /// <summary>
        /// The enum's zero member is never serialized, so a request cannot explicitly ask for that
        /// level.
        /// </summary>
        private NotificationPriority notification_priority;
        /// <summary>
        /// Sent alongside sound when both are set; this class does not decide which one wins.
        /// </summary>
        private bool default_sound;
        /// <summary>
        /// This flag and vibrate_timings are both serialized as set; this class leaves the choice
        /// between them to the receiver.
        /// </summary>
        private bool default_vibrate_timings;
        /// <summary>
        /// Like the vibration flag, this is independent of light_settings. Both go out together,
        /// and nothing here reconciles them.
        /// </summary>
        private bool default_light_settings;
        /// <summary>
        /// Durations held as strings, alternating between wait and on periods. For example,
        /// ["0s","0.5s","0.2s","0.5s"] waits 0, vibrates 0.5, pauses 0.2 and vibrates 0.5 again.
        /// The entries are not parsed or validated here.
        /// </summary>
        private string[] vibrate_timings;
        /// <summary>
        /// The zero-valued Visibility member is dropped like the other enum, so only non-zero
        /// choices are sent, by name.
        /// </summary>
        private Visibility visibility;
        /// <summary>
        /// A count of 0 is omitted, so zero and unspecified are identical on the wire. For example,
        /// 3 is written as "notification_count": 3, and a negative number is sent as given.
        /// </summary>
        private int notification_count;
        /// <summary>
        /// A nested LightSettings object; null drops the whole "light_settings" member.
        /// </summary>
        private LightSettings light_settings;
        /// <summary>
        /// A picture URL for the notification, separate from icon; it is not downloaded or checked
        /// here.
        /// </summary>
        private string image;

        /// <summary>
        /// The notification's title.
        /// 
        /// Title of the notification (title in notification payload)
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("title", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Title
        {
            get => title;
            // Stores the value directly. A null title drops the key from the JSON, while
            // title_loc_key may still carry a localized title.
            set => title = value;
        }

        /// <summary>
        /// The notification's body text.
        /// 
        /// Body of the notification (body in the notification payload)
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("body", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Body
        {
            get => body;
            // No trimming or length limit is applied; the body text is sent exactly as assigned.
            set => body = value;
        }

        /// <summary>
        /// The notification's icon.
        /// 
        /// Sets the notification icon to myicon for drawable resource myicon. If you don't
        /// send this key in the request, FCM displays the launcher icon specified in your
        /// app manifest.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("icon", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Icon
        {
            get => icon;
            set => icon = value;
        }

        /// <summary>
        /// The notification's icon color, expressed in #rrggbb format.
        /// 
        /// The notification's icon color, expressed in #rrggbb format
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("color", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Color
        {
            get => color;
            set => color = value;
        }

        /// <summary>
        /// The sound to play when the device receives the notification.
        /// 
        /// Supports "default" or the filename of a sound resource bundled in the app.
        /// Sound files must reside in /res/raw/.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("sound", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Sound
        {
            get => sound;
            set => sound = value;
        }

        /// <summary>
        /// Identifier used to replace existing notifications in the notification drawer.
        /// 
        /// If not specified, each request creates a new notification.
        /// 
        /// If specified and a notification with the same tag is already being shown, the
        /// new notification replaces the existing one in the notification drawer.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("tag", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Tag
        {
            get => tag;
            // Assigning null removes the tag, so the next notification no longer replaces an
            // earlier one.
            set => tag = value;
        }

        /// <summary>
        /// The action associated with a user click on the notification.
        /// 
        /// If specified, an activity with a matching Intent Filter is launched when a user
        /// clicks on the notification.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("click_action", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ClickAction
        {
            get => click_action;
            set => click_action = value;
        }

        /// <summary>
        /// The key to the body string in the app's string resources to use to localize the
        /// body text to the user's current localization.
        ///
        /// for more information, see String Resources.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("body_loc_key", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string BodyLocalizedKey
        {
            get => body_loc_key;
            set => body_loc_key = value;
        }

        /// <summary>
        /// Variable string values to be used in place of the format specifiers in
        /// body_loc_key to use to localize the body text to the user's current
        /// localization.
        ///
        /// for more information, see String Resources.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("body_loc_args", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string[] BodyLocalizedArgs
        {
            // Returns the stored array itself, not a copy, so editing the returned array changes
            // what this notification serializes.
            get => body_loc_args;
            // Stores the caller's array by reference, so a later change to it by the caller is
            // picked up at serialization time.
            set => body_loc_args = value;
        }

        /// <summary>
        /// The key to the title string in the app's string resources to use to localize
        /// the title text to the user's current localization.
        ///
        /// for more information, see String Resources.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("title_loc_key", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TitleLocalizedKey
        {
            get => title_loc_key;
            set => title_loc_key = value;
        }

        /// <summary>
        /// Variable string values to be used in place of the format specifiers in
        /// title_loc_key to use to localize the title text to the user's current
        /// localization.
        ///
        /// for more information, see String Resources.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("title_loc_args", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string[] TitleLocalizedArgs
        {
            get => title_loc_args;
            set => title_loc_args = value;
        }

        /// <summary>
        /// The notification's channel ID.
        /// 
        /// The notification's channel ID
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("channel_id", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ChannelId
        {
            get => channel_id;
            set => channel_id = value;
        }

        /// <summary>
        /// Sets the "ticker" text, which is sent to accessibility services.
        /// 
        /// This text value. Updating accessibility services since Android API level 21
        /// (Android 5.0 / Lollipop).
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("ticker", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Ticker
        {
            get => ticker;
            set => ticker = value;
        }

        /// <summary>
        /// When set to false or unset, the notification is automatically dismissed when
        /// the user clicks it in the nitification drawer.
        /// 
        /// When set to true, the notification persists even when the user clicks it.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("sticky", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool Sticky
        {
            get => sticky;
            // Setting false clears the flag and also removes it from the output entirely.
            set => sticky = value;
        }

        /// <summary>
        /// Set the time that the event in the notification occurred.
        ///
        /// Notifications in the panel are sorted by this time.
        /// 
        /// string (Timestamp format)
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("event_time", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string EventTime
        {
            get => event_time;
            set => event_time = value;
        }

        /// <summary>
        /// Only display this notification on devices conencted with a Wear OS device.  If
        /// unset or set to false, the notification is not bridged to any other paired
        /// devices.
        ///
        /// See Check for an existing Wear OS companion.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("local_only", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool LocalOnly
        {
            get => local_only;
            set => local_only = value;
        }

        /// <summary>
        /// Sets the relative priority for this notification.
        ///
        /// Low-priority notifications might be hidden from the user in certain situations.
        ///
        /// Note this priority differs from AndroidMessagePriority. This priority is
        /// processed by the client after the message has been delivered. Whereas
        /// AndroidMessagePriority is an FCM concept that controls when the message is
        /// delivered.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("notification_priority", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public NotificationPriority NotificationPriority
        {
            get => notification_priority;
            // Accepts any value of the enum type, including cast integers; no range check is made.
            set => notification_priority = value;
        }

        /// <summary>
        /// If set to true, use the Android framework's default sound for the notification.
        ///
        /// Default values are
        /// specified in
        ///
        ///https://developer.android.com/guide/topics/resources/available-resources
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("default_sound", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool DefaultSound
        {
            get => default_sound;
            set => default_sound = value;
        }

        /// <summary>
        /// If set to true, use the Android framework's default vibration pattern for the
        /// notification. Default values are specified in https://developer.android.com/guide/topics/resources/available-resources.
        ///
        /// If default_vibrate_timings is set to true and vibrate_timings is also set, the
        /// default value is used instead of the user-specified vibrate_timings.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("default_vibrate_timings", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool DefaultVibrateTimings
        {
            get => default_vibrate_timings;
            set => default_vibrate_timings = value;
        }

        /// <summary>
        /// If set to true, use the Android framework's default LED light settings for the
        /// notification. Default values are specified in
        ///
        /// https://developer.android.com/guide/topics/resources/available-resources.
        ///
        /// If default_light_settings is set to true and light_settings is also set, the
        /// user-specified light_settings is used instead of the default value.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("default_light_settings", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool DefaultLightSettings
        {
            // Reads back exactly what was set, even when light_settings is also present.
            get => default_light_settings;
            set => default_light_settings = value;
        }

        /// <summary>
        /// Set the vibration pattern to use.  Pass in an array of milliseconds to turn the
        /// vibrator on or off. The first value indicates the duration to wait before
        /// turning the vibrator on. The next value indicates the duration to keep the
        /// vibrator on. Subsequent values alternate between duration to turn the vibrator
        /// off and to turn the vibrator on.
        ///
        /// If vibrate_timings is set and default_vibrate_timings is set to true, the
        /// default value is used instead of the user-specified vibrate_timings.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("vibrate_timings", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string[] VibrateTimings
        {
            get => vibrate_timings;
            // Held by reference like the other arrays; assigning null drops vibrate_timings from
            // the JSON.
            set => vibrate_timings = value;
        }

        /// <summary>
        /// Sets whether or not this notification is relevant to the user or not.
        ///
        /// Sensitive information is hidden from any UI or clipped for metrics.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("visibility", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public Visibility Visibility { get => visibility; set => visibility = value; }

        /// <summary>
        /// Sets the number of items this notification represents.
        ///
        /// May be displayed as a badge count for Launchers that support badging.  See
        /// NotificationBadge. For example, this might be useful if you're using just one notification to
        /// represent multiple new messages but you want the count here to represent the
        /// number of total new messages.  If zero or unspecified,
        /// systems that support badging use the default, which is to increment a number
        /// displayed on the long-press menu each time a new notification arrives.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("notification_count", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int NotificationCount { get => notification_count; set => notification_count = value; }

        /// <summary>
        /// Supplies the vavlues for the LED light color and timing.
        ///
        /// Values adhere to:
        ///
        /// https://developer.android.com/guide/topics/resources/available-resources
        ///
        /// Supersedes any value set in AndroidConfig.
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("light_settings", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public LightSettings LightSettings { get => light_settings; set => light_settings = value; }

        /// <summary>
        /// Sets the URL to an image that is downloaded on the device and displayed in the
        /// notification.
        ///
        /// Start HTTPS URL to an image in Google Cloud Storage
        /// where you've granted read access to FCM.  
        ///
        /// Image dimensions should be:
        /// - maximum aspect ratio of 4:3, i.e. 1600:1200 and 800:600.
        /// - file size not exceeding 1MB
        ///
        /// Images must use one of these file extensions (PNG, JPEG,
        /// BMP, TIFF GIF).
        /// 
        /// Optional
        /// </summary>
        [JsonProperty("image", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Image { get => image; set => image = value; }
    }
}
