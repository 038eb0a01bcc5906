/*
 * Carries the options a client needs to start a security-key login: a challenge, an optional
 * timeout, the relying party id, the credentials it may use and the user-verification requirement.
 * Unset parts drop out of the JSON: null strings and lists, and a timeout of 0, are not written,
 * so a response with only a challenge serializes to little more than that challenge. Each allowed
 * credential is a ServerPublicKeyCredentialDescriptor, whose constructors default its type and
 * leave transports out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElsaRix.JSON;
using ElsaRix.JSON.Type;

namespace ElsaRix.JsonObject.Push.FIDO.V2
{
    /*
    {
        "challenge": "string",
        "timeout": 0,
        "rpId": "string",
        "allowCredentials": [
            {
                "type": "string",
                "id": "string",
                "transports": [
                    "string"
                ]
            }
        ],
        "userVerification": "string",
        "status": "string",
        "errorMessage": "string"
    }
    */
    public class AssertionOptionsResponse : JsonObject<AssertionOptionsResponse>
    {
        /// <summary>
        /// Challenge that the extension must include in the WebAuthn authentication 
        /// request.
        /// </summary>
        [JsonProperty("challenge")]
        [JsonConverter(typeof(DataJsonConverter<Base64UrlData>))]
        public Base64UrlData Challenge { get; set; }
        
        /// <summary>
        /// Time in milli seconds, after this much time has elapsed,
        /// client can show FIDO operation failure message.
        /// </summary>
        [JsonProperty("timeout", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ulong Timeout { get; set; }
 
        /// <summary>
        /// Relying part identifier associated with the FIDO request if applicable.
        /// </summary>
        [JsonProperty("rpId", NullValueHandling = NullValueHandling.Ignore)]
        public string RelyingPartyId { get; set; }
        
        /// <summary>
        /// The WebAuthn credential Ids associated with this user account and offered to
        /// the client WebAuthn platform.  If not specified, autofill may be offered to
        /// the user and if autofill is used, the user will still need to touch their
        /// authenticator.
        /// </summary>
        [JsonProperty("allowCredentials", NullValueHandling = NullValueHandling.Ignore)]
        public List<ServerPublicKeyCredentialDescriptor> AllowCredentials { get; set; }
        
        /// <summary>
        /// The relying party's requirements for user verification for the get() operation.
        /// See type UserVerificationRequirement of the WebAuthn specification for more
        /// information on the possible values.
        /// </summary>
        [JsonProperty("userVerification", NullValueHandling = NullValueHandling.Ignore)]
        public string UserVerificationRequirement { get; set; }
    }

    /*
    {
        "type": "string",
        "id": "string",
        "transports": [
            "string"
        ]
    }
    */
    public class ServerPublicKeyCredentialDescriptor
    {
        /// <summary>
        /// Every constructor except the parameterless one sets this. The two id-only constructors
        /// fix it to "public-key", and the others store the caller's value without any check.
        /// </summary>
        [JsonProperty("type")]
        public string PublicKeyCredentialType { get; set; }
        
        /// <summary>
        /// The credential id is converted to and from JSON by
        /// DataJsonConverter&lt;Base64UrlData&gt;, the same converter the response's challenge
        /// uses.
        /// </summary>
        [JsonProperty("id")]
        [JsonConverter(typeof(DataJsonConverter<Base64UrlData>))]
        public Base64UrlData Id { get; set; }
        
        /// <summary>
        /// An OPTIONAL member transports is suited for situations where an authenticator
        /// of one client platform is made available using a different client platform to
        /// the Relying Party. For example, if an authenticator structures its
        /// authenticatorGetAssertion method responses according to the
        /// [CTAP2-canonical-cbor-encoding-form], then it can still be used with any client
        /// platform (user agent) that embeds or otherwise emulates the role of a CTAP2
        /// client platform, like WebAuthn user agents do,
        /// </summary>
        [JsonProperty("transports", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Transports { get; set; }

        /// <summary>
        /// Wraps the string id in a new Base64UrlData and fixes the type to "public-key", the
        /// WebAuthn credential type.
        /// </summary>
        public ServerPublicKeyCredentialDescriptor(string id) : base()
        {
            PublicKeyCredentialType = "public-key";
            Id = new Base64UrlData(id);
            // Null keeps "transports" out of the JSON because of NullValueHandling.Ignore, so the
            // client gets no transport hint.
            Transports = null;
        }
        
        /// <summary>
        /// Applies the same defaults as the string form, for an id already held as Base64UrlData;
        /// the id is stored without conversion.
        /// </summary>
        public ServerPublicKeyCredentialDescriptor(Base64UrlData id) : base()
        {
            PublicKeyCredentialType = "public-key";
            Id = id;
            Transports = null;
        }
        
        /// <summary>
        /// Lets the caller choose the credential type; a null type is stored as is.
        /// </summary>
        public ServerPublicKeyCredentialDescriptor(string type, Base64UrlData id) : base()
        {
            PublicKeyCredentialType = type;
            Id = id;
            Transports = null;
        }
        
        /// <summary>
        /// This is the only constructor that sets transports. The list is kept by reference, so
        /// later edits to it change what gets serialized.
        /// </summary>
        public ServerPublicKeyCredentialDescriptor(string type, Base64UrlData id,
            List<string> transports) : base()
        {
            PublicKeyCredentialType = type;
            Id = id;
            Transports = transports;
        }

        /// <summary>
        /// Json.NET uses this public parameterless constructor when reading JSON. Every member
        /// stays null until the matching JSON properties are set.
        /// </summary>
        public ServerPublicKeyCredentialDescriptor()
        {
        }
    }
}
