/*
 * OTP type options for device creation, import, update and app enrollment, with explicit values 0
 * to 10; most members carry a short Description label.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum OTPTypeOptionsEnum
    {
        // Enrollment/Device Creation
        [Description("New-Device")]
        NewDevice = 0,

        // Device Import
        ImportUser = 1,

        [Description("Import-Device")]
        ImportDevice = 2,

        [Description("Update-Device")]
        UpdateDevice = 3,

        // Mobile/Desktop App Enrollment
        [Description("SPS-App")]
        SyleLioSoftMobileDevices = 4,

        [Description("Google-App")]
        GoogleSoftMobileDevices = 5,

        [Description("Nymi-App")]
        NymiSoftMobileDevices = 6,

        /// <summary>
        /// This member is 7 here but 5 in OTPLengthOptionsEnum, so casting 7 across yields
        /// DesktopAuthenticator instead.
        /// </summary>
        [Description("SPS-Token")]
        SyleLioTreoDevices = 7,

        [Description("FIDO-App")]
        FIDODevices = 8,

        [Description("Desktop-Auth")]
        DesktopAuthenticator = 9,
        /// <summary>
        /// MobileVirtualTokens, at 10, carries no Description label.
        /// </summary>
        MobileVirtualTokens = 10
    }
}
