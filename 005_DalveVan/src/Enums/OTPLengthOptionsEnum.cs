using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Values are explicit, so reordering does not change stored numbers.
    /// </summary>
    public enum OTPLengthOptionsEnum
    {
        // Physical and Hardware Tokens
        [Description("OTP-Devices")]
        OTPDevices = 0,

        // Software Tokens (Mobile Apps)
        [Description("Google-Auth-Devices")]
        GoogleAuthDevices = 1,

        /// <summary>
        /// Mobile app device group alongside GoogleAuthDevices.
        /// </summary>
        [Description("Nymi-Auth-Devices")]
        NymiAuthDevices = 2,

        // FIDO Devices (Any FIDO Version)
        [Description("FIDO-Devices")]
        FIDODevices = 3,

        // Special Device Types
        [Description("DCvc")]
        DCvc = 4,

        /// <summary>
        /// Description text differs from the member name; lookups by description use it.
        /// </summary>
        [Description("SPS-Devices")]
        SyleLioTreoDevices = 5,

        // Universal Options (Work with ALL Device Types)
        [Description("Any-Device")]
        AnyDevice = 6,

        /// <summary>
        /// Value 7 is listed after AnyDevice but stays distinct from it.
        /// </summary>
        [Description("Desktop-Auth")]
        DesktopAuthenticator = 7,
        All = 8
    }
}
