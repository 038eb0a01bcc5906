/*
 * Carries out the policy data lookups by creating a new database interface object for each call
 * and passing the connection and ids through unchanged. It keeps no state, so one instance can
 * serve any number of calls. FederationPolicyDecision uses it when no provider is supplied.
 */
using System.Data;
using DalveVan.Database;
using DalveVan.Policies.Interfaces;

namespace DalveVan.Policies.Providers
{
    /// <summary>
    /// Default data provider that delegates to real database operations.
    /// </summary>
    public class DefaultPolicyDataProvider : IPolicyDataProvider, IPartnerUserSsoProvider,
        IPartnerSsoAppsPoliciesProvider
    {
        public DataSet GetPartnerSsoUserAppsByPartnerIdByPartnerUseridByAppId(
            Connection conn, int partnerId, int partnerUserId, int ssoAppId)
        {
            var iface = new InterfacePartnerUserSso();
            return iface.GetPartnerSsoUserAppsByPartnerIdByPartnerUseridByAppId(conn, partnerId, partnerUserId, ssoAppId);
        }

        public TablePartnerSSOAppsPolicies GetPartnerSsoAppsPolicies(Connection conn, int policyId)
        {
            var iface = new InterfacePartnerSsoAppsPolicies();
            return iface.GetPartnerSsoAppsPolicies(conn, policyId);
        }
    }
}
