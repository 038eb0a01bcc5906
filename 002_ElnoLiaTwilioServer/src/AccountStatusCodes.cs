/*
 * Account status values, with Unknown set apart as the only negative.
 */
namespace ElnoLia.TwilioServer
{
    public enum AccountStatusCodes
    {
        Unknown = -1,
        Active = 2,
        Suspended = 4
    }
}
