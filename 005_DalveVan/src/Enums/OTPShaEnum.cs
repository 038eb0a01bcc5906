/*
 * Hash choice for OTP: Sha1 is 0, Sha256 1, Sha512 2.
 */
namespace DalveVan.Enums
{
    public enum OTPShaEnum
    {
        //0
        Sha1,

        //1
        Sha256,

        //2
        Sha512
    }
}
