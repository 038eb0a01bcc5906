/*
 * Signals that a required value was not supplied, and returns a fixed fallback HelpLink when none
 * was set.
 */
using System;

namespace ElnoLia.TwilioServer
{
    public class RequiredFieldMissingException : ApplicationException
    {
        public RequiredFieldMissingException(string message)
            : base(message) { }

        public RequiredFieldMissingException(string message, Exception inner)
            : base(message, inner) { }

        public override string HelpLink
        {
            get
            {
                // Null and empty both count as unset, so assigning "" brings the fallback back.
                if (!string.IsNullOrEmpty(base.HelpLink))
                    return base.HelpLink;
                else
                    return "http://twilioserver.codeplex.com";
            }
            set
            {
                base.HelpLink = value;
            }
        }
    }
}
