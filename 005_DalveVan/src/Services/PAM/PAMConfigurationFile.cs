/*
 * Property values are plain storage and all the logic sits in FullText. FullText rebuilds the text
 * in a fixed order: saved comments, the header, the connection and account keys, the optional OTP
 * and push blocks, the CA file, the optional proxy block, and then the echo and debug flags. Path
 * and SendOneTimePasscode have no setters, so the first is a constant and the second always
 * follows OneTimePasscodeTypeId.
 */
using System;
using System.Linq;
using System.Text;
using DalveVan.Extensions;

namespace DalveVan.Services.PAM
{
    /// <summary>
    /// In-memory form of the single continued "auth required pam_pelreza.so" line. Load fills it
    /// from an existing file, and FullText writes it back out in the same layout that
    /// GeneratePamConfig produces.
    /// </summary>
    public class PAMConfigurationFile
    {
        public bool AllowPushNotification { get; set; }

        public string CACertFilePath { get; set; }

        /// <summary>
        /// Raw comment lines collected by Load, each already ending in a newline, so FullText can
        /// append them directly before the header line and the header still starts on its own line.
        /// </summary>
        public string Comments { get; set; }

        public bool DisplayEchoVerificationCode { get; set; }

        public bool EnableDebug { get; set; }

        public string FullText
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The indent is 26 spaces: "auth" plus 6 spaces reaches column 10, and "required"
                // plus 8 spaces reaches 26, so every continuation key lines up under the module
                // name.
                string Indent = new string(Enumerable.Range(1, 26).Select(i => ' ').ToArray());
                if (!Comments.IsNullOrEmpty())
                {
                    stringBuilder.Append(Comments);
                }

                stringBuilder.AppendLine($"auth      required        pam_pelreza.so \\");
                stringBuilder.AppendLine($"{Indent}host={Host} \\");
                // Port is written as stored, with no 443 substitution as in GeneratePamConfig, so
                // a Port left at 0 appears as "port=0".
                stringBuilder.AppendLine($"{Indent}port={Port} \\");
                stringBuilder.AppendLine($"{Indent}path={Path} \\");
                stringBuilder.AppendLine($"{Indent}sp_account={LoginName} \\");
                stringBuilder.AppendLine($"{Indent}sp_account_key={LoginKey} \\");

                // A positive id switches the OTP method on, and its name comes from the same
                // lookup that Load uses in reverse; zero or a negative id leaves the key out.
                if(OneTimePasscodeTypeId > 0)
                {
                    stringBuilder.AppendLine($"{Indent}send_otp_method={Constants.OneTimePasscodeType.Find(OneTimePasscodeTypeId).Name} \\");
                }

                if(AllowPushNotification)
                {
                    stringBuilder.AppendLine($"{Indent}allow_push_authentication \\");
                    stringBuilder.AppendLine($"{Indent}push_app_name={PushAppName} \\");
                    stringBuilder.AppendLine($"{Indent}push_reason={PushReason} \\");
                    // push_url is always written with an empty value whenever push is enabled.
                    stringBuilder.AppendLine($"{Indent}push_url= \\");
                }
                stringBuilder.AppendLine($"{Indent}ca_cert_file={CACertFilePath} \\");
                if(!ProxyServer.IsNullOrEmpty())
                {
                    stringBuilder.AppendLine($"{Indent}proxy_server={ProxyServer} \\");
                    // A zero or negative ProxyPort falls back to 8080, and the username and
                    // password lines are written even when empty.
                    stringBuilder.AppendLine($"{Indent}proxy_port={(ProxyPort > 0 ? ProxyPort.ToString() : "8080")} \\");
                    stringBuilder.AppendLine($"{Indent}proxy_username={ProxyUsername} \\");
                    stringBuilder.AppendLine($"{Indent}proxy_password={ProxyPassword} \\");
                }

                if (DisplayEchoVerificationCode)
                {
                    stringBuilder.AppendLine($"{Indent}echo_verification_code \\");
                }

                if (EnableDebug)
                {
                    stringBuilder.AppendLine($"{Indent}debug \\");
                }

                var result = stringBuilder.ToString();
                // Every appended line ends in a space, a backslash and a newline, so the last
                // backslash belongs to the final option. Cutting there drops it and the trailing
                // newline, so "...debug \\\r\n" ends as "...debug " with one trailing space.
                int indx = result.LastIndexOf("\\");
                return result.Substring(0, indx);
            }
        }

        public string Host { get; set; }

        public string LoginKey { get; set; }

        public string LoginName { get; set; }

        public int OneTimePasscodeTypeId { get; set; }

        /// <summary>
        /// This is a fixed REST path with no setter, so Load never overwrites it and FullText
        /// always writes this value.
        /// </summary>
        public string Path { get => "/AuthServer/REST/OATH/OathServer.aspx"; }

        public int Port { get; set; }

        public string ProxyPassword { get; set; }

        public int ProxyPort { get; set; }

        public string ProxyServer { get; set; }

        public string ProxyUsername { get; set; }

        public string PushAppName { get; set; }

        public string PushReason { get; set; }

        /// <summary>
        /// The value is derived, so it can't drift from OneTimePasscodeTypeId; the create command
        /// instead carries its own separate flag.
        /// </summary>
        public bool SendOneTimePasscode { get => OneTimePasscodeTypeId > 0; }

    }

}
