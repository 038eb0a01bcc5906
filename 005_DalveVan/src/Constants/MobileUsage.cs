/*
 * Wraps a uint flag set whose low byte holds login requirements (credentials, provisioning code)
 * and whose bits from 0x100 up hold the mobile usage methods (OATH, push yes/no, push FIDO,
 * passwordless). Query methods AND the public, mutable Flags with single flags or precomputed
 * groups. The "Only" checks use UsageBitMask to ignore the requirement bits. ToString composes a
 * readable summary from the same queries.
 */
using System;
using System.Text;

namespace DalveVan.Constants
{
    /// <summary>
    /// Mobile Usage constant that guides what permisible authentication methods are available to a mobile user account
    /// </summary>
    public sealed class MobileUsage
    {
        [Flags]
        public enum FlagsEnum : uint
        {
            None = 0x00,
            RequireCredentials = 0x1,
            RequireProvisioningCode = 0x2,

            // currently only one of OATH, Push YesNo, Push Fido and passwordless can be present, meaning only
            // one of the following flags can be enabled at a time.
            Oath = 0x100,
            PushYesNo = 0x200,
            PushFido = 0x400,
            Passwordless = 0x800,
        }
        /// <summary>
        /// Covers every bit from 0x100 upward, so ANDing with it drops RequireCredentials and
        /// RequireProvisioningCode before the "Only" tests.
        /// </summary>
        private static readonly FlagsEnum UsageBitMask = (FlagsEnum)0xFFFFFF00;
        private static readonly FlagsEnum AllAuthFlags = FlagsEnum.RequireCredentials
                                                        | FlagsEnum.RequireProvisioningCode;
        private static readonly FlagsEnum AllOathCapableFlags = FlagsEnum.Oath;
        private static readonly FlagsEnum AllPushCapableFlags = FlagsEnum.PushYesNo
                                                        | FlagsEnum.PushFido
                                                        | FlagsEnum.Passwordless;
        private static readonly FlagsEnum AllUsageFlags = FlagsEnum.Oath
                                                        | FlagsEnum.PushYesNo
                                                        | FlagsEnum.PushFido
                                                        | FlagsEnum.Passwordless;


        /// <summary>
        /// A new instance is built on each get, so changing Flags on one result does not affect
        /// later callers.
        /// </summary>
        public static MobileUsage DEFAULT_NONE
        {
            get { return new MobileUsage(); }
        }

        public MobileUsage.FlagsEnum Flags { get; set; }

        public MobileUsage()
        {
            Flags = FlagsEnum.None;
        }

        public MobileUsage(FlagsEnum flags)
        {
            Flags = flags;
        }

        /// <summary>
        /// Copies only the flag value; a null argument throws NullReferenceException.
        /// </summary>
        public MobileUsage(MobileUsage mobileUsage)
        {
            Flags = mobileUsage.Flags;
        }

        public bool IsNone()
        {
            return Flags == FlagsEnum.None;
        }

        public bool RequireCredentials()
        {
            return (Flags & FlagsEnum.RequireCredentials) != 0;
        }

        public bool RequireProvisioningCode()
        {
            return (Flags & FlagsEnum.RequireProvisioningCode) != 0;
        }

        /// <summary>
        /// True when either requirement bit is set, or both.
        /// </summary>
        public bool RequireAuthentication()
        {
            return (Flags & AllAuthFlags) != 0;
        }

        public bool HasOath()
        {
            return (Flags & FlagsEnum.Oath) != 0;
        }

        public bool HasPushYesNo()
        {
            return (Flags & FlagsEnum.PushYesNo) != 0;
        }

        public bool HasPushWithFido()
        {
            return (Flags & FlagsEnum.PushFido) != 0;
        }

        public bool HasPasswordless()
        {
            return (Flags & FlagsEnum.Passwordless) != 0;
        }

        public bool IsUsageSet()
        {
            return (Flags & AllUsageFlags) != 0;
        }

        public bool IsPushCapable()
        {
            return (Flags & AllPushCapableFlags) != 0;
        }

        /// <summary>
        /// True when no usage bit other than Oath is set, which includes having no usage bit at
        /// all. Example: 0x101 &amp; 0xFFFFFF00 = 0x100, then &amp; ~0x100 = 0, so true. Any
        /// undefined high bit such as 0x1000 makes it false.
        /// </summary>
        public bool IsOathOnly()
        {
            return ((uint)Flags & (uint)UsageBitMask & ~(uint)AllOathCapableFlags) == 0;
        }

        public bool IsPushYesNoOnly()
        {
            // Same pattern: PushYesNo|PushFido (0x600) leaves 0x400, so false.
            return ((uint)Flags & (uint)UsageBitMask & ~(uint)FlagsEnum.PushYesNo) == 0;
        }

        public bool IsPushOnly()
        {
            // Any mix of the three push flags passes; only Oath or an undefined high bit fails.
            return ((uint)Flags & (uint)UsageBitMask & ~(uint)AllPushCapableFlags) == 0;
        }

        /// <summary>
        /// Appends the set usage names in fixed order joined by " and ", then " Authentication",
        /// then " Only" for a single name, then at most one requirement suffix. Example: 0x201
        /// gives "Push Y/N Authentication Only - Require Creds", and 0x300 gives "OTP and Push Y/N
        /// Authentication".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Turns false when a name is appended after an earlier one.
            bool isOnly = true;

            if (HasOath())
            {
                sb.Append("OTP");
            }

            if (HasPushYesNo())
            {
                if (sb.Length > 0)
                {
                    isOnly = false;
                    sb.Append(" and ");
                }
                sb.Append("Push Y/N");
            }

            if (HasPushWithFido())
            {
                if (sb.Length > 0)
                {
                    isOnly = false;
                    sb.Append(" and ");
                }
                sb.Append("Push FIDO");
            }

            if (HasPasswordless())
            {
                if (sb.Length > 0)
                {
                    isOnly = false;
                    sb.Append(" and ");
                }
                sb.Append("Passwordless");
            }

            // With no usage flag set, the result is just "None" and the requirement bits are not
            // shown, e.g. 0x1 gives "None".
            if (sb.Length == 0)
            {
                sb.Append("None");
            }
            else
            {
                sb.Append(" Authentication");
                if (isOnly)
                {
                    sb.Append(" Only");
                }

                // Credentials take precedence, so when both requirement bits are set only " -
                // Require Creds" appears.
                if (RequireCredentials())
                {
                    sb.Append(" - Require Creds");
                }
                else if (RequireProvisioningCode())
                {
                    sb.Append(" - Require Code");
                }
            }

            return sb.ToString();
        }
    }
}
