/*
 * Picks Local or Remote spooling; None is the zero default value.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum EventSpoolerOptionsEnum
    {
        None,

        [Description("Local")]
        Local,

        [Description("Remote")]
        Remote
    }
}
