/*
 * Response outcomes: 0 and 1 are accepted with allow or deny, and 2 is a denial from an error.
 */
using System.ComponentModel;

namespace DalveVan.Enums
{
    public enum ResponseCodesEnum
    {
        [Description("ACCEPTED-Allow")]
        AcceptedAllow = 0,

        [Description("ACCEPTED-Deny")]
        AcceptedDeny = 1,

        [Description("DENY-Error")]
        DenyError = 2
    }
}
