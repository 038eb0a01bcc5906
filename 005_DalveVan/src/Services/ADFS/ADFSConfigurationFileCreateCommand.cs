/*
 * Carries the values needed to generate a configuration text, and they are fixed at construction
 * because every property has a private setter. ADFSConfigurationFileService.Generate reads these
 * properties in its own order and writes one key=value line for each. The constructor takes no
 * argument for AllowPushAppU2F or AllowPushOtp, so those two always stay false on a command and
 * are written as false.
 */
using DalveVan.Constants;

namespace DalveVan.Services.ADFS
{
    public class ADFSConfigurationFileCreateCommand
    {
        #region Public Constructors

        /// <summary>
        /// Arguments are positional, and many neighbouring parameters share a type, such as runs of
        /// bool and string. Swapping two of them still compiles and silently moves a value to the
        /// wrong key, so named arguments make calls easier to check. The parameter trace fills
        /// TraceOn, and allowPushSMS fills AllowPushSms.
        /// </summary>
        public ADFSConfigurationFileCreateCommand(string authServerUrl, string loginName, string loginKey, bool trace, string secureCookieName, string doNotShowCookieName, bool syleLioUseUpn, int sessionDays, int doNotShowDays, bool waitForPushResponse, string genericErrorResponseText, bool allowSms, bool allowEmail, bool allowCall, bool allowOtp, bool allowPushApp, bool allowPushSMS, bool allowPushVoice, bool syleLioUseVerifyMethod, string pushAppName, string pushAuthenticationReason, string rmdDNSText, string rmdDNSButtonText, string rememberMyDeviceText, string doNotShowAgainText, string supportText, string noValidAuthenticationMethodsText, AutoStartMethod autoStartMethod, AuthenticationMode authenticationMode)
        {
            AuthServerUrl = authServerUrl;
            LoginName = loginName;
            LoginKey = loginKey;
            TraceOn = trace;
            SecureCookieName = secureCookieName;
            DoNotShowCookieName = doNotShowCookieName;
            SyleLioUseUpn = syleLioUseUpn;
            SessionDays = sessionDays;
            DoNotShowDays = doNotShowDays;
            WaitForPushResponse = waitForPushResponse;
            GenericErrorResponseText = genericErrorResponseText;

            AllowSms = allowSms;
            AllowEmail = allowEmail;
            AllowCall = allowCall;
            AllowOtp = allowOtp;
            AllowPushApp = allowPushApp;
            AllowPushSms = allowPushSMS;
            AllowPushVoice = allowPushVoice;

            SyleLioUseVerifyMethod = syleLioUseVerifyMethod;
            PushAppName = pushAppName;
            PushAuthenticationReason = pushAuthenticationReason;

            RMD_DNSText = rmdDNSText;
            RMD_DNSButtonText = rmdDNSButtonText;
            RememberMyDeviceText = rememberMyDeviceText;
            DoNotShowAgainText = doNotShowAgainText;

            SupportText = supportText;
            NoValidAuthenticationMethodsText = noValidAuthenticationMethodsText;

            // AutoStartMethod is stored exactly as given. Generate reads its Code with no null
            // check, so the value passed here must not be null.
            AutoStartMethod = autoStartMethod;
            AuthenticationMode = authenticationMode;
        }

        #endregion Public Constructors

        #region Public Properties

        public bool AllowCall { get; private set; }

        public bool AllowEmail { get; private set; }

        public bool AllowOtp { get; private set; }

        public bool AllowPushApp { get; private set; }

        public bool AllowPushAppU2F { get; private set; }

        public bool AllowPushOtp { get; private set; }

        public bool AllowPushSms { get; private set; }

        public bool AllowPushVoice { get; private set; }

        public bool AllowSms { get; private set; }

        /// <summary>
        /// Generate writes this value through its Code() extension rather than its string form.
        /// </summary>
        public AuthenticationMode AuthenticationMode { get; private set; }

        public string AuthServerUrl { get; private set; }

        public AutoStartMethod AutoStartMethod { get; private set; }

        public string DoNotShowAgainText { get; private set; }

        public string DoNotShowCookieName { get; private set; }

        public int DoNotShowDays { get; private set; }

        public string GenericErrorResponseText { get; private set; }

        /// <summary>
        /// Generate writes LoginKey under the key AuthServerKey and LoginName under
        /// AuthServerToken.
        /// </summary>
        public string LoginKey { get; private set; }

        public string LoginName { get; private set; }

        public string NoValidAuthenticationMethodsText { get; private set; }

        public string PushAppName { get; private set; }

        public string PushAuthenticationReason { get; private set; }

        public string RememberMyDeviceText { get; private set; }

        public string RMD_DNSButtonText { get; private set; }

        public string RMD_DNSText { get; private set; }

        public string SecureCookieName { get; private set; }

        /// <summary>
        /// SessionDays and DoNotShowDays are written as plain integers with no range check, so zero
        /// or negative values pass through unchanged.
        /// </summary>
        public int SessionDays { get; private set; }

        public string SupportText { get; private set; }

        public bool SyleLioUseUpn { get; private set; }

        public bool SyleLioUseVerifyMethod { get; private set; }

        public bool TraceOn { get; private set; }

        public bool WaitForPushResponse { get; private set; }

        #endregion Public Properties
    }
}
