/*
 * SSO app kinds numbered 0 to 5, starting with SAML2.
 */
namespace DalveVan.Enums
{
    public enum SSOAppTypesEnum
    {
        SAML2 = 0,

        FormPut = 1,

        FormGet = 2,

        OAuth = 3,

        OpenID = 4,

        GenericApp = 5
    }
}
