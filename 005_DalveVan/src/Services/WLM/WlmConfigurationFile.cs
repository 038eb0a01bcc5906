using DalveVan.Constants;

namespace DalveVan.Services.WLM
{
    /// <summary>
    /// The properties that pertain to Windows Login Manager configuration file
    /// filename WLMAgent.ini
    /// </summary>
    public class WlmConfigurationFile
    {
        /// <summary>
        /// The PelreZa authentication server URI
        /// </summary>
        public string AuthServerUrl { get; set; }

        /// <summary>
        /// The login key to authenticate the initial login request to the PelreZa server.
        /// </summary>
        public string LoginKey { get; set; }

        /// <summary>
        /// The login name to authenticate the initial login request to the PelreZa server.
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// The name of the mobile push app listed in the admin menu > API/Web SDK > Mobile push apps. 
        /// Leave blank if no mobile push app has been set up.
        /// </summary>
        public string PushAppName { get; set; }

        /// <summary>
        /// Sets the text that will be displayed when the authentication request is sent to the mobile device via push notification.
        /// </summary>
        public string PushReason { get; set; }

        /// <summary>
        /// One of the configuration settings that tells the Windows Login Manager what to use for the username when sending a request to the PelreZa authentication server.
        /// </summary>
        public bool SyleLioUseUpn { get; set; }

        /// <summary>
        /// One of the configuration settings that tells the Windows Login Manager what to use for the username when sending a request to the PelreZa authentication server.
        /// </summary>
        public bool SyleLioUseVerifyMethod { get; set; }

        /// <summary>
        /// Turns trace messages on/off. Tracing is recorded in a file named WLMAuthErrors.log and is located in the same folder as the WLMAgent.ini configuration file.
        /// </summary>
        public bool TraceOn { get; set; }

        #region AllowOption

        /// <summary>
        /// Display the call option
        /// </summary>
        public bool AllowCall { get; set; }

        /// <summary>
        /// Display the email option
        /// </summary>
        public bool AllowEmail { get; set; }

        /// <summary>
        /// Display the one-time passcode (OTP) option
        /// </summary>
        public bool AllowOtp { get; set; }

        /// <summary>
        /// Display the push-app option
        /// </summary>
        public bool AllowPushApp { get; set; }

        /// <summary>
        /// Display the push-sms option (Push SMS delivery is used for devices that do not have data network connectivity)
        /// </summary>
        public bool AllowPushSms { get; set; }

        /// <summary>
        /// Display the push-voice option
        /// </summary>
        public bool AllowPushVoice { get; set; }

        /// <summary>
        /// Display the sms option
        /// </summary>
        public bool AllowSms { get; set; }

        #endregion

        /// <summary>
        /// Determines how the Windows Login Manager will attempt to authenticate the user.
        /// </summary>
        public AuthenticationMode AuthenticationMode { get; set; }

        /// <summary>
        /// Indicates whether the FIDO2 passwordless functionality is enabled or disabled.
        /// </summary>
        public bool AllowFido2Passwordless { get; set; }

        /// <summary>
        /// Indicates whether the FIDO2 security key functionality is enabled or disabled.
        /// </summary>
        public bool AllowFido2SecurityKey { get; set; }

        /// <summary>
        /// A domain name that matches the SaaS URL. Note that the URL may be IP based or DNS name based, but the URL format should be the domain name only.
        /// </summary>
        public string Fido2Origin { get; set; }

        /// <summary>
        /// Indicates whether a user can change their password or not
        /// </summary>
        public bool AllowUserToChangePassword { get; set; }

        /// <summary>
        /// Indicates when the user is promted for their credentials or MFA code
        /// </summary>
        public AutoStartMethod AutoStartMethod { get; set; }
    }

}
