/*
 * Device activation delivery: Sms is 0, Email is 1.
 */
using System.ComponentModel;

namespace DalveVan.Enums
{
    public enum SendDeviceActivationMethodsEnum
    {
        [Description("SMS")]
        Sms,// = 0,

        [Description("Email")]
        Email,// = 1
    }
}
