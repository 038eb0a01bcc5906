/*
 * 2FA enforcement choice; None is -1, so the zero default means Require2FA.
 */
namespace DalveVan.Enums
{
    public enum SecureSSOEnforcementOptionsEnum
    {
        None = -1,

        Require2FA = 0,

        Use2FAIfAvailable = 1,

        Use2FASilent = 2
    }
}
