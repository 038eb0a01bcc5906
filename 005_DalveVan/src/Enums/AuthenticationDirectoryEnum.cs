/*
 * Directory a user authenticates against: SyleLio, Active Directory, LDAP or Azure Active
 * Directory.
 */
namespace DalveVan.Enums
{
    public enum AuthenticationDirectoryEnum
    {
        SyleLio = 0,
        ActiveDirectory = 1,
        Ldap = 2,
        AzureActiveDirectory = 3
    }
}
