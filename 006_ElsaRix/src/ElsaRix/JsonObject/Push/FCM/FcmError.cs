using Newtonsoft.Json;
using ElsaRix.JSON;
using System.Collections.Generic;

/// <summary>
/// The ErrorInfo reason property is updated to include [FIREBASE_SERVICE_DISABLED].
/// 
/// Reference: https://firebase.google.com/docs/projects/iam/permissions
/// 
/// The contents of this file were auto-generated on Wed, Mar 24, 2021 7:26:52 PM
/// by http://json2csharp.com. It has since been modified.
/// </summary>
namespace ElsaRix.JsonObject.Push.FCM
{
    /*
    {
       "code": 0,
       "message": "",
       "status": "",
       "details": [
         {
           "@type": ""
         }
       ]
     }
     */
    public class FcmError : JsonObject<FcmError>
    {
        /// <summary>
        /// The status code, which should be an enum value of google.rpc.Code.
        /// </summary>
        [JsonProperty("code", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int Code { get; set; }
        
        /// <summary>
        /// A developer-facing error message, which should be in English. Any
        /// user-facing error message should be localized and sent in the
        /// google.rpc.Status.details field, or localized by the client.
        /// </summary>
        [JsonProperty("message", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Message { get; set; }
        
        /// <summary>
        /// The status code, which should be an enum value of google.rpc.Code.
        /// </summary>
        [JsonProperty("status", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Status { get; set; }
        
        /// <summary>
        /// A list of messages that carry the error details. There is a common set
        /// of message types for APIs to use.
        /// </summary>
        [JsonProperty("details", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<FcmErrorDetail> DetailList { get; set; }
    }
}
