/*
 * Flat record of one event log entry, serialized with camelCase JSON names. The full constructor
 * normalizes its inputs so that records carry no null strings and always have a uniform UTC
 * timestamp. The empty constructor leaves everything unset so properties can be filled one by one.
 */
using System;
using Newtonsoft.Json;

namespace DalveVan.Models
{
    public class EventLogRecord
    {
        /// <summary>
        /// Event time in UTC
        /// </summary>
        [JsonProperty("eventTime")]
        public string EventTime { get; set; }
        /// <summary>
        /// Tenant ID
        /// </summary>
        [JsonProperty("tenant")]
        public string Tenant { get; set; }
        /// <summary>
        /// Admin Portal Username
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }
        /// <summary>
        /// Admin Portal User's email
        /// </summary>
        [JsonProperty("userEmail")]
        public string UserEmail { get; set; }
        /// <summary>
        /// User Identiy: Username of SAML authentication request
        /// </summary>
        [JsonProperty("ssoIdentity")]
        public string SsoIdentity { get; set; }
        /// <summary>
        /// Action
        /// </summary>
        [JsonProperty("action")]
        public string Action { get; set; }
        /// <summary>
        /// Severity
        /// </summary>
        [JsonProperty("severity")]
        public string Severity { get; set; }
        /// <summary>
        /// Event Number
        /// </summary>
        [JsonProperty("eventResultCode")]
        public int EventResultCode { get; set; }
        /// <summary>
        /// Audit description
        /// </summary>
        [JsonProperty("eventDescription")]
        public string EventDescription { get; set; }
        /// <summary>
        /// IP v4
        /// </summary>
        [JsonProperty("eventIpV4")]
        public string EventIpV4 { get; set; }
        /// <summary>
        /// IP v6
        /// </summary>
        [JsonProperty("eventIpV6")]
        public string EventIpV6 { get; set; }
        /// <summary>
        /// API Key Name
        /// </summary>
        [JsonProperty("eventApiKeyName")]
        public string EventApiKeyName { get; set; }
        /// <summary>
        /// Device Name
        /// </summary>
        [JsonProperty("eventSerialNumber")]
        public string EventSerialNumber { get; set; }
        /// <summary>
        /// Authentication Method
        /// </summary>
        [JsonProperty("eventAuthenticationMethod")]
        public string EventAuthenticationMethod { get; set; }

        /// <summary>
        /// Leaves every string null and EventResultCode at 0; none of the defaults below apply on
        /// this path.
        /// </summary>
        public EventLogRecord() { }

        /// <summary>
        /// Every string parameter may be null, and the lines below replace each null with a
        /// default.
        /// </summary>
        public EventLogRecord(
            DateTime eventTime, 
            string tenant,
            string username, 
            string userEmail,
            string ssoIdentity,
            string action, 
            string severity, 
            int eventResultCode, 
            string eventDescription, 
            string eventIpV4,
            string eventIpV6, 
            string eventApiKeyName, 
            string eventSerialNumber, 
            string eventAuthenticationMethod)
        {
            // Converted to UTC before formatting, and a value of Local or Unspecified kind is
            // treated as local time. The text has the form yyyy-MM-dd HH:mm:ss.fff followed by a
            // literal Z, so milliseconds are kept.
            EventTime = eventTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff'Z'");
            Tenant = tenant ?? string.Empty;
            // A null username becomes 'None', while most other null strings become empty.
            Username = username ?? "None";
            UserEmail = userEmail ?? string.Empty;
            SsoIdentity = ssoIdentity ?? string.Empty;
            Action = action ?? string.Empty;
            Severity = severity ?? string.Empty;
            EventResultCode = eventResultCode;
            EventDescription = eventDescription ?? string.Empty;
            EventIpV4 = eventIpV4 ?? string.Empty;
            EventIpV6 = eventIpV6 ?? string.Empty;
            EventApiKeyName = eventApiKeyName ?? string.Empty;
            // Device name and authentication method fall back to 'N/A' instead of an empty string.
            EventSerialNumber = eventSerialNumber ?? "N/A";
            EventAuthenticationMethod = eventAuthenticationMethod ?? "N/A";
        }
    }
}
