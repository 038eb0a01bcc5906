/*
 * Converts between configuration text and objects. Generate turns an
 * ADFSConfigurationFileCreateCommand into key=value lines, and Load reads such lines from a stream
 * into an ADFSConfigurationFile. A line that starts with a single quote acts as a comment.
 * Generate uses this to turn off optional text settings whose value is null or empty, and Load
 * never matches such lines, so those properties read back as null. ParseLine picks a branch from
 * the start of each trimmed line, so a key that is a prefix of a longer key must be tested with
 * its equals sign.
 */
using System.IO;
using System.Text;
using DalveVan.Constants;
using DalveVan.Extensions;

namespace DalveVan.Services.ADFS
{
    public class ADFSConfigurationFileService
    {
        #region Public Methods

        /// <summary>
        /// Builds the text in a fixed order, one line per setting, each ending in AppendLine's
        /// Environment.NewLine. Required keys are always written even when empty, so an empty
        /// AuthServerUrl still gives "AuthServerUrl=".
        /// </summary>
        public string Generate(ADFSConfigurationFileCreateCommand command)
        {
            var sb = new StringBuilder();

            sb.AppendLine("AuthServerUrl=" + command.AuthServerUrl);
            sb.AppendLine("AuthServerToken=" + command.LoginName);
            sb.AppendLine("AuthServerKey=" + command.LoginKey);
            sb.AppendLine($"AllowSMS={command.AllowSms.ToInt32()}");
            sb.AppendLine($"AllowEmail={command.AllowEmail.ToInt32()}");
            sb.AppendLine($"AllowCall={command.AllowCall.ToInt32()}");
            sb.AppendLine($"AllowPushSMS={command.AllowPushSms.ToInt32()}");
            sb.AppendLine($"AllowPushApp={command.AllowPushApp.ToInt32()}");
            sb.AppendLine($"AllowPushOtp={command.AllowPushOtp.ToInt32()}");
            sb.AppendLine($"AllowPushVoice={command.AllowPushVoice.ToInt32()}");
            sb.AppendLine($"AllowPushAppU2F={command.AllowPushAppU2F.ToInt32()}");
            sb.AppendLine($"AllowOtp={command.AllowOtp.ToInt32()}");
            sb.AppendLine($"TraceOn={command.TraceOn.ToInt32()}");

            // optional
            sb.AppendLine(AppendQuote(command.GenericErrorResponseText) + "GenericErrorResponseText=" + command.GenericErrorResponseText);
            // Each optional line gets a leading quote when its value is null or empty. For
            // example, an empty PushAppName becomes "'PushAppName=", which Load skips, so the
            // property reads back as null.
            sb.AppendLine(AppendQuote(command.PushAppName) + "PushAppName=" + command.PushAppName);
            sb.AppendLine(AppendQuote(command.PushAuthenticationReason) + "PushAuthnReason=" + command.PushAuthenticationReason);

            // This line is always written commented out and has no matching property.
            sb.AppendLine("'RelyingPartyUrl=");
            sb.AppendLine(AppendQuote(command.SupportText) + "SupportText=" + command.SupportText);
            sb.AppendLine($"SessionDays={command.SessionDays}");
            sb.AppendLine($"DoNotShowDays={command.DoNotShowDays}");
            sb.AppendLine($"SyleLioUseUpn={command.SyleLioUseUpn.ToInt32()}");
            sb.AppendLine($"SyleLioUseVerifyMethod={command.SyleLioUseVerifyMethod.ToInt32()}");
            sb.AppendLine($"WaitForPushResponse={command.WaitForPushResponse.ToInt32()}");
            sb.AppendLine(AppendQuote(command.NoValidAuthenticationMethodsText) + "NoValidAuthentionMethods=" + command.NoValidAuthenticationMethodsText);
            sb.AppendLine(AppendQuote(command.SecureCookieName) + "SecureCookieName=" + command.SecureCookieName);
            sb.AppendLine(AppendQuote(command.DoNotShowCookieName) + "DoNotShowCookieName=" + command.DoNotShowCookieName);
            sb.AppendLine(AppendQuote(command.RMD_DNSText) + "RMD_DNSText=" + command.RMD_DNSText);
            sb.AppendLine(AppendQuote(command.RMD_DNSButtonText) + "RMD_DNSButtonText=" + command.RMD_DNSButtonText);
            sb.AppendLine(AppendQuote(command.RememberMyDeviceText) + "RememberMyDeviceText=" + command.RememberMyDeviceText);
            sb.AppendLine(AppendQuote(command.DoNotShowAgainText) + "DoNotShowAgainText=" + command.DoNotShowAgainText);
            // There is no null check here, so a null AutoStartMethod on the command throws a
            // NullReferenceException. FullText writes an empty code instead.
            sb.AppendLine("AutoStartMethod=" + command.AutoStartMethod.Code);
            sb.AppendLine("AuthenticationMode=" + command.AuthenticationMode.Code());

            return sb.ToString();
        }

        /// <summary>
        /// Reads the stream one line at a time until ReadLine returns null and passes each line to
        /// ParseLine. An empty stream gives an object with all defaults. Disposing the StreamReader
        /// also closes the caller's stream, so the stream cannot be reused after Load.
        /// </summary>
        public ADFSConfigurationFile Load(Stream stream)
        {
            var adfsConfigurationFile = new ADFSConfigurationFile();
            var line = string.Empty;

            using (var sr = new StreamReader(stream))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    // Trimming lets indented lines match on their key. A key repeated later in the
                    // text overwrites the earlier value, and lines with unknown keys are ignored.
                    ParseLine(line.Trim(), adfsConfigurationFile);
                }
            }
            return adfsConfigurationFile;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the comment quote only for a null or empty value, because the check is negated.
        /// For example, "Help" gives an empty prefix and null gives "'".
        /// </summary>
        private string AppendQuote(string value)
        {
            if (!value.IsNullOrEmpty())
            {
                return string.Empty;
            }

            return "'";
        }

        private string GetItem(string line, string item)
        {
            if (line.StartsWith("'"))
            {
                return string.Empty;
            }

            // Only the leading "key=" is removed, so a value that itself contains that text keeps it.
            var prefix = item + "=";
            // When the line does not start with "key=", the fallback removes every "key=" it finds
            // and keeps the rest. For example, "AllowSMS 1" contains no "AllowSMS=", so the whole
            // "AllowSMS 1" is returned.
            return line.StartsWith(prefix) ? line.Substring(prefix.Length) : line.Replace(prefix, string.Empty);
        }

        /// <summary>
        /// Tests the keys in order and assigns at most one property per line. Numbers and flags go
        /// through the ToInt32 and ToBoolean extensions, and the two mode values go through their
        /// Find methods. What an unreadable value becomes depends on those helpers.
        /// </summary>
        private void ParseLine(string line, ADFSConfigurationFile adfsConfigurationFile)
        {
            if (line.StartsWith("AuthServerUrl"))
            {
                adfsConfigurationFile.AuthServerUrl = GetItem(line, "AuthServerUrl");
            }
            else if (line.StartsWith("AuthServerToken"))
            {
                adfsConfigurationFile.LoginName = GetItem(line, "AuthServerToken");
            }
            else if (line.StartsWith("AuthServerKey"))
            {
                adfsConfigurationFile.LoginKey = GetItem(line, "AuthServerKey");
            }
            else if (line.StartsWith("AllowSMS"))
            {
                adfsConfigurationFile.AllowSms = GetItem(line, "AllowSMS").ToBoolean();
            }
            else if (line.StartsWith("AllowEmail"))
            {
                adfsConfigurationFile.AllowEmail = GetItem(line, "AllowEmail").ToBoolean();
            }
            else if (line.StartsWith("AllowCall"))
            {
                adfsConfigurationFile.AllowCall = GetItem(line, "AllowCall").ToBoolean();
            }
            else if (line.StartsWith("AllowPushSMS"))
            {
                adfsConfigurationFile.AllowPushSms = GetItem(line, "AllowPushSMS").ToBoolean();
            }
            else if (line.StartsWith("AllowPushApp="))
            {
                // This branch's test includes the equals sign so that a line such as
                // "AllowPushAppU2F=1" falls through to the AllowPushAppU2F branch below instead of
                // setting AllowPushApp.
                adfsConfigurationFile.AllowPushApp = GetItem(line, "AllowPushApp").ToBoolean();
            }
            else if (line.StartsWith("AllowPushOtp"))
            {
                adfsConfigurationFile.AllowPushOtp = GetItem(line, "AllowPushOtp").ToBoolean();
            }
            else if (line.StartsWith("AllowPushVoice"))
            {
                adfsConfigurationFile.AllowPushVoice = GetItem(line, "AllowPushVoice").ToBoolean();
            }
            else if (line.StartsWith("AllowPushAppU2F"))
            {
                adfsConfigurationFile.AllowPushAppU2F = GetItem(line, "AllowPushAppU2F").ToBoolean();
            }
            else if (line.StartsWith("AllowOtp"))
            {
                adfsConfigurationFile.AllowOtp = GetItem(line, "AllowOtp").ToBoolean();
            }
            else if (line.StartsWith("TraceOn"))
            {
                adfsConfigurationFile.TraceOn = GetItem(line, "TraceOn").ToBoolean();
            }
            else if (line.StartsWith("PushAppName"))
            {
                adfsConfigurationFile.PushAppName = GetItem(line, "PushAppName");
            }
            else if (line.StartsWith("PushAuthnReason"))
            {
                adfsConfigurationFile.PushAuthenticationReason = GetItem(line, "PushAuthnReason");
            }
            else if (line.StartsWith("SupportText"))
            {
                adfsConfigurationFile.SupportText = GetItem(line, "SupportText");
            }
            else if (line.StartsWith("SessionDays"))
            {
                // SessionDays and DoNotShowDays are read back through the string ToInt32
                // extension.
                adfsConfigurationFile.SessionDays = GetItem(line, "SessionDays").ToInt32();
            }
            else if (line.StartsWith("DoNotShowDays"))
            {
                adfsConfigurationFile.DoNotShowDays = GetItem(line, "DoNotShowDays").ToInt32();
            }
            else if (line.StartsWith("SyleLioUseUpn"))
            {
                adfsConfigurationFile.SyleLioUseUpn = GetItem(line, "SyleLioUseUpn").ToBoolean();
            }
            else if (line.StartsWith("SyleLioUseVerifyMethod"))
            {
                adfsConfigurationFile.SyleLioUseVerifyMethod = GetItem(line, "SyleLioUseVerifyMethod").ToBoolean();
            }
            else if (line.StartsWith("WaitForPushResponse"))
            {
                adfsConfigurationFile.WaitForPushResponse = GetItem(line, "WaitForPushResponse").ToBoolean();
            }
            else if (line.StartsWith("NoValidAuthentionMethods"))
            {
                adfsConfigurationFile.NoValidAuthenticationMethodsText = GetItem(line, "NoValidAuthentionMethods");
            }
            else if (line.StartsWith("SecureCookieName"))
            {
                adfsConfigurationFile.SecureCookieName = GetItem(line, "SecureCookieName");
            }
            else if (line.StartsWith("DoNotShowCookieName"))
            {
                adfsConfigurationFile.DoNotShowCookieName = GetItem(line, "DoNotShowCookieName");
            }
            else if (line.StartsWith("RMD_DNSText"))
            {
                adfsConfigurationFile.RMD_DNSText = GetItem(line, "RMD_DNSText");
            }
            else if (line.StartsWith("RMD_DNSButtonText"))
            {
                adfsConfigurationFile.RMD_DNSButtonText = GetItem(line, "RMD_DNSButtonText");
            }
            else if (line.StartsWith("RememberMyDeviceText"))
            {
                adfsConfigurationFile.RememberMyDeviceText = GetItem(line, "RememberMyDeviceText");
            }
            else if (line.StartsWith("DoNotShowAgainText"))
            {
                adfsConfigurationFile.DoNotShowAgainText = GetItem(line, "DoNotShowAgainText");
            }
            else if (line.StartsWith("AutoStartMethod"))
            {
                // AutoStartMethod.Find receives the text after the key, which is the Code that
                // Generate wrote, or empty when FullText had no method.
                adfsConfigurationFile.AutoStartMethod = AutoStartMethod.Find(GetItem(line, "AutoStartMethod"));
            }
            else if (line.StartsWith("GenericErrorResponseText"))
            {
                adfsConfigurationFile.GenericErrorResponseText = GetItem(line, "GenericErrorResponseText");
            }
            else if (line.StartsWith("AuthenticationMode"))
            {
                // AuthenticationModeExtension.Find receives the text after the key. Generate
                // writes that text with Code(), and FullText writes the value's string form.
                adfsConfigurationFile.AuthenticationMode = AuthenticationModeExtension.Find(GetItem(line, "AuthenticationMode"));
            }
        }

        #endregion Private Methods
    }
}
