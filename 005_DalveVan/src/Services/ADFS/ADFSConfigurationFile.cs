/*
 * Holds the settings read back from a key=value configuration text and can turn them into text
 * again through FullText. ADFSConfigurationFileService.Load creates an instance and fills each
 * property from the line with the matching key. A property whose key is missing or commented out
 * keeps its default of null, false or 0. FullText writes one line per setting in a fixed order.
 * Load matches lines by key and not by position, so the order only matters to a person reading the
 * text.
 */
using System.Text;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.ADFS
{
    public class ADFSConfigurationFile
    {
        public bool AllowCall { get; set; }

        public bool AllowEmail { get; set; }

        public bool AllowOtp { get; set; }

        public bool AllowPushApp { get; set; }

        public bool AllowPushAppU2F { get; set; }

        public bool AllowPushOtp { get; set; }

        public bool AllowPushSms { get; set; }

        public bool AllowPushVoice { get; set; }

        public bool AllowSms { get; set; }

        public AuthenticationMode AuthenticationMode { get; set; }

        public string AuthServerUrl { get; set; }

        public AutoStartMethod AutoStartMethod { get; set; }

        public string DoNotShowAgainText { get; set; }

        public string DoNotShowCookieName { get; set; }

        public int DoNotShowDays { get; set; }

        /// <summary>
        /// Writes the settings back as text. Keys must match what ParseLine looks for, including
        /// the spelling "NoValidAuthentionMethods".
        /// </summary>
        public string FullText
        {
            get
            {
                var sb = new StringBuilder();

                sb.AppendLine("AuthServerUrl=" + AuthServerUrl);
                // The login name and key are stored under AuthServerToken and AuthServerKey, the
                // keys that ParseLine maps back to LoginName and LoginKey.
                sb.AppendLine("AuthServerToken=" + LoginName);
                sb.AppendLine("AuthServerKey=" + LoginKey);
                // FullText never comments out an empty value, unlike Generate. A null text gives a
                // bare "GenericErrorResponseText=" line, which Load reads back as an empty string
                // rather than null.
                sb.AppendLine("GenericErrorResponseText=" + GenericErrorResponseText);
                // Flags are written through the ToInt32 extension, and ParseLine reads them back
                // with ToBoolean.
                sb.AppendLine($"AllowSMS={AllowSms.ToInt32()}");
                sb.AppendLine($"AllowEmail={AllowEmail.ToInt32()}");
                sb.AppendLine($"AllowCall={AllowCall.ToInt32()}");
                sb.AppendLine($"AllowPushSMS={AllowPushSms.ToInt32()}");
                sb.AppendLine($"AllowPushApp={AllowPushApp.ToInt32()}");
                sb.AppendLine($"AllowPushOtp={AllowPushOtp.ToInt32()}");
                sb.AppendLine($"AllowPushVoice={AllowPushVoice.ToInt32()}");
                sb.AppendLine($"AllowPushAppU2F={AllowPushAppU2F.ToInt32()}");
                sb.AppendLine($"AllowOtp={AllowOtp.ToInt32()}");
                sb.AppendLine($"TraceOn={TraceOn.ToInt32()}");

                sb.AppendLine("PushAppName=" + PushAppName);
                sb.AppendLine("PushAuthnReason=" + PushAuthenticationReason);

                // This line is always written with a leading quote. No ParseLine branch matches a
                // line that starts with the quote, so it never sets a property.
                sb.AppendLine("'RelyingPartyUrl=");
                sb.AppendLine("SupportText=" + SupportText);
                sb.AppendLine($"SessionDays={SessionDays}");
                sb.AppendLine($"DoNotShowDays={DoNotShowDays}");
                sb.AppendLine($"SyleLioUseUpn={SyleLioUseUpn.ToInt32()}");
                sb.AppendLine($"SyleLioUseVerifyMethod={SyleLioUseVerifyMethod.ToInt32()}");
                sb.AppendLine($"WaitForPushResponse={WaitForPushResponse.ToInt32()}");

                sb.AppendLine("NoValidAuthentionMethods=" + NoValidAuthenticationMethodsText);
                sb.AppendLine("SecureCookieName=" + SecureCookieName);
                sb.AppendLine("DoNotShowCookieName=" + DoNotShowCookieName);

                sb.AppendLine("RMD_DNSText=" + RMD_DNSText);
                sb.AppendLine("RMD_DNSButtonText=" + RMD_DNSButtonText);
                sb.AppendLine("RememberMyDeviceText=" + RememberMyDeviceText);
                sb.AppendLine("DoNotShowAgainText=" + DoNotShowAgainText);

                // A null AutoStartMethod is written as an empty code instead of throwing.
                var autoStartMethodCode = (AutoStartMethod == null) ? string.Empty : AutoStartMethod.Code;
                sb.AppendLine("AutoStartMethod=" + autoStartMethodCode);

                // String interpolation writes the value's own string form here, while Generate
                // writes AuthenticationMode.Code().
                sb.AppendLine($"AuthenticationMode={AuthenticationMode}");

                return sb.ToString();
            }
        }

        public string GenericErrorResponseText { get; set; }

        public string LoginKey { get; set; }

        public string LoginName { get; set; }

        public string NoValidAuthenticationMethodsText { get; set; }

        public string PushAppName { get; set; }

        public string PushAuthenticationReason { get; set; }

        public string RememberMyDeviceText { get; set; }

        public string RMD_DNSButtonText { get; set; }

        public string RMD_DNSText { get; set; }

        public string SecureCookieName { get; set; }

        public int SessionDays { get; set; }

        public string SupportText { get; set; }

        public bool SyleLioUseUpn { get; set; }

        public bool SyleLioUseVerifyMethod { get; set; }

        public bool TraceOn { get; set; }

        public bool WaitForPushResponse { get; set; }
    }
}
