/*
 * Job lifecycle states, each with a display Description, implicitly numbered from New at 0 to
 * Failure at 4.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum JobStatusEnum
    {
        [Description("New")]
        New,

        [Description("In-progress")]
        InProgress,

        [Description("Success")]
        Success,

        [Description("Success-w/Warnings")]
        SuccessWithWarnings,

        [Description("Failure")]
        Failure
    }
}
