/*
 * Builds the reply the server sends back for a push-send request. Both factories create a
 * SEND_PUSH_MESSAGE response through the shared Create helper and attach the per-token status
 * list; they differ only in the error text and code they pass.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaRix.JsonObject.Push.PelreZa
{
    public class SendPushMessageResponse : ServerResponseBase<SendPushMessageResponse>
    {
        [JsonProperty("pushTokenStatusList")]
        public List<PushTokenStatus> PushTokenStatusList { get; set; }
        
        public static SendPushMessageResponse Success(List<PushTokenStatus> pushTokenStatusList)
        {
            // A null message and code 0 mark the success case. The caller's list is attached
            // unchanged, and a null list is stored as null.
            var serverResponse = Create<SendPushMessageResponse>(
                ServerMessageType.SEND_PUSH_MESSAGE, null, 0);
            serverResponse.PushTokenStatusList = pushTokenStatusList;
            return serverResponse;
        }

        public static SendPushMessageResponse Error(string errorMessage, short errorCode, List<PushTokenStatus> pushTokenStatusList)
        {
            var serverResponse = Create<SendPushMessageResponse>(
                ServerMessageType.SEND_PUSH_MESSAGE, errorMessage, errorCode);
            serverResponse.PushTokenStatusList = pushTokenStatusList;
            return serverResponse;
        }
    }
}
