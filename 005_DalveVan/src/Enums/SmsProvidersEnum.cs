/*
 * SMS providers: None is -1, CellTrust 0, Twilio 2; value 1 names no member.
 */
using System.ComponentModel;

namespace DalveVan.Enums
{
    public enum SmsProvidersEnum
    {
        [Description("None")]
        None = -1,

        [Description("Cell-Trust")]
        CellTrust = 0,

        [Description("Twilio")]
        Twilio = 2
    }
}
