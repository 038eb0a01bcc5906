using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.FIDO.V2
{
/*
{
	"fidoType": "string"
}
*/
    public class AssertionOptionsRequest : JsonObject<AssertionOptionsRequest>
    {
        /// <summary>
        /// FIDO protocol
        /// </summary>
        public string FidoType { get; set; }
    }
}
