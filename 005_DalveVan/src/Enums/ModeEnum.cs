/*
 * Association modes with display Descriptions, implicitly numbered 0 to 5; Unknown is last at 5,
 * so the zero default is SymmetricActive, not Unknown.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum ModeEnum
    {
        [Description("Symmetric-Active")]
        SymmetricActive,

        [Description("Symmetric-passive")]
        SymmetricPassive,

        [Description("Client-Mode")]
        Client,

        [Description("Server-Mode")]
        Server,

        [Description("Broadcast-Mode")]
        Broadcast,

        [Description("Unknown")]
        Unknown
    }
}
