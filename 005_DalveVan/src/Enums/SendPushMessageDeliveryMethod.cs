/*
 * Push message delivery modes with gaps: the values are 0, 2, 4 and 5, so 1 and 3 name no member.
 */
using System.ComponentModel;

namespace DalveVan.Enums
{
    public enum SendPushMessageDeliveryMethod
    {
        [Description("Push-SMS-Question")]
        PushSmsQuestion,// = 0,

        [Description("App-Question")] //Deprecated
        PushAppQuestion = 2,

        [Description("Push-Voice")]
        PushVoice = 4,

        [Description("Push-Passkey-Expected")]
        PushPasskeyExpected = 5
    }
}
