/*
 * OTP and authenticator token types whose explicit values cover 0 through 25 with no gaps. They
 * are declared in groups by family (standard, OCRA, Matrix, FIDO, dynamic CVC, offline, FIDO2)
 * rather than in numeric order. A new member needs an unused number, because a reused value would
 * alias an existing type. FIDO_20 and FIDO2 are marked Obsolete, so code that names them compiles
 * with a warning pointing to FIDO2_UV.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Specifies OTP/authentication token types.
    /// </summary>
    public enum OTPTypesEnum
    {
        // Time-Based Standard OTP (0-2, 14-15, 18-19)
        [Description("Event-Based")]
        Event = 0,

        [Description("Time-Based")]
        Time = 1,

        [Description("Time+Password")]
        TimeAndPasssword = 2,

        /// <summary>
        /// Event256 takes 14, not a value next to Event at 0, so a family can't be found by numeric
        /// range; compare members directly.
        /// </summary>
        [Description("256-Bit Event-Based")]
        Event256 = 14,

        [Description("256-Bit Time-Based")]
        Time256 = 15,

        [Description("512-Bit Event-Based")]
        Event512 = 18,

        [Description("512-Bit Time-Based")]
        Time512 = 19,

        // OCRA (Challenge-Response) (3-6)
        [Description("OCRA")]
        OCRA = 3,

        [Description("OCRA+PIN")]
        OCRAAndPIN = 4,

        [Description("OCRA-HiSense")]
        OCRAHiSense = 5,

        [Description("OCRA-HiSense+PIN")]
        OCRAHiSenseAndPIN = 6,

        // Matrix (7)
        [Description("Matrix")]
        Matrix = 7,

        // FIDO 1.x (8-9)
        [Description("FIDO-U2F")]
        FIDOU2F = 8,

        [Description("FIDO-UAF")]
        FIDOUAF = 9,

        // Dynamic CVC/QR (10-12, 16-17, 20-21)
        [Description("D-CVC Event-Based QR")]
        DynamicCvcEvent = 10,

        [Description("D-CVC Time-Based QR")]
        DynamicCvcTime = 11,

        /// <summary>
        /// Dynamic CVC types occupy 10 to 12, 16 to 17 and 20 to 21, interleaved with the standard
        /// 256 and 512 variants.
        /// </summary>
        [Description("D-CVC Time+Password")]
        DynamicCvcTimeAndPasssword = 12,

        [Description("D-CVC 256 Event-Based")]
        DynamicCvcEvent256 = 16,

        [Description("D-CVC 256 Time-Based")]
        DynamicCvcTime256 = 17,

        [Description("D-CVC 512 Event-Based")]
        DynamicCvcEvent512 = 20,

        [Description("D-CVC 512 Time-Based")]
        DynamicCvcTime512 = 21,

        // Offline (22)
        [Description("Offline OTP")]
        OffLine = 22,

        // FIDO_20 (13) - Deprecated, use FIDO2_UV
        [Description("FIDO2 UV (Deprecated)")]
        [System.Obsolete("Deprecated. Use FIDO2_UV (24) instead.")]
        FIDO_20 = 13,

        // FIDO2 (23) - Deprecated, use FIDO2_UV
        [Description("FIDO2 (Deprecated)")]
        [System.Obsolete("Deprecated. Use FIDO2_UV (24) instead.")]
        FIDO2 = 23,

        // FIDO2 UV - Primary FIDO2 type
        [Description("FIDO2-UV")]
        FIDO2_UV = 24,

        // FIDO2 2FA
        [Description("FIDO2-2FA")]
        FIDO2_2FA = 25
    }
}
