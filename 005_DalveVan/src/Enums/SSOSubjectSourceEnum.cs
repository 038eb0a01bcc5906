/*
 * Subject source for SSO, with lower-case member names; email is 0.
 */
namespace DalveVan.Enums
{
    public enum SSOSubjectSourceEnum
    {
        email = 0,

        username = 1,

        userssoname = 2,

        persistent = 3,

        transient = 4
    }
}
