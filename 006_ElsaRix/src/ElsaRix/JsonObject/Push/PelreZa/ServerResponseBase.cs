using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.PelreZa
{
    /// <summary>
    /// Message types of the push server's JSON messages.
    /// </summary>
    public static class ServerMessageType
    {
        public const string TAP_AUTH_PUSH_REQUEST = "TAP_AUTH_PUSH_REQUEST";
        public const string SEND_PUSH_MESSAGE = "SEND_PUSH_MESSAGE";
    }

    /// <summary>
    /// Common part of the push server's replies: the message type and, on failure, an error text
    /// and code (code 0 and no text on success).
    /// </summary>
    public class ServerResponseBase<T> : JsonObject<T> where T : class
    {
        [JsonProperty("type")]
        public string MessageType { get; set; }

        [JsonProperty("errorMessage", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; }

        [JsonProperty("errorCode")]
        public short ErrorCode { get; set; }

        protected static TR Create<TR>(string messageType, string errorMessage, short errorCode)
            where TR : ServerResponseBase<T>, new()
        {
            return new TR { MessageType = messageType, ErrorMessage = errorMessage, ErrorCode = errorCode };
        }
    }

    /// <summary>
    /// Per-token entry of a SendPushMessageResponse.
    /// </summary>
    public class PushTokenStatus : JsonObject<PushTokenStatus>
    {
    }
}
