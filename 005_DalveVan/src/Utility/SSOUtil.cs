using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Policies;

namespace DalveVan.Utility
{
    /// <summary>
    /// SSO checks of the jobs: a user's federation policies for one SSO app, evaluated from the
    /// caller's IP address by FederationPolicyDecision.
    /// </summary>
    public class SSOUtil
    {
        public string ClientIP { get; set; }

        public bool ValidatePolicy(Connection conn, TablePartnerUser partnerUser, int ssoAppId, SSOInitiatorEnum initiator, string timeZone)
        {
            return new FederationPolicyDecision(conn, partnerUser, ssoAppId, ClientIP, timeZone)
                .Evaluate(initiator == SSOInitiatorEnum.SP ? FederationInitiator.SP : FederationInitiator.IdP);
        }
    }
}
