/*
 * Stratum categories with display Descriptions, implicitly 0 to 3; the zero default is
 * Unspecified.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum StratumEnum
    {
        [Description("Unspecified")]
        Unspecified,

        [Description("Primary-References")]
        PrimaryReference,

        [Description("Secondary-References")]
        SecondaryReference,

        [Description("Reserved")]
        Reserved
    }
}
