using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using DalveVan.Database;
using System.Security.Cryptography.X509Certificates;
using BouncyCastle = Org.BouncyCastle.Crypto;

using DalveVan.Enums;
using DalveVan.Extensions;

namespace DalveVan
{
    public partial class AuthServerApi
    {

        /// <summary>
        /// Returns false with msg set on the first failed check, true only when origin, challenge
        /// and typ all pass. msg is left unchanged on success. Malformed base64 or JSON is not
        /// caught here and throws.
        /// </summary>
        private static bool ValidateClientData(Connection conn, int partnerId, bool enrollRequest, string b64ClientData, string appId, string challenge, ref string msg)
        {
            /*
                The origin in the client data returned from the device does not have to match the appId.
                The appId is specified by the client; the origin is that of the client forwarding messages
                between device and server. To validate appId against the origin, the facets registered
                for the appId are checked as well.
            */

            var jConfiguration = JsonConvert.DeserializeObject<dynamic>(Encoding.UTF8.GetString(b64ClientData.FromBase64ForUrl()));

            if (jConfiguration["origin"] == null)
            {
                msg = "missing origin";
                return false;
            }

            if (String.IsNullOrEmpty(jConfiguration["origin"].ToString()))
            {
                msg = "empty origin";
                return false;
            }

            string origin = ((string)(jConfiguration["origin"].ToString().Trim()));

            appId = appId.Trim();
            string cmpValue;
            cmpValue = origin;
            // The comparison is ordinal and case-sensitive after trimming both sides. When origin
            // differs from appId, the facet lookup on the database connection is the only
            // remaining way to accept it.
            if (!appId.Equals(cmpValue))
            {
                if (!IsOriginValidFacet(conn, partnerId, appId, cmpValue))
                {
                    // can't throw exceptions because it will block the reply to the client and script writes "InvalidStateError: The pending XHR operation has been canceled due to a page reload or navigation event."
                    msg = $"origin mismatch. appId=({appId}) clientDataAppId=({cmpValue}) partnerId={partnerId}";
                    return false;
                }
            }

            // Same message as the empty case below, so callers can't tell a missing challenge from
            // an empty one.
            if (jConfiguration["challenge"] == null)
            {
                msg = "empty challenge";
                return false;
            }

            if (string.IsNullOrEmpty(jConfiguration["challenge"].ToString()))
            {
                msg = "empty challenge";
                return false;
            }

            // A null or empty expected challenge always fails, so a missing server value can never
            // match a missing client value. The client value is compared untrimmed.
            if (string.IsNullOrEmpty(challenge) || !string.Equals(jConfiguration["challenge"].ToString(), challenge, StringComparison.Ordinal))
            {
                msg = "challenge mismatch";
                return false;
            }
            // enroll finish = navigator.id.finishEnrollment 
            // auth finish = navigator.id.getAssertion
            if (jConfiguration["typ"] == null)
            {
                msg = "typ missing";
                return false;
            }

            if (String.IsNullOrEmpty(jConfiguration["typ"].ToString()))
            {
                msg = "empty typ";
                return false;
            }

            // enrollRequest alone selects which single typ value is accepted. A valid enrollment
            // response sent to the sign-in path fails here, and the reverse fails too.
            if (enrollRequest)
            {
                if (!jConfiguration["typ"].ToString().Equals("navigator.id.finishEnrollment"))
                {
                    msg = String.Format("invalid typ: {0}", jConfiguration["typ"].ToString());
                    return false;
                }
            }
            else
            {   // auth request
                if (!jConfiguration["typ"].ToString().Equals("navigator.id.getAssertion"))
                {
                    msg = String.Format("invalid typ: {0}", jConfiguration["typ"].ToString());
                    return false;
                }
            }

            return true;
        }

    }
}
