using Newtonsoft.Json;
using ElsaRix.JSON;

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
        "@type": ""
     }
    */
    public class FcmErrorDetail : JsonObject<FcmErrorDetail>
    {
        /// <summary>
        /// One message type provided by this is [ErrorInfo], which includes
        /// google.reason and is a stable API.  That means if 'PERMISSION_DENIED' is
        /// returned, then there is a value for 'google.status' element which is a reliable
        /// way to handle that error in your code.
        /// </summary>
        [JsonProperty("@type", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Type { get; set; }
    }
}
