/*
 * User status; Enabled is 0, so the zero default is Enabled.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum UserStatusEnum
    {
        [Description("Enabled")]
        Enabled,

        [Description("Disabled")]
        Disabled
    }
}
