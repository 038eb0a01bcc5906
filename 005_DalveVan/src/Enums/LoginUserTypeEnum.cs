/*
 * Login identity kind: LoginByUser is 0, and LoginByEmail is implicitly 1.
 */
namespace DalveVan.Enums 
{
    public enum LoginUserTypeEnum 
    {
        [System.ComponentModel.Description("LoginByUser")]
        LoginByUser = 0,

        [System.ComponentModel.Description("LoginByEmail")]
        LoginByEmail
    }
}
