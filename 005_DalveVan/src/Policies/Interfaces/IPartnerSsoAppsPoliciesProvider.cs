/*
 * Contract for looking up SSO app policies by policy id on a given connection.
 */
using DalveVan.Database;


namespace DalveVan.Policies.Interfaces
{
    public interface IPartnerSsoAppsPoliciesProvider
    {
        TablePartnerSSOAppsPolicies GetPartnerSsoAppsPolicies(Connection conn, int policyId);
    }
}
