using DalveVan.Constants;
using DalveVan.Extensions;
using System.IO;
using System.Text;

namespace DalveVan.Services.WLM
{
    /// <summary>
    /// Writes and reads the WLMAgent.ini text as key=value lines.
    /// </summary>
    public class WlmConfigurationFileService
    {
        public string Generate(WlmConfigurationFile wlmFile)
        {
            // Generate a WLMAgent.ini file
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("AuthServerUrl=" + wlmFile.AuthServerUrl);                     // Identify the PelreZa authentication server
            // The login name is stored under the AuthServerToken key, and ParseLine reads it back
            // from the same key.
            sb.AppendLine("AuthServerToken=" + wlmFile.LoginName);     // The login name to authenticate the initial login request to the PelreZa server.
            sb.AppendLine("AuthServerKey=" + wlmFile.LoginKey);                          // The login key to authenticate the initial login request to the PelreZa server.
            // Boolean settings are written as integers through ToInt32 and read back through
            // ToBoolean.
            sb.AppendLine($"AllowSMS={wlmFile.AllowSms.ToInt32()}");                    // A boolean value that determines whether or not the option is displayed
            sb.AppendLine($"AllowEmail={wlmFile.AllowEmail.ToInt32()}");                // A boolean value that determines whether or not the option is displayed
            sb.AppendLine($"AllowCall={wlmFile.AllowCall.ToInt32()}");                  // A boolean value that determines whether or not the option is displayed
            sb.AppendLine($"AllowPushSMS={wlmFile.AllowPushSms.ToInt32()}");        // A boolean value that determines whether or not the option is displayed
            sb.AppendLine($"AllowPushApp={wlmFile.AllowPushApp.ToInt32()}");          // A boolean value that determines whether or not the option is displayed
            sb.AppendLine($"AllowPushVoice={wlmFile.AllowPushVoice.ToInt32()}");      // A boolean value that determines whether or not the option is displayed
            sb.AppendLine($"AllowFido2Passwordless={wlmFile.AllowFido2Passwordless.ToInt32()}"); // Passwordless MFA allows users to securely log in without the need to enter a username and password. 
            sb.AppendLine($"AllowFido2SecurityKey={wlmFile.AllowFido2SecurityKey.ToInt32()}"); // The users security key or platform authenticator serves as the second factor in the MFA process.
            sb.AppendLine("FIDO2Origin=" + wlmFile.Fido2Origin);                                     // Set this to the domain name used when enrolling. (Copy and past from the admin menu > Manage MFA Config File/Apps > by clicking the information icon adjacent to      Two-Step FIDO 2 (required to be a multi-tenant server)
            sb.AppendLine($"AllowOtp={wlmFile.AllowOtp.ToInt32()}");                    // Depreciated - use allowFido2Passwordless or AllowFido2SecurityKey.
            sb.AppendLine($"TraceOn={wlmFile.TraceOn.ToInt32()}");                      // Tracing is recorded in a file named WLMAuthErrors.log and is located the same folder as the WLMAgent.ini configuration file
            // With no value the line is prefixed with an apostrophe so the key is commented out;
            // GetItem turns any such line back into an empty string.
            sb.AppendLine(AppendQuote(wlmFile.PushAppName) + "PushAppName=" + wlmFile.PushAppName);    // Optional - this is a nickname that identifies the PelreZa Authenticator mobile application if installed  
            sb.AppendLine(AppendQuote(wlmFile.PushReason) + "PushReason=" + wlmFile.PushReason);      // Optional - the message that PelreZa Authenticator will display
            sb.AppendLine($"SyleLioUseUpn={wlmFile.SyleLioUseUpn.ToInt32()}");       // When set to 1 the login name must follow this format - username@company-domain
            sb.AppendLine($"SyleLioUseVerifyMethod={wlmFile.SyleLioUseVerifyMethod.ToInt32()}");    // When set to 1 the Windows Login Manager will call the PelreZa server to get the authentication options
            // Only the Code is written; Load turns it back with AutoStartMethod.Find.
            sb.AppendLine("AutoStartMethod=" + wlmFile.AutoStartMethod.Code);
            // Always written as 1; no property controls it and ParseLine never reads it.
            sb.AppendLine("OnlySecureWindowsLogin=1");  // When set to 1 the Windows Login Manager will use secure mode which encrypts the login and MFA codes before transmitting them to and from the users application.
            sb.AppendLine($"AllowUserToChangePassword={wlmFile.AllowUserToChangePassword.ToInt32()}");
            // New properties should go at the bottom of the list.
            // Old installs that have the ini file without the new properties will get the default value.

            return sb.ToString();
        }

        /// <summary>
        /// Builds the object from separate values; SyleLioUseUpn takes no parameter here, so it
        /// stays false.
        /// </summary>
        public WlmConfigurationFile Load(string authServerUrl, string loginName, string loginKey, 
            bool trace, bool allowSms, bool allowEmail, bool allowCall, bool allowOtp, bool allowPushApp,
            bool allowPushSMS, bool allowPushVoice, bool allowFido2Passwordless, bool allowFido2SecurityKey,
            string fido2Origin,
            bool syleLioUseVerifyMethod, string pushAppName, string pushReason, AutoStartMethod autoStartMethod,
            bool allowUserToChangePassword)
        {
            WlmConfigurationFile wlm = new WlmConfigurationFile()
            {
                AuthServerUrl = authServerUrl,
                LoginName = loginName,
                LoginKey = loginKey,
                TraceOn = trace,
                AllowSms = allowSms,
                AllowEmail = allowEmail,
                AllowCall = allowCall,
                AllowOtp = allowOtp,
                AllowPushApp = allowPushApp,
                AllowPushSms = allowPushSMS,
                AllowPushVoice = allowPushVoice,
                SyleLioUseVerifyMethod = syleLioUseVerifyMethod,
                PushAppName = pushAppName,
                PushReason = pushReason,
                AutoStartMethod = autoStartMethod,
                AllowFido2Passwordless = allowFido2Passwordless,
                AllowFido2SecurityKey = allowFido2SecurityKey,
                Fido2Origin = fido2Origin,
                AllowUserToChangePassword = allowUserToChangePassword
            };

            return wlm;
        }

        /// <summary>
        /// Keys missing from the stream keep their default values, so older files without the newer
        /// keys still load.
        /// </summary>
        public WlmConfigurationFile Load(Stream stream)
        {
            WlmConfigurationFile result = new WlmConfigurationFile();
            string line = string.Empty;

            // read each line and parse out the necessary items
            using (StreamReader streamReader = new StreamReader(stream))
            {
                while ((line = streamReader.ReadLine()) != null)
                {
                    // Lines are trimmed first so indented keys still match StartsWith.
                    ParseLine(line.Trim(), result);
                }
            }
            
            // give the object back
            return result;
        }
        
        string AppendQuote(string value)
        {
            // comment out the line when there is no value
            return value.IsNullOrEmpty() ? "'" : string.Empty;
        }

        string GetItem(string line, string item)
        {
            // Only the leading "key=" is removed, so a value that itself contains that text keeps it.
            var prefix = item + "=";
            line = line.StartsWith("'") ? string.Empty : line.StartsWith(prefix) ? line.Substring(prefix.Length) : line.Replace(prefix, string.Empty);
            // give back the parsed version of the value
            return line;
        }

        /// <summary>
        /// First prefix match wins and checks are case-sensitive. An unknown key is ignored and a
        /// repeated key keeps its last value. A commented-out line does not match any key because
        /// of its leading apostrophe.
        /// </summary>
        void ParseLine(string line, WlmConfigurationFile wlmConfigurationFile)
        {
            if (line.StartsWith("AuthServerUrl"))
            { 
                wlmConfigurationFile.AuthServerUrl = GetItem(line, "AuthServerUrl");
                return;
            }
            if (line.StartsWith("AuthServerToken"))
            {
                wlmConfigurationFile.LoginName = GetItem(line, "AuthServerToken");
                return;
            }
            if (line.StartsWith("AuthServerKey"))
            {
                wlmConfigurationFile.LoginKey = GetItem(line, "AuthServerKey");
                return;
            }
            // AllowSMS is also a prefix of other key text only if it starts the line, so it has to
            // stay distinct from AllowPushSMS, which starts with "AllowPush".
            if (line.StartsWith("AllowSMS"))
            {
                wlmConfigurationFile.AllowSms = GetItem(line, "AllowSMS").ToBoolean();
                return;
            }
            if (line.StartsWith("AllowEmail"))
            {
                wlmConfigurationFile.AllowEmail = GetItem(line, "AllowEmail").ToBoolean();
                return;
            }
            if (line.StartsWith("AllowCall"))
            {
                wlmConfigurationFile.AllowCall = GetItem(line, "AllowCall").ToBoolean();
                return;
            }
            if (line.StartsWith("AllowPushSMS"))
            {
                wlmConfigurationFile.AllowPushSms = GetItem(line, "AllowPushSMS").ToBoolean();
                return;
            }
            // The "=" is included so a key that merely starts with AllowPushApp does not match
            // here.
            if(line.StartsWith("AllowPushApp="))
            {
                wlmConfigurationFile.AllowPushApp = GetItem(line, "AllowPushApp").ToBoolean();
                return;
            }
            if(line.StartsWith("AllowFido2Passwordless"))
            {
                wlmConfigurationFile.AllowFido2Passwordless = GetItem(line, "AllowFido2Passwordless").ToBoolean();
                return;
            }
            if (line.StartsWith("AllowPushVoice"))
            {
                wlmConfigurationFile.AllowPushVoice = GetItem(line, "AllowPushVoice").ToBoolean();
                return;
            }
            if (line.StartsWith("AllowFido2SecurityKey"))
            {
                wlmConfigurationFile.AllowFido2SecurityKey = GetItem(line, "AllowFido2SecurityKey").ToBoolean();
                return;
            }
            if (line.StartsWith("FIDO2Origin"))
            {
                wlmConfigurationFile.Fido2Origin = GetItem(line, "FIDO2Origin");
                return;
            }
            if (line.StartsWith("AllowOtp"))
            {
                wlmConfigurationFile.AllowOtp = GetItem(line, "AllowOtp").ToBoolean();
                return;
            }
            if (line.StartsWith("TraceOn"))
            {
                wlmConfigurationFile.TraceOn = GetItem(line, "TraceOn").ToBoolean();
                return;
            }
            if (line.StartsWith("PushAppName"))
            {
                wlmConfigurationFile.PushAppName = GetItem(line, "PushAppName");
                return;
            }
            if (line.StartsWith("PushReason"))
            {
                wlmConfigurationFile.PushReason = GetItem(line, "PushReason");
                return;
            }
            if (line.StartsWith("SyleLioUseUpn"))
            {
                wlmConfigurationFile.SyleLioUseUpn = GetItem(line, "SyleLioUseUpn").ToBoolean();
                return;
            }
            if (line.StartsWith("SyleLioUseVerifyMethod"))
            {
                wlmConfigurationFile.SyleLioUseVerifyMethod = GetItem(line, "SyleLioUseVerifyMethod").ToBoolean();
                return;
            }
            if (line.StartsWith("AutoStartMethod"))
            {
                wlmConfigurationFile.AutoStartMethod = AutoStartMethod.Find(GetItem(line, "AutoStartMethod"));
                return;
            }
            if (line.StartsWith("AllowUserToChangePassword"))
            {
                wlmConfigurationFile.AllowUserToChangePassword = GetItem(line, "AllowUserToChangePassword").ToBoolean();
                return;
            }
        }

    }
}
