/*
 * An immutable bundle of every setting the service needs to produce either output layout. The
 * constructor copies its arguments one-to-one into get-only properties, and
 * PAMConfigurationFileService only reads them. Whether an option appears, is defaulted or is
 * commented out is decided by the service, not here.
 */
namespace DalveVan.Services.PAM
{
    public class PAMConfigurationFileCreateCommand
    {
        /// <summary>
        /// No validation happens here. Generate calls Equals and StartsWith on AuthenticationMode
        /// and PasswordMode, so those two must be non-null. Port and proxy port values of zero or
        /// below are later replaced by 443 and 8080.
        /// </summary>
        public PAMConfigurationFileCreateCommand(string host, string path, int port, string loginName, string loginKey, string caCertFilePath, bool sendOneTimePassword, int oneTimePasscodeTypeId, bool allowPushNotification, bool enableDebug, bool includeComments, bool displayEchoVerificationCode, string pushAppName, string pushReason, string proxyServer, int proxyPort, string proxyUsername, string proxyPassword, string authenticationMode, string passwordMode, string passwordPrompt, string otpPrompt, string pushPrompt)
        {
            Host = host;
            Path = path;
            Port = port;
            LoginName = loginName;
            LoginKey = loginKey;
            CACertFilePath = caCertFilePath;
            SendOneTimePassword = sendOneTimePassword;
            OneTimePasscodeTypeId = oneTimePasscodeTypeId;
            AllowPushNotification = allowPushNotification;
            EnableDebug = enableDebug;
            IncludeComments = includeComments;
            DisplayEchoVerificationCode = displayEchoVerificationCode;
            PushAppName = pushAppName;
            PushReason = pushReason;
            ProxyServer = proxyServer;
            ProxyPort = proxyPort;
            ProxyUsername = proxyUsername;
            ProxyPassword = proxyPassword;
            AuthenticationMode = authenticationMode;
            PasswordMode = passwordMode;
            PasswordPrompt = passwordPrompt;
            OtpPrompt = otpPrompt;
            PushPrompt = pushPrompt;
        }

        public bool AllowPushNotification { get; }

        public string CACertFilePath { get; }

        public bool DisplayEchoVerificationCode { get; }

        public bool EnableDebug { get; }

        public string Host { get; }

        public bool IncludeComments { get; }

        public string LoginKey { get; }

        public string LoginName { get; }

        public int OneTimePasscodeTypeId { get; }

        /// <summary>
        /// Both generators write this verbatim, and no default is applied for an empty value.
        /// </summary>
        public string Path { get; }

        public int Port { get; }

        public string ProxyPassword { get; }

        public int ProxyPort { get; }

        public string ProxyServer { get; }

        public string ProxyUsername { get; }

        public string PushAppName { get; }

        public string PushReason { get; }

        /// <summary>
        /// This flag is kept separate from OneTimePasscodeTypeId. The service tests the flag and
        /// only then looks up a name for the id, so a true flag needs an id the lookup knows, while
        /// a false flag makes the id irrelevant.
        /// </summary>
        public bool SendOneTimePassword { get; }

        public string AuthenticationMode { get; }

        public string PasswordMode { get; }

        public string PasswordPrompt { get; }

        public string OtpPrompt { get; }

        public string PushPrompt { get; }
    }
}
