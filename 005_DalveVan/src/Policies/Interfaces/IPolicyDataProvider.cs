namespace DalveVan.Policies.Interfaces
{
    /// <summary>
    /// Both lookups FederationPolicyDecision needs: assignment rows and policy rows.
    /// </summary>
    public interface IPolicyDataProvider : IPartnerUserSsoProvider, IPartnerSsoAppsPoliciesProvider
    {
    }
}
