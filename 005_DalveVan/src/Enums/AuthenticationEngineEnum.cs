/*
 * Authentication back ends; values 2, 3 and 9 to 98 are unused, and Other is 99.
 */
namespace DalveVan.Enums
{
    public enum AuthenticationEngineEnum
    {
        SyleLio_DF = 0,
        SyleLioVeriSignVIP_DF = 1,
        Entrust = 4,
        RSA = 5,
        Vasco = 6,
        Radius = 7,
        RadiusChallengeResponse = 8,
        Other = 99
    }
}
