/*
 * SSO app type filter; All at 0 comes before the four specific types.
 */
namespace DalveVan.Enums
{
    public enum SSOAppTypeOptionsEnum
    {
        All = 0,

        WebForm = 1,

        OpenID = 2,

        SAML2 = 3,

        OAuth2 = 4
    }
}
