/*
 * Stores the push request for JSON serialization and, when it is given a parsed JSON object whose
 * type matches the tap auth push request type (case-insensitively), fills in that object's missing
 * timing fields in place. A missing timeout becomes 60 seconds, a missing creation time becomes
 * the current Unix time, a string creation time becomes a number, and a missing expiry is creation
 * plus timeout.
 */
using ElsaRix.JSON;
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using FluentValidation;

namespace ElsaRix.JsonObject.Push.PelreZa
{
    public class SendPushMessagePayload : JsonObject<SendPushMessagePayload>
    {
        private dynamic pushRequest;
        [JsonProperty("pushRequest")]
        /// <summary>
        /// This denotes the request we want to send to the device
        /// </summary>
        public dynamic PushRequest
        {
            get
            {
                return pushRequest;
            }
            set
            {
                pushRequest = value;
                // Dynamic lookup on a JObject yields null for an absent property, so requests
                // without a type are stored unchanged.
                if (pushRequest != null && pushRequest is Newtonsoft.Json.Linq.JObject && pushRequest.type != null)
                {
                    string messageType = pushRequest.type.ToString();
                    if (ServerMessageType.TAP_AUTH_PUSH_REQUEST.Equals(messageType, StringComparison.OrdinalIgnoreCase))
                    {
                        if (pushRequest.timeoutSeconds == null)
                        {
                            pushRequest["timeoutSeconds"] = 60;
                        }
                        if (pushRequest.createdTimestamp == null)
                        {
                            // Whole seconds since the Unix epoch, truncated by the cast.
                            pushRequest["createdTimestamp"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
                        }
                        else if (pushRequest.createdTimestamp.Type == Newtonsoft.Json.Linq.JTokenType.String)
                        {
                            pushRequest["createdTimestamp"] = Convert.ToInt64(pushRequest.createdTimestamp);
                        }

                        if (pushRequest.expiresTimestamp == null)
                        {
                            long timeoutSeconds = Convert.ToInt64(pushRequest.timeoutSeconds);
                            long createdTimestamp = Convert.ToInt64(pushRequest.createdTimestamp);
                            // Both operands exist after the defaults above; a timeout of 60 and a
                            // creation time of 1000 give 1060.
                            pushRequest["expiresTimestamp"] = timeoutSeconds + createdTimestamp;

                        }
                    }

                }
            }
        }
    }
}
