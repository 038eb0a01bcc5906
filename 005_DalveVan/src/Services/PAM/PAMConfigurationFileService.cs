/*
 * Turns a PAMConfigurationFileCreateCommand into configuration text in two layouts, and reads the
 * second layout back. Generate writes one option per line in fixed sections; when IncludeComments
 * is true it adds explanations and commented-out placeholders for unset options, and when it is
 * false unset options are omitted. GeneratePamConfig writes a single PAM auth line whose options
 * follow on backslash-continued lines, optionally preceded by the PAMFileComments reference block.
 * Load walks a stream in that continued layout, sending "#" lines to PAMConfigurationFile.Comments
 * and every other line through ParseLine, which uses GetItem to cut out each value. The service
 * keeps no state between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DalveVan.Extensions;

namespace DalveVan.Services.PAM
{
    public class PAMConfigurationFileService
    {
        /// <summary>
        /// Reference text describing every option the continued-line layout accepts. Its lines are
        /// already joined with CR LF, and it ends without a newline, which GeneratePamConfig adds.
        /// </summary>
        private const string PAMFileComments = "######################################################################\r\n#\r\n# PelreZa MFA PAM module configuration.\r\n# \r\n# --------------------------\r\n# --- PAM Module Options ---\r\n# --------------------------\r\n# \r\n# host=\r\n# \r\n#   The hostname/IP address of the SyleLiosID Server.\r\n#   (Required)\r\n# \r\n# port=\r\n# \r\n#   PelreZa server's port number.\r\n#   (Default: 443)\r\n# \r\n# path=\r\n# \r\n#   PelreZa server REST API path.\r\n#   (Required)\r\n# \r\n# sp_account=\r\n# \r\n#   PelreZa tenant account login name.\r\n#   The tenant name can be found on the PelreZa MFA Portal.\r\n#   (Required)\r\n# \r\n# sp_account_key=\r\n# \r\n#   PelreZa tenant account login key.\r\n#   The tenant key can be found on the PelreZa MFA Portal.\r\n#   (Required)\r\n# \r\n# send_otp_method=\r\n# \r\n#   If this parameter is not set, only a TOTP or HOTP token can be used.\r\n#   Otherwise, an OTP will be sent via the specified method. Valid OTP\r\n#   transport method values are sms, email, voice.\r\n#   If this values is set, the OTP will automatically be sent using the\r\n#   specified method after the user has entered their password.\r\n#   (Optional)\r\n# \r\n# allow_push_authentication\r\n# \r\n#   If this option is present, it allows the user to use push authentication.\r\n#   Additional required parameters if set: push_url, paush_app_name, push_reason\r\n#   (Optional)\r\n#\r\n# push_url=\r\n#\r\n#   The URL for used by the mobile app to respond to a push request.\r\n#   Example: https://<MFA_SERVER>/AuthServer/MessageReceiver.aspx?Id=<TENANT_ID>\r\n#   (Required if allow_push_authentication is set))\r\n#\r\n# push_app_name=\r\n#\r\n#   The name of the app requesting push authentication.\r\n#   (Required if allow_push_authentication is set))\r\n#\r\n# push_reason=\r\n#\r\n#   The for requesting push authentication.\r\n#   (Required if allow_push_authentication is set))\r\n# \r\n# ca_cert_file=\r\n# \r\n#   CA Certificates PEM file to use.\r\n#   (Default: /etc/pki/ca-trust/extracted/pem/tls-ca-bundle.pem)\r\n#   The default value works for Fedora, RHEL, and CentOS.\r\n#   If a CA Certificates PEM files not available, one can be downloaded\r\n#   from: https://curl.haxx.se/docs/caextract.html\r\n# \r\n# proxy_server=\r\n# \r\n#   The hostname/IP address of the proxy server.\r\n#   (Optional)\r\n# \r\n# proxy_port=\r\n# \r\n#   The proxy server port.\r\n#   (Default: 8080 if proxy_server is set.)\r\n# \r\n# proxy_username=\r\n# \r\n#   The proxy server username.\r\n#   (Required if proxy_password is set.)\r\n# \r\n# proxy_password=\r\n# \r\n#   The proxy server password.\r\n#   (Required if proxy_username is set.)\r\n# \r\n# echo_verification_code\r\n# \r\n#   If this option is present, the OTP verification code will be visible when\r\n#   the user enters it. The default is to not show the code as it is typed.\r\n#   (Optional)\r\n# \r\n# debug\r\n# \r\n#   If this option is present additional logging is written to the syslog.\r\n#   (Optional)\r\n# \r\n# Format: \r\n#\r\n#\r\n######################################################################";

        /// <summary>
        /// Sections come out in a fixed order: debug, account name and key, host, port and path, CA
        /// file, proxy, authentication mode, password mode, push, OTP options, then custom prompts.
        /// Each option follows the same pattern: when set, it is written as the bare key or a
        /// key=value line. When unset with IncludeComments true, it becomes a "#key" or "#key="
        /// placeholder. When unset with comments off, nothing is written.
        /// </summary>
        public string Generate(PAMConfigurationFileCreateCommand command)
        {
            StringBuilder stringBuilder = new StringBuilder();
  
            // Debug is a bare flag with no value. With comments on and debug off, the output still
            // carries a "#debug" line, which becomes active once the hash is removed.
            if(command.EnableDebug)
            {
                if(command.IncludeComments)
                {
                    stringBuilder.AppendLine($"# If the debug option is present additional logging is written to syslog.");
                }

                stringBuilder.AppendLine($"debug");

            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine($"# If the debug option is present additional logging is written to syslog.");
                    stringBuilder.AppendLine($"#debug");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("#########################################");
                stringBuilder.AppendLine("### PelreZa Tenant/Account API Key ###");
                stringBuilder.AppendLine("#########################################");
                stringBuilder.AppendLine("# PelreZa account name.");
                stringBuilder.AppendLine("# (Required)");
            }
            // The account name and key are always written, even when empty, which yields e.g.
            // "sp_account=" with no value.
            stringBuilder.AppendLine("sp_account=" + command.LoginName);
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# PelreZa account key.");
                stringBuilder.AppendLine("# (Required)");
            }
            stringBuilder.AppendLine("sp_account_key=" + command.LoginKey);
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("########################################");
                stringBuilder.AppendLine("### PelreZa Authentication Server ###");
                stringBuilder.AppendLine("########################################");
                stringBuilder.AppendLine("# The hostname of the PelreZa Authentication Server.");
                stringBuilder.AppendLine("# (Required)");
            }
            stringBuilder.AppendLine("host=" + command.Host);
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# PelreZa server's port number.");
                stringBuilder.AppendLine("# (Default: 443)");
            }
            // A zero or negative Port falls back to 443, so Port 0 gives "port=443" while Port
            // 8443 is kept.
            stringBuilder.AppendLine($"port={(command.Port > 0 ? command.Port : 443 )}");
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# PelreZa server REST API path.");
                stringBuilder.AppendLine("# (Default: /AuthServer/REST/OATH/OathServer.aspx)");
            }
            // The path is written exactly as given; the default named in the comment above is not
            // substituted for an empty value.
            stringBuilder.AppendLine("path=" + command.Path);
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# CA Certificates PEM file to use.");
                stringBuilder.AppendLine("# (Default: /etc/pki/ca-trust/extracted/pem/tls-ca-bundle.pem)");
                stringBuilder.AppendLine("# If you need to obtain a CA Certificates PEM file, one can be");
                stringBuilder.AppendLine("# downloaded from https://curl.haxx.se/docs/caextract.html");
            }
            // The CA file is always written, so an empty CACertFilePath yields "ca_cert_file="
            // rather than leaving the key out.
            stringBuilder.AppendLine("ca_cert_file=" + command.CACertFilePath);
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("####################");
                stringBuilder.AppendLine("### Proxy Server ###");
                stringBuilder.AppendLine("####################");
            }

            // The whole proxy block depends only on ProxyServer being non-empty. Without a server,
            // any supplied port or credentials are dropped. With one, the port defaults to 8080,
            // and the username and password are written even if empty.
            if(!command.ProxyServer.IsNullOrEmpty())
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("# The hostname/IP address of the proxy server.");
                    stringBuilder.AppendLine("# (Optional)");
                }
                stringBuilder.AppendLine("proxy_server=" + command.ProxyServer);
                
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The proxy server port.");
                    stringBuilder.AppendLine("# (Default: 8080)");
                }
                // ToString on one branch makes both sides of the conditional strings, so ProxyPort
                // 3128 stays "3128" and 0 becomes "8080".
                stringBuilder.AppendLine("proxy_port=" + (command.ProxyPort > 0 ? command.ProxyPort.ToString() : "8080"));
                
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The proxy server username.");
                    stringBuilder.AppendLine("# (Required if proxy_password is set.)");
                }
                stringBuilder.AppendLine("proxy_username=" + command.ProxyUsername);
                
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The proxy server password.");
                    stringBuilder.AppendLine("# (Required if proxy_username is set.)");
                }
                stringBuilder.AppendLine("proxy_password=" + command.ProxyPassword);
            }
            else 
            {
                // With comments on, each proxy key still appears as an empty commented
                // placeholder, in the same order as the active block.
                if(command.IncludeComments)
                {
                    stringBuilder.AppendLine("#The hostname/IP address of the proxy server.");
                    stringBuilder.AppendLine("# (Optional)");
                    stringBuilder.AppendLine("#proxy_server=");

                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The proxy server port.");
                    stringBuilder.AppendLine("# (Default: 8080)");
                    stringBuilder.AppendLine("#proxy_port=");

                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The proxy server username.");
                    stringBuilder.AppendLine("# (Required if proxy_password is set.)");
                    stringBuilder.AppendLine("#proxy_username=");

                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The proxy server password.");
                    stringBuilder.AppendLine("# (Required if proxy_username is set.)");
                    stringBuilder.AppendLine("#proxy_password=");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("###############################");
                stringBuilder.AppendLine("### PAM Authentication Mode ###");
                stringBuilder.AppendLine("###############################");
                stringBuilder.AppendLine("# The mode that the pam_pelreza operate in.");
                stringBuilder.AppendLine("# (Default: auth_mode_2fa)");
            }
            if(command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# The module will only perform first-factor authentication.");
            }
            // At most one of the three modes is emitted, chosen by exact, case-sensitive match;
            // the others become commented lines when comments are on. For "auth_mode_2fa" the
            // output is "#auth_mode_1fa", then "auth_mode_2fa", then "#auth_mode_1fa_2fa". A value
            // that matches none of the three produces no active mode line.
            if(command.AuthenticationMode.Equals("auth_mode_1fa"))
            {
                stringBuilder.AppendLine(command.AuthenticationMode);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#auth_mode_1fa");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# The module will only perform second-factor authentication.");
            }
            if (command.AuthenticationMode.Equals("auth_mode_2fa"))
            {
                stringBuilder.AppendLine(command.AuthenticationMode);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#auth_mode_2fa");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# The module will perform both first-factor and second-factor authentication.");
            }
            if (command.AuthenticationMode.Equals("auth_mode_1fa_2fa"))
            {
                stringBuilder.AppendLine(command.AuthenticationMode);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#auth_mode_1fa_2fa");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("########################################");
                stringBuilder.AppendLine("### First-factor (1fa) Password Mode ###");
                stringBuilder.AppendLine("########################################");
                stringBuilder.AppendLine("# If first-factor (1fa) is used, one of the following password");
                stringBuilder.AppendLine("# modes (prompt_pass, try_first_pass, use_first_pass)");
                stringBuilder.AppendLine("# can be selected.");
                stringBuilder.AppendLine("# (Default: prompt_pass)");
            }
            
            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# The user is prompted for the password. Previous stacked");
                stringBuilder.AppendLine("# modules password will be ignored.");
                stringBuilder.AppendLine("# prompt_pass");
            }
            // A password mode is active only when AuthenticationMode starts with "auth_mode_1fa",
            // which covers both "auth_mode_1fa" and "auth_mode_1fa_2fa". With "auth_mode_2fa" and
            // PasswordMode "use_first_pass", all three password lines are commented out, or absent
            // when comments are off.
            if (command.PasswordMode.Equals("prompt_pass") && command.AuthenticationMode.StartsWith("auth_mode_1fa"))
            {
                stringBuilder.AppendLine(command.PasswordMode);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#prompt_pass");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# Before prompting the user for their password,");
                stringBuilder.AppendLine("# the module first tries the previous stacked");
                stringBuilder.AppendLine("# module's password in case that satisfies this");
                stringBuilder.AppendLine("# module as well.");
                stringBuilder.AppendLine("# try_first_pass");
            }
            if (command.PasswordMode.Equals("try_first_pass") && command.AuthenticationMode.StartsWith("auth_mode_1fa"))
            {
                stringBuilder.AppendLine(command.PasswordMode);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#try_first_pass");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# The argument use_first_pass forces the module");
                stringBuilder.AppendLine("# to use a previous stacked modules password and");
                stringBuilder.AppendLine("# will never prompt the user - if no password is");
                stringBuilder.AppendLine("# available or the password is not appropriate,");
                stringBuilder.AppendLine("# the user will be denied access.");
                stringBuilder.AppendLine("# use_first_pass");
            }
            if (command.PasswordMode.Equals("use_first_pass") && command.AuthenticationMode.StartsWith("auth_mode_1fa"))
            {
                stringBuilder.AppendLine(command.PasswordMode);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#use_first_pass");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("###########################");
                stringBuilder.AppendLine("### Push Authentication ###");
                stringBuilder.AppendLine("###########################");
            }

            // Enabling push writes the flag and both value keys, empty or not. This layout has no
            // push_url key, whereas GeneratePamConfig writes one.
            if (command.AllowPushNotification)
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("# If this option is present, it allows the user to use push authentication.");
                }
                stringBuilder.AppendLine("allow_push_authentication");

                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The name of the app displayed on the push notification.");
                    stringBuilder.AppendLine("# (Default: Linux)");
                }
                stringBuilder.AppendLine("push_app_name=" + command.PushAppName);

                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The reason for the push request displayed on the push notification.");
                    stringBuilder.AppendLine("# (Default: Login)");
                }
                stringBuilder.AppendLine("push_reason=" + command.PushReason);
            }
            else
            {
                if(command.IncludeComments)
                {

                    stringBuilder.AppendLine("# If this option is present, it allows the user to use push authentication.");
                    stringBuilder.AppendLine("#allow_push_authentication");

                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The name of the app displayed on the push notification.");
                    stringBuilder.AppendLine("# (Default: Linux)");
                    stringBuilder.AppendLine("#push_app_name=");

                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("# The reason for the push request displayed on the push notification.");
                    stringBuilder.AppendLine("# (Default: Login)");
                    stringBuilder.AppendLine("#push_reason=");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("###########");
                stringBuilder.AppendLine("### OTP ###");
                stringBuilder.AppendLine("###########");
                stringBuilder.AppendLine("# If this option is present, the OTP code will be visible as the user enters it.");
                stringBuilder.AppendLine("# The default is to not show the code as it is typed.");
            }
            if (command.DisplayEchoVerificationCode)
            {
                stringBuilder.AppendLine("echo_verification_code");
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#echo_verification_code");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# Send OTP transport methods are sms, email, voice.");
                stringBuilder.AppendLine("# (Optional)");
            }
            // The flag alone decides whether the OTP method is written. The name then comes from
            // looking up OneTimePasscodeTypeId, so the id is ignored when the flag is false.
            if (command.SendOneTimePassword)
            {
                stringBuilder.AppendLine("send_otp_method=" + Constants.OneTimePasscodeType.Find(command.OneTimePasscodeTypeId).Name);
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#send_otp_method=");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("######################");
                stringBuilder.AppendLine("### Custom Prompts ###");
                stringBuilder.AppendLine("######################");
                stringBuilder.AppendLine("# The following prompts may be cusomized. These can only be set in ");
                stringBuilder.AppendLine("# the /etc/pelreza.d/pam_pelreza.conf file. If the prompt contains");
                stringBuilder.AppendLine("# spaces, the value should be surrounded by one of the following pair");
                stringBuilder.AppendLine("# of quotes (\"\", '', []) double quotes, single quotes or square braces.");
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# PelreZa password prompt.");
                stringBuilder.AppendLine("# (Default: 'PelreZa Password: ')");
            }
            // A prompt is written only when non-empty and is wrapped in double quotes so that
            // spaces survive. For example, PasswordPrompt "Enter password" becomes
            // prompt_password="Enter password".
            if(!command.PasswordPrompt.IsNullOrEmpty())
            {
                stringBuilder.AppendLine("prompt_password=\"" + command.PasswordPrompt + "\"");
            }
            else
            {
                if(command.IncludeComments)
                {
                    stringBuilder.AppendLine("#prompt_password=");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# PelreZa OTP prompt.");
                stringBuilder.AppendLine("# (Default: 'PelreZa Verification Code: ')");
            }
            if (!command.OtpPrompt.IsNullOrEmpty())
            {
                stringBuilder.AppendLine("prompt_otp=\"" + command.OtpPrompt + "\"");
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#prompt_otp=");
                }
            }

            if (command.IncludeComments)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("# PelreZa Push Authentication message.");
                stringBuilder.AppendLine("# (Default: 'Enter a verification code or press return to receive a push authentication request.')");
            }
            // Same rule as the other two prompts: a null or empty value leaves only the commented
            // placeholder, or nothing when comments are off.
            if (!command.PushPrompt.IsNullOrEmpty())
            {
                stringBuilder.AppendLine("prompt_push=\"" + command.PushPrompt + "\"");
            }
            else
            {
                if (command.IncludeComments)
                {
                    stringBuilder.AppendLine("#prompt_push=");
                }
            }

            // Every line went through AppendLine, so the result ends with a newline, unlike the
            // continued layout.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the continued-line layout that PAMConfigurationFile.FullText mirrors field for
        /// field. The differences are that here a non-positive Port becomes 443, and the OTP key
        /// depends on SendOneTimePassword rather than on a positive id. Every option line ends in a
        /// space, a backslash and a newline, and the final backslash is cut off so the last option
        /// closes the directive.
        /// </summary>
        public string GeneratePamConfig(PAMConfigurationFileCreateCommand command)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if(command.IncludeComments)
            {
                // The reference block has no trailing newline, so AppendLine keeps the header line
                // from joining its last "#" row.
                stringBuilder.Append(PAMFileComments);
                stringBuilder.AppendLine();
            }

            // The indent is 26 spaces: "auth" plus 6 spaces reaches column 10, and "required" plus
            // 8 spaces reaches 26, so each option sits under the module name.
            string Indent = new string(Enumerable.Range(1, 26).Select(i => ' ').ToArray());

            stringBuilder.AppendLine($"auth      required        pam_pelreza.so \\");
            stringBuilder.AppendLine($"{Indent}host={command.Host} \\");
            stringBuilder.AppendLine($"{Indent}port={(command.Port > 0 ? command.Port : 443)} \\");
            stringBuilder.AppendLine($"{Indent}path={command.Path} \\");
            stringBuilder.AppendLine($"{Indent}sp_account={command.LoginName} \\");
            stringBuilder.AppendLine($"{Indent}sp_account_key={command.LoginKey} \\");

            if(command.SendOneTimePassword)
            {
                stringBuilder.AppendLine($"{Indent}send_otp_method={Constants.OneTimePasscodeType.Find(command.OneTimePasscodeTypeId).Name} \\");
            }

            if (command.AllowPushNotification)
            {
                stringBuilder.AppendLine($"{Indent}allow_push_authentication \\");
                stringBuilder.AppendLine($"{Indent}push_app_name={command.PushAppName} \\");
                stringBuilder.AppendLine($"{Indent}push_reason={command.PushReason} \\");
                // push_url is always emitted with an empty value alongside push.
                stringBuilder.AppendLine($"{Indent}push_url= \\");
            }
            stringBuilder.AppendLine($"{Indent}ca_cert_file={command.CACertFilePath} \\");

            if (!command.ProxyServer.IsNullOrEmpty())
            {
                stringBuilder.AppendLine($"{Indent}proxy_server={command.ProxyServer} \\");
                // The proxy port falls back to 8080 when zero or negative, and the credentials
                // follow even when empty.
                stringBuilder.AppendLine($"{Indent}proxy_port={(command.ProxyPort > 0 ? command.ProxyPort.ToString() : "8080")} \\");
                stringBuilder.AppendLine($"{Indent}proxy_username={command.ProxyUsername} \\");
                stringBuilder.AppendLine($"{Indent}proxy_password={command.ProxyPassword} \\");
            }

            if (command.DisplayEchoVerificationCode)
            {
                stringBuilder.AppendLine($"{Indent}echo_verification_code \\");
            }

            if (command.EnableDebug)
            {
                stringBuilder.AppendLine($"{Indent}debug \\");
            }

            var result = stringBuilder.ToString();
            // The options are appended after the header and each one carries a backslash, so the
            // last one belongs to the final option line. Substring(0, indx) drops it and the
            // newline after it: "...ca_cert_file=f \\\r\n" ends as "...ca_cert_file=f ", keeping
            // one trailing space.
            int indx = result.LastIndexOf("\\");
            return result.Substring(0, indx);
        }

        /// <summary>
        /// Reads the stream to its end, and disposing the StreamReader also closes the caller's
        /// stream. Lines ParseLine does not recognise are dropped, including the "auth required"
        /// header, path, push_url and blank lines. Only the known options and the comment lines
        /// survive a Load followed by FullText.
        /// </summary>
        public PAMConfigurationFile Load(Stream stream)
        {
            PAMConfigurationFile pamConfigurationFile = new PAMConfigurationFile();
           
            string line = string.Empty;
            StringBuilder CommentsStringBuilder = new StringBuilder();
            using (StreamReader reader = new StreamReader(stream))
            {
                while((line = reader.ReadLine()) != null)
                {
                    // Trimming both ends makes indented continuation lines start with their key,
                    // which ParseLine's StartsWith tests need. It also removes the trailing space
                    // left on the last option line, which has no backslash for GetItem to cut at.
                    line = line.TrimStart().TrimEnd();
                    // "#" lines are kept in file order after trimming, so any indentation they had
                    // in the file is lost.
                    if(!line.StartsWith("#"))
                    {
                        ParseLine(line, pamConfigurationFile);
                    }
                    else
                    {
                        CommentsStringBuilder.AppendLine(line);
                    }
                }
            }

            // Comments ends with a newline if any comment line was seen; otherwise it is an empty
            // string.
            pamConfigurationFile.Comments = CommentsStringBuilder.ToString();

            return pamConfigurationFile;
        }

        /// <summary>
        /// Returns the value of name=value from one line. Text from the first backslash onward is
        /// cut, together with the one character before it, which is the space the generators place
        /// before each continuation. For example, "host=h1 \\" becomes "h1 \\", the backslash sits
        /// at index 3, and Substring(0, 2) gives "h1". The final option line has no backslash and
        /// is returned whole.
        /// </summary>
        private string GetItem(string line, string item)
        {
            // Only the leading "name=" is removed, so a value that itself contains that text keeps it.
            var prefix = item + "=";
            var findItem = line.TrimStart();
            // When the line does not open with name=, every occurrence of name= anywhere in it is
            // removed instead.
            findItem = findItem.StartsWith(prefix) ? findItem.Substring(prefix.Length) : findItem.Replace(prefix, String.Empty);
            var indx = findItem.IndexOf('\\');
            return (indx > -1) ? findItem.Substring(0, indx -1) : findItem;
        }

        /// <summary>
        /// The first matching prefix wins, so the order of tests matters. "sp_account=" keeps its
        /// equals sign so that "sp_account_key=" lines fall through to the key branch, and
        /// "proxy_port" lines never reach the "port" branch because they don't start with it. Flags
        /// are set true on presence and never reset, so they stay false on a fresh object when
        /// absent.
        /// </summary>
        private void ParseLine(string line, PAMConfigurationFile pamConfigurationFile)
        {
            if (line.StartsWith("host"))
            {
                pamConfigurationFile.Host = GetItem(line, "host"); 
            }
            else if (line.StartsWith("port"))
            {
                pamConfigurationFile.Port = GetItem(line, "port").ToInt32();
            }
            else if (line.StartsWith("sp_account="))
            {
                pamConfigurationFile.LoginName = GetItem(line, "sp_account");
            }
            else if (line.StartsWith("sp_account_key"))
            {
                pamConfigurationFile.LoginKey = GetItem(line, "sp_account_key");
            }
            else if (line.StartsWith("send_otp_method"))
            {
                // Maps the written method name back to its id through the same lookup that
                // FullText and GeneratePamConfig use to turn an id into a name.
                pamConfigurationFile.OneTimePasscodeTypeId = Constants.OneTimePasscodeType.Find(GetItem(line, "send_otp_method")).Id;
            }
            else if (line.StartsWith("allow_push_authentication"))
            {
                pamConfigurationFile.AllowPushNotification = true;
            }
            else if (line.StartsWith("push_app_name"))
            {
                pamConfigurationFile.PushAppName = GetItem(line, "push_app_name");
            }
            else if (line.StartsWith("push_reason"))
            {
                pamConfigurationFile.PushReason = GetItem(line, "push_reason");
            }
            else if (line.StartsWith("ca_cert_file"))
            {
                pamConfigurationFile.CACertFilePath = GetItem(line, "ca_cert_file");
            }
            else if (line.StartsWith("proxy_server"))
            {
                pamConfigurationFile.ProxyServer = GetItem(line, "proxy_server");
            }
            else if (line.StartsWith("proxy_port"))
            {
                pamConfigurationFile.ProxyPort = GetItem(line,"proxy_port").ToInt32();
            }
            else if (line.StartsWith("proxy_username"))
            {
                pamConfigurationFile.ProxyUsername = GetItem(line, "proxy_username");
            }
            else if (line.StartsWith("proxy_password"))
            {
                pamConfigurationFile.ProxyPassword = GetItem(line, "proxy_password");
            }
            else if (line.StartsWith("echo_verification_code"))
            {
                pamConfigurationFile.DisplayEchoVerificationCode = true;
            }
            else if (line.StartsWith("debug"))
            {
                pamConfigurationFile.EnableDebug = true; ;
            }
        }

    }
}
