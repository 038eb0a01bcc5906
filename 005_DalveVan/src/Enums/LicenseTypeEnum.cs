/*
 * License kinds: Full is 0, Trial 1, and unlicensed CommunityEdition 2.
 */
using System.ComponentModel;

namespace DalveVan.Enums
{
    public enum LicenseTypeEnum
    {
        [Description("Full License")]
        Full,

        [Description("Trial License")]
        Trial,

        [Description("Community Edition - No License")]
        CommunityEdition
    }
}
