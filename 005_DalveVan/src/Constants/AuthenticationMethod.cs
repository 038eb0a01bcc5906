/*
 * Ways a login can authenticate, numbered from None (0) to 11, including FIDO and passwordless
 * variants.
 */
namespace DalveVan.Constants
{
    public enum AuthenticationMethod
    {
        None = 0,
        Push = 1,
        SmsOtp = 2,
        TempOtp = 3,
        Otp = 4,
        BypassMFA = 5,
        U2F = 6,
        UAF = 7,
        FIDO2_2FA = 8,
        Credentials = 9,
        PasswordlessFido = 10,
        PasswordlessPush = 11
    }
}
