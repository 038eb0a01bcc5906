using System;

namespace ElnoLia.TwilioServer
{
    [Flags]
    public enum NotUsedEvents
    {
        /// <summary>
        /// Some event was added
        /// </summary>
        NotUsedAdded = 0x0,
        /// <summary>
        /// Some event was updated
        /// </summary>
        NotUsedUpdated = 0x1,
        /// <summary>
        /// Some event was deleted
        /// </summary>
        NotUsedDeleted = 0x2,

        NotUsed2Added = 0x4,
        NotUsed2Updated = 0x8,
        NotUsed2Deleted = 0x10,
    }
}
