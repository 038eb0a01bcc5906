/*
 * OTP delivery channel: Sms 0, Email 1, Call 2, each with a Description.
 */
using System.ComponentModel;

namespace DalveVan.Enums
{
    public enum SendOtpDeliveryMethod
    {
        [Description("SMS")]
        Sms,// = 0,

        [Description("Email")]
        Email,

        [Description("Call")]
        Call
    }
}
