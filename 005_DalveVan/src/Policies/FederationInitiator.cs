using System.ComponentModel;


namespace DalveVan.Policies
{
    /// <summary>
    /// SP is 0 and is the default; it differs from SSOInitiatorEnum only by name.
    /// </summary>
    public enum FederationInitiator
    {
        [Description("SP")]
        SP, //service provider initiates

        [Description("IdP")]
        IdP //user initiated
    }
}
