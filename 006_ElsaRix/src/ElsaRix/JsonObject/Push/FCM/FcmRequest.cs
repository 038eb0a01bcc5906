/*
 * Wraps an FcmMessage in the outer object the FCM send endpoint expects, together with an optional
 * validate_only flag.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using System;

namespace ElsaRix.JsonObject.Push.FCM
{
    /*
    {
      "validate_only": true,
      "message":
      {
        object (FcmMessage)
      }
    }
    */
    
    internal class FcmRequest : JsonObject<FcmRequest>
    {
        /// <summary>
        /// False is the default and is omitted, so a normal send carries only "message"; FcmSend
        /// never sets this flag.
        /// </summary>
        private bool validate_only;
        private FcmMessage message;

        [JsonProperty("validate_only", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool ValidateOnly
        {
            get => validate_only;
            set => validate_only = value;
        }

        [JsonProperty("message", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public FcmMessage Message
        {
            get => message;
            set => message = value;
        }

        public FcmRequest(FcmMessage message)
        {
            // A request without a message is rejected at construction.
            this.message = message ?? throw new ArgumentNullException(nameof(message));
        }
    }
}
