using System;

namespace ElnoLia.TwilioServer
{
    /// <summary>
    /// These are the option flags an SMS message that arrived at our service can have.
    /// </summary>
    [Flags]
    public enum SMSMessageFlags
    {
        NotUsed = 0,
        Inbound = (1 << 0),
        Reply = (1 << 1),
        Outbound = (1 << 2)
    }
}
