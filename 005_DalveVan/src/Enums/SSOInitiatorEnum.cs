/*
 * Which side starts SSO: SP is 0 and IdP 1.
 */
namespace DalveVan.Enums
{
    public enum SSOInitiatorEnum
    {
        SP = 0,

        IdP = 1
    }
}
