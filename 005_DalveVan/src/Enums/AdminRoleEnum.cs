/*
 * Administrator roles 0 to 4; AAO shares HelpDeskManager's value 4, None is 20 and All is 99.
 */
namespace DalveVan.Enums
{
    public enum AdminRoleEnum
    {
        SuperAdministrator = 0,
        Administrator = 1,
        UserManager = 2,
        HelpDeskSupport = 3,
        HelpDeskManager = 4,
        AAO = HelpDeskManager,
        None = 20,
        All = 99
    }
}
