/*
 * Leap warning states with display Descriptions, implicitly numbered 0 to 3 in declared order.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum LeapIndicatorEnum
    {
        [Description("No-Warning")]
        NoWarning,

        [Description("Last-Minute-61")]
        LastMinute61,

        [Description("Last-Minute-59")]
        LastMinute59,

        [Description("Alarm")]
        Alarm
    }
}
