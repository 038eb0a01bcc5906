-- MfaDb: the tables 005_DalveVan reads and writes (its Table*/Interface* classes, NotificationTemplateService and
-- SqlServerSamlSessionCache), with the column names, types and nullability those classes bind and read, and the
-- stored procedures the code calls by name. Run against an empty database; batches are separated by GO lines.
CREATE TABLE [dbo].[Batch] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_Batch] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Job Id] int NULL,
    [Batch Total] smallint NULL,
    [Start Date] datetime NULL,
    [Finish Date] datetime NULL,
    [Created On] datetime NOT NULL,
    [Last Updated] datetime NOT NULL,
    [Last Updated By First Name] nvarchar(50) NULL,
    [Last Updated Last Name] nvarchar(50) NULL,
    [Description] nvarchar(200) NULL,
    [Comments] nvarchar(3000) NULL
);
CREATE TABLE [dbo].[Device] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_Device] PRIMARY KEY,
    [Partner Id] int NULL,
    [Job Id] int NULL,
    [Batch Id] int NULL,
    [Serial Number] int NOT NULL,
    [Device Version] nvarchar(50) NOT NULL,
    [RFID Tag] nvarchar(50) NULL,
    [RFID Protocol] int NULL,
    [Manufacturing Date] nvarchar(12) NOT NULL,
    [OTP Length] int NOT NULL,
    [Serial Number Derivation Method] int NOT NULL,
    [Max Uses] nvarchar(16) NULL,
    [Secret Key] nvarchar(165) NULL,
    [Starting Counter] nvarchar(20) NOT NULL,
    [Secret Key Derivation Method] int NOT NULL,
    [OTP Type] int NOT NULL,
    [Printed Serial Number] nvarchar(50) NOT NULL,
    [Assigned Partner User Id] int NULL,
    [Next Counter] nvarchar(20) NOT NULL,
    [Last OTP Validation] datetime NULL,
    [Failed OTP Requests] smallint NULL,
    [OTP Window Size] smallint NULL,
    [PIN] nvarchar(50) NULL,
    [Unique Identifier] nvarchar(50) NULL,
    [Secret Key Expiration] datetime NULL,
    [Secret Key Challenge Server] nvarchar(165) NULL,
    [Secret Key Challenge Client] nvarchar(165) NULL,
    [Device Type] int NOT NULL,
    [Manufacturer] nvarchar(50) NULL,
    [Physical Device Id] nvarchar(50) NULL,
    [Provision Date] datetime NULL,
    [Status] smallint NULL,
    [Time Drift] smallint NULL,
    [MatrixCardValue] nvarchar(255) NULL,
    [MatrixChallenge] nvarchar(14) NULL,
    [MatrixRows] smallint NULL,
    [MatrixColumns] smallint NULL,
    [MatrixOptions] nvarchar(20) NULL,
    [MatrixRowHeader] nvarchar(50) NULL,
    [TempOTP] nvarchar(20) NULL,
    [SendOTP] nvarchar(20) NULL,
    [TempOTP Expiration Date] datetime NULL,
    [SendOTP Expiration Date] datetime NULL,
    [MobileUsageFlags] int NOT NULL,
    [Push Provision Token] varchar(50) NULL,
    [Mobile Token Issuer Name] nvarchar(40) NULL,
    [Token Alias] nvarchar(40) NULL
);
CREATE TABLE [dbo].[DeviceFIDOApp] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_DeviceFIDOApp] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Partner User Id] int NULL,
    [Device Id] int NULL,
    [KeyHandleB64] varchar(350) NULL,
    [AppIdHashB64] varchar(64) NOT NULL,
    [AppIdECC256PublicCertB64] varchar(3000) NULL,
    [AttestationDERCert] varchar(4000) NULL,
    [AppId Friendly Name] nvarchar(200) NULL,
    [Version] varchar(25) NOT NULL,
    [SessionIdB64] varchar(250) NOT NULL,
    [State] int NOT NULL,
    [ChallengeHashB64] varchar(80) NOT NULL,
    [Last Update Date] datetime NOT NULL,
    [Last Counter] int NOT NULL,
    [User Defined Name] nvarchar(50) NULL,
    [Supported Transports] varchar(25) NULL
);
CREATE TABLE [dbo].[EamConfig] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_EamConfig] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Enabled] bit NOT NULL,
    [Client Id] nvarchar(256) NULL,
    [Entra OpenId Configuration Url] nvarchar(1000) NULL,
    [Redirect Uris] nvarchar(max) NULL,
    [Acr] nvarchar(256) NULL,
    [Client Secret] nvarchar(512) NULL,
    [Updated At] datetime NULL,
    [Created At] datetime NOT NULL CONSTRAINT [DF_EamConfig_CreatedAt] DEFAULT (SYSUTCDATETIME())
);
CREATE TABLE [dbo].[FIDOFacetList] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_FIDOFacetList] PRIMARY KEY,
    [AppId] nvarchar(100) NOT NULL,
    [Facet App] nvarchar(250) NULL,
    [Fido Type] smallint NOT NULL,
    [Partner Id] int NOT NULL
);
CREATE TABLE [dbo].[FIDOPolicyJson] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_FIDOPolicyJson] PRIMARY KEY,
    [partner_id] int NULL,
    [json] nvarchar(max) NULL
);
CREATE TABLE [dbo].[Job] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_Job] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Purchase Order] nvarchar(50) NULL,
    [Units] int NULL,
    [Delivery Date] datetime NULL,
    [Actual Delivery Date] datetime NULL,
    [Actual Units Shipped] datetime NULL,
    [Job Name] nvarchar(100) NULL,
    [Description] nvarchar(2500) NULL,
    [Options] varchar(max) NULL,
    [Created On] datetime NOT NULL,
    [Last Updated] datetime NOT NULL,
    [Last Updated By First Name] nvarchar(50) NOT NULL,
    [Last Updated By Last Name] nvarchar(50) NOT NULL,
    [Status] int NULL,
    [Type] int NULL
);
CREATE TABLE [dbo].[JobPrintMatrixCards] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_JobPrintMatrixCards] PRIMARY KEY,
    [Job Id] int NOT NULL,
    [Partner Id] int NOT NULL,
    [Serial Number Prefix] nvarchar(50) NULL,
    [Serial Number Start] int NULL,
    [Serial Number End] int NULL,
    [Units] int NULL,
    [Status] int NULL,
    [OTP Length] int NULL,
    [Columns] int NULL,
    [Rows] int NULL,
    [Options] nvarchar(max) NULL
);
CREATE TABLE [dbo].[MobilePushNotification] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_MobilePushNotification] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Push Type] int NOT NULL,
    [Partner User] nvarchar(100) NOT NULL,
    [Relying Partner Endpoint] varchar(255) NOT NULL,
    [Device] varchar(255) NOT NULL,
    [Token] varchar(255) NOT NULL,
    [Last Used Date] datetime NULL,
    [Create Date] datetime NOT NULL,
    [Device Id] int NOT NULL,
    [Partner User Id] int NOT NULL,
    [ApnsTopic] varchar(255) NULL,
    [SigningPublicKey] nvarchar(max) NULL
);
CREATE TABLE [dbo].[OidcAuthorizationCodes] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_OidcAuthorizationCodes] PRIMARY KEY,
    [Code Hash] nvarchar(128) NOT NULL,
    [Partner Id] int NOT NULL,
    [Client Id] nvarchar(256) NOT NULL,
    [Redirect Uri] nvarchar(2000) NOT NULL,
    [Subject] nvarchar(256) NOT NULL,
    [Scope] nvarchar(1000) NULL,
    [Nonce] nvarchar(256) NULL,
    [State] nvarchar(2000) NULL,
    [Code Challenge] nvarchar(256) NULL,
    [Code Challenge Method] nvarchar(16) NULL,
    [Auth Time] datetime NULL,
    [Acr] nvarchar(256) NULL,
    [Amr] nvarchar(256) NULL,
    [Requested Claims] nvarchar(4000) NULL,
    [Session Id] nvarchar(128) NULL,
    [Expires At] datetime NOT NULL,
    [Consumed At] datetime NULL,
    [Access Token Jti] nvarchar(64) NULL,
    [Created At] datetime NOT NULL CONSTRAINT [DF_OidcAuthorizationCodes_CreatedAt] DEFAULT (SYSUTCDATETIME())
);
CREATE TABLE [dbo].[OidcClients] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_OidcClients] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Client Id] nvarchar(256) NOT NULL,
    [Client Secret Hash] nvarchar(512) NULL,
    [Client Secret Salt] nvarchar(256) NULL,
    [Client Name] nvarchar(256) NULL,
    [Redirect Uris] nvarchar(max) NULL,
    [Post Logout Redirect Uris] nvarchar(max) NULL,
    [Allowed Scopes] nvarchar(1000) NULL,
    [Allowed Grant Types] nvarchar(256) NULL,
    [Require Pkce] bit NOT NULL,
    [Require Consent] bit NOT NULL,
    [Access Token Lifetime Secs] int NULL,
    [Id Token Lifetime Secs] int NULL,
    [Refresh Token Lifetime Secs] int NULL,
    [Absolute Session Lifetime Secs] int NULL,
    [Acr Multi Factor] nvarchar(256) NULL,
    [Acr Single Factor] nvarchar(256) NULL,
    [Override Request Acr] bit NOT NULL,
    [Ip Whitelist] nvarchar(max) NULL,
    [Fapi Mode] bit NOT NULL,
    [Request Object Jwks Uri] nvarchar(2048) NULL,
    [Backchannel Logout Uri] nvarchar(2048) NULL,
    [Frontchannel Logout Uri] nvarchar(2048) NULL,
    [Enabled] bit NOT NULL,
    [Updated At] datetime NULL,
    [Created At] datetime NOT NULL CONSTRAINT [DF_OidcClients_CreatedAt] DEFAULT (SYSUTCDATETIME())
);
CREATE TABLE [dbo].[OidcConsentGrants] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_OidcConsentGrants] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Client Id] nvarchar(256) NOT NULL,
    [Subject] nvarchar(256) NOT NULL,
    [Granted Scopes] nvarchar(1000) NULL,
    [Revoked At] datetime NULL,
    [Updated At] datetime NULL,
    [Created At] datetime NOT NULL CONSTRAINT [DF_OidcConsentGrants_CreatedAt] DEFAULT (SYSUTCDATETIME())
);
CREATE TABLE [dbo].[OidcRefreshTokens] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_OidcRefreshTokens] PRIMARY KEY,
    [Token Hash] nvarchar(128) NOT NULL,
    [Partner Id] int NOT NULL,
    [Client Id] nvarchar(256) NOT NULL,
    [Subject] nvarchar(256) NOT NULL,
    [Scope] nvarchar(1000) NULL,
    [Rotated From Id] int NULL,
    [Chain Started At] datetime NULL,
    [Expires At] datetime NOT NULL,
    [Rotated At] datetime NULL,
    [Revoked At] datetime NULL,
    [Created At] datetime NOT NULL CONSTRAINT [DF_OidcRefreshTokens_CreatedAt] DEFAULT (SYSUTCDATETIME())
);
CREATE TABLE [dbo].[OidcRevokedAccessTokens] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_OidcRevokedAccessTokens] PRIMARY KEY,
    [Jti] nvarchar(64) NOT NULL,
    [Partner Id] int NOT NULL,
    [Client Id] nvarchar(256) NULL,
    [Subject] nvarchar(256) NULL,
    [Reason] nvarchar(256) NULL,
    [Expires At] datetime NOT NULL,
    CONSTRAINT [UQ_OidcRevokedAccessTokens_Jti] UNIQUE ([Jti])
);
CREATE TABLE [dbo].[Partner] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_Partner] PRIMARY KEY,
    [Partner Name] nvarchar(100) NOT NULL,
    [Master Seed] nvarchar(128) NOT NULL,
    [Last Updated] datetime NOT NULL,
    [Last Updated By First Name] nvarchar(50) NOT NULL,
    [Last Updated By Last Name] nvarchar(50) NOT NULL,
    [Auth Server Login Name] nvarchar(50) NOT NULL,
    [Auth Server Login Password] nvarchar(50) NOT NULL,
    [Printed Serial Number Prefix] nvarchar(10) NULL,
    [SMS Gateway Provider] smallint NULL,
    [SMTP Server] nvarchar(100) NULL,
    [SMTP Server Username] nvarchar(100) NULL,
    [SMTP Server Password] nvarchar(100) NULL,
    [Email Type] smallint NULL,
    [Licensed Options] nvarchar(100) NULL,
    [SMS Sid] nvarchar(11) NULL,
    [SMS Gateway User Name] nvarchar(50) NULL,
    [SMS Gateway Password] nvarchar(50) NULL,
    [SMS Gateway Provider Specific1] nvarchar(50) NULL,
    [SMS Gateway Provider Specific2] nvarchar(50) NULL,
    [Server IP List] nvarchar(512) NULL,
    [Radius Client IP List] nvarchar(150) NULL,
    [Radius Secret] nvarchar(150) NULL,
    [Radius Client Port] nvarchar(50) NULL,
    [Radius Client Proxy] nvarchar(150) NULL,
    [Radius Client Proxy Secret] nvarchar(150) NULL,
    [Domain Name] nvarchar(100) NULL
);
CREATE TABLE [dbo].[PartnerApi] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerApi] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Created Date] datetime NOT NULL,
    [Created By Partner User Id] int NOT NULL,
    [Last Accessed  Date] datetime NULL,
    [Last Accessed IP] varchar(50) NULL,
    [Description] nvarchar(500) NULL,
    [Access Login] nvarchar(200) NULL,
    [Access Key] nvarchar(200) NULL,
    [Access Rights] varchar(500) NULL
);
CREATE TABLE [dbo].[PartnerGroups] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerGroups] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Group Name] nvarchar(200) NOT NULL,
    [Group Parent Id] int NULL,
    [Description] nvarchar(200) NULL,
    [AD Group Name] nvarchar(200) NULL,
    [AD Group Filter] nvarchar(1000) NULL,
    [Privileges] nvarchar(1000) NULL
);
CREATE TABLE [dbo].[PartnerGroupsUser] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerGroupsUser] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Group Id] int NOT NULL,
    [Partner User Id] int NOT NULL
);
CREATE TABLE [dbo].[PartnerSSOApps] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSSOApps] PRIMARY KEY,
    [PartnerId] int NOT NULL,
    [SSO App Id] int NOT NULL,
    [SSO App Name] nvarchar(100) NULL,
    [SSO Subject Type] smallint NULL,
    [SSO Subject Source] smallint NULL,
    [SSO SP Login URL] nvarchar(250) NULL,
    [SSO SP Logout URL] nvarchar(250) NULL,
    [SSO SP Logout Binding] nvarchar(100) NULL,
    [SSO Require Signed Logout Requests] bit NULL,
    [SSO Sign Logout Responses] bit NULL,
    [SSO Attribute List Value Pairs] varchar(max) NULL,
    [SSO IdP Issuer] nvarchar(100) NULL,
    [SSO SP Issuer] nvarchar(100) NULL,
    [SSO App Image URL] nvarchar(500) NULL,
    [SSO Audience URI] nvarchar(250) NULL,
    [SSO Assertion Consumer Service URL] nvarchar(250) NULL,
    [SSO Relay State] nvarchar(250) NULL,
    [SSO Assertion Time Span_HH_MM_SS] nvarchar(10) NULL,
    [Stock App Id] int NULL,
    [SSO Allowable Initiation] smallint NULL,
    [SSO App Type] smallint NULL
);
CREATE TABLE [dbo].[PartnerSSOAppsPolicies] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSSOAppsPolicies] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [App Policy Name] nvarchar(100) NULL,
    [Partner User Identity Type] smallint NULL,
    [Monday Start Time] varchar(5) NULL,
    [Monday End Time] varchar(5) NULL,
    [Tuesday Start Time] varchar(5) NULL,
    [Tuesday End Time] varchar(5) NULL,
    [Wednesday Start Time] varchar(5) NULL,
    [Wednesday End Time] varchar(5) NULL,
    [Thursday Start Time] varchar(5) NULL,
    [Thursday End Time] varchar(5) NULL,
    [Friday Start Time] varchar(5) NULL,
    [Friday End Time] varchar(5) NULL,
    [Saturday Start Time] varchar(5) NULL,
    [Saturday End Time] varchar(5) NULL,
    [Sunday Start Time] varchar(5) NULL,
    [Sunday End Time] varchar(5) NULL,
    [IP White List Prefix] varchar(500) NULL,
    [Allow Single Factor] char(1) NULL,
    [Monday Access Type] smallint NULL,
    [Tuesday Access Type] smallint NULL,
    [Wednesday Access Type] smallint NULL,
    [Thursday Access Type] smallint NULL,
    [Friday Access Type] smallint NULL,
    [Saturday Access Type] smallint NULL,
    [Sunday Access Type] smallint NULL,
);
CREATE TABLE [dbo].[PartnerSSOAppsPoliciesApps] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSSOAppsPoliciesApps] PRIMARY KEY,
    [Partner Id] int NULL,
    [SSO App Id] int NULL,
    [SSO Apps Policies Id] int NULL
);
CREATE TABLE [dbo].[PartnerSSORoles] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSSORoles] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Description] nvarchar(2000) NULL,
    [Name] nvarchar(200) NOT NULL
);
CREATE TABLE [dbo].[PartnerSSORolesUsers] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSSORolesUsers] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Role Id] int NOT NULL,
    [Partner User Id] int NOT NULL
);
CREATE TABLE [dbo].[PartnerSSOSettings] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSSOSettings] PRIMARY KEY,
    [Partner Id] int NULL,
    [Allow Single Factor] smallint NULL,
    [Allow SSO] smallint NULL,
    [Logo URL] nvarchar(200) NULL,
    [Allow Change Password] smallint NULL,
    [SSO PW] varchar(100) NULL,
    [SSO Cert] varchar(5000) NULL,
    [SSO Cert Public] varchar(2000) NULL,
    [2F Auth Engine] int NULL,
    [2F Endpoint] nvarchar(200) NULL,
    [1F Auth Engine] int NULL,
    [1F Endpoint] nvarchar(200) NULL
);
CREATE TABLE [dbo].[PartnerSettings] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerSettings] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Max User Failed Logins] smallint NULL,
    [Max Users] int NULL,
    [Max Devices] int NULL,
    [Expiration Date] datetime NULL,
    [Activation Code] nvarchar(128) NULL,
    [TimeZone] nvarchar(50) NULL,
    [TimeZoneOffset] smallint NULL,
    [SMSOTPLifeTimeSeconds] int NULL,
    [EmailOTPLifeTimeSeconds] int NULL,
    [TempOTPLifeTimeSeconds] int NULL,
    [EncyptionType] smallint NULL,
    [EventSpoolerOption] smallint NULL,
    [EventSpoolerEndPoint] nvarchar(250) NULL,
    [EventSpoolerError] nchar(1) NULL,
    [EventSpoolerActionRequired] nchar(1) NULL,
    [EventSpoolerInfo] nchar(1) NULL,
    [EventSpoolerWarning] nchar(1) NULL,
    [EventSpoolerSuccess] nchar(1) NULL,
    [EncyptionEndPoint] nvarchar(250) NULL,
    [DirectoryAuthEndPoint] nvarchar(250) NULL,
    [IV] nvarchar(20) NULL,
    [Salt] nvarchar(20) NULL,
    [DirectoryAuthType] smallint NULL,
    [LastEventLogSyncId] int NULL,
    [LastEventLogSyncDate] datetime NULL,
    [Password Expiration Days] smallint NULL,
    [API Security] varchar(150) NULL,
    [MaxFailedUsernamePasswordLoginAttempts] smallint NULL,
    [AllowAdminsToActivateFido2Tokens] bit NULL,
    [Fido2AllowTemporaryOTPLength] bit NULL,
    [Fido2DefaultSendOtpLength] smallint NULL,
    [FidoPasswordlessEnabled] bit NULL,
    [FidoSecondFactorEnabled] bit NULL,
    [FidoSupportedReleases] varchar(50) NULL,
    [AllowVpnPinAllowAlpha] bit NULL,
    [AllowVpnPinReset] bit NULL,
    [AllowVpnPinResetPinLength] smallint NULL,
    [CountPushTimeoutsAsRejected] bit NULL,
    [IvrCancelKey] nvarchar(50) NULL,
    [IvrTimeOut] smallint NULL,
    [LogEventOtpUsageInOtpTable] bit NULL,
    [LogResultCode9116] bit NULL,
    [LogResultCodeFindUser9001PartnerBlackList] varchar(50) NULL,
    [MaxAuditRecordCount] smallint NULL,
    [MaxAuthenticationHistoryRecordCount] smallint NULL,
    [LogSuccessfulApiCheck] bit NULL,
    [AlwaysAllowMobileTokenResets] bit NULL,
    [DefaultTokenExpirationIncrementDays] smallint NULL,
    [DefaultTotpTokenDriftUnits] smallint NULL,
    [DisableMobileUserActivateChangeAllowUserDefinedNameOverride] bit NULL,
    [ExceedTokenUsesWarningOnly] bit NULL,
    [MobileProvisioningIssuer] varchar(50) NULL,
    [AllowLoginEmailName] bit NULL,
    [AllowLoginSsoName] bit NULL
);
CREATE TABLE [dbo].[PartnerUser] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUser] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Login Name] nvarchar(50) NOT NULL,
    [Login Password] nvarchar(175) NOT NULL,
    [Disabled Date] datetime NULL,
    [First Name] nvarchar(50) NULL,
    [Last Name] nvarchar(50) NULL,
    [Email] nvarchar(100) NULL,
    [Cell Phone] nvarchar(20) NULL,
    [Admin Privilege] char(1) NOT NULL,
    [Super Admin Privilege] char(1) NOT NULL,
    [Last Login Date] datetime NULL,
    [Created Date] datetime NULL,
    [Group Id] int NULL,
    [TimeZone] nvarchar(50) NULL,
    [TimeZoneOffset] int NULL,
    [SMSEmail] nvarchar(100) NULL,
    [Use SMS Email] smallint NULL,
    [IV] nvarchar(20) NULL,
    [Salt] nvarchar(20) NULL,
    [Password Expiration Date] datetime NULL,
    [Password Recovery Token] varchar(50) NULL,
    [Password Recovery Token Expiration Date] datetime NULL,
    [Push Token] varchar(50) NULL,
    [Push Token Type] char(1) NULL,
    [Push Challenge] varchar(80) NULL,
    [Bypass MFA] smallint NOT NULL,
    [VIP] smallint NOT NULL,
    [FailedUsernamePasswordLoginAttempts] smallint NOT NULL
);
CREATE TABLE [dbo].[PartnerUserAudit] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserAudit] PRIMARY KEY,
    [Action] int NOT NULL,
    [Result] ntext NOT NULL,
    [ResultCode] int NOT NULL,
    [Severity] smallint NOT NULL,
    [Date] datetime NOT NULL,
    [Type] smallint NOT NULL,
    [Partner User Id] int NULL,
    [Partner Id] int NULL,
    [Archive] smallint NULL,
    [Date Resolved] datetime NULL,
    [Resolved Partner User Id] int NULL,
    [RemoteSyncDate] datetime NULL,
    [IPv4] char(15) NULL,
    [IPv6] char(39) NULL,
    [ApiKeyName] nvarchar(500) NULL,
    [RequestData] nvarchar(1000) NULL,
    [AuthenticationMethodId] int NULL,
    [PrintedSerialNumber] nvarchar(50) NULL
);
CREATE TABLE [dbo].[PartnerUserDashboard] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserDashboard] PRIMARY KEY,
    [PartnerUserId] int NOT NULL,
    [DashboardItemId] int NOT NULL,
    [DashboardChartTypeId] int NOT NULL CONSTRAINT [DF_PartnerUserDashboard_DashboardChartTypeId] DEFAULT (1)
);
CREATE TABLE [dbo].[PartnerUserEmail] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserEmail] PRIMARY KEY,
    [PartnerUserId] int NOT NULL,
    [EmailAddress] nvarchar(100) NOT NULL,
    [IsPrimary] bit NOT NULL CONSTRAINT [DF_PartnerUserEmail_IsPrimary] DEFAULT (0)
);
CREATE TABLE [dbo].[PartnerUserLicenseAcknowledgment] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserLicenseAcknowledgment] PRIMARY KEY,
    [PartnerUserId] int NOT NULL,
    [AcknowledgeDate] datetime NOT NULL,
    [ExpiresDate] datetime NOT NULL
);
CREATE TABLE [dbo].[PartnerUserOTP] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserOTP] PRIMARY KEY,
    [Partner User Id] int NOT NULL,
    [OTP] nvarchar(50) NOT NULL,
    [Used Date] datetime NOT NULL,
    [Counter] nvarchar(16) NULL,
    [Printed Serial Number] nvarchar(50) NULL
);
CREATE TABLE [dbo].[PartnerUserSSO] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserSSO] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Partner User Id] int NULL,
    [App Policy Id] int NULL,
    [Partner Group Id] int NULL
);
CREATE TABLE [dbo].[PartnerUserSSOActivation] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserSSOActivation] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Partner User Id] int NOT NULL,
    [Recovery] nvarchar(50) NULL,
    [Password] nvarchar(50) NULL,
    [Provision Date] datetime NULL,
    [Provision Client IP Address] nvarchar(25) NULL,
    [Unique Id] nvarchar(50) NULL,
    [Secure SSO Option] int NULL,
    [SSO Name] nvarchar(50) NULL,
    [SSO Mobile Session Token] nvarchar(100) NULL,
    [Session Token Type] smallint NULL,
    [Session Token Expiration] datetime NULL
);
CREATE TABLE [dbo].[PartnerUserTransaction] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_PartnerUserTransaction] PRIMARY KEY,
    [Partner Id] int NOT NULL,
    [Partner User Id] int NULL,
    [Transaction Date] datetime NOT NULL,
    [Approval Code] nvarchar(50) NULL,
    [Message] nvarchar(500) NULL,
    [Review  Date] datetime NULL,
    [Approved] nchar(1) NULL,
    [Transaction Reference Code] nvarchar(50) NULL
);
CREATE TABLE [dbo].[SSOApps] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_SSOApps] PRIMARY KEY,
    [SSO App Name] nvarchar(100) NOT NULL,
    [SSO IdP Issuer] nvarchar(100) NULL,
    [Partner Id] int NULL,
    [SSO Default Subject Type] smallint NULL,
    [SSO Default Subject Source] smallint NULL,
    [SSO Default SP Login URL] nvarchar(250) NULL,
    [SSO Default SP Logout URL] nvarchar(250) NULL,
    [SSO Default Attribute List Value Pairs] nvarchar(2500) NULL,
    [SSO Default SP Issuer] nvarchar(100) NULL,
    [SSO App Image URL] nvarchar(500) NULL,
    [Stock App Id] int NULL,
    [SSO Default Audience URI] nvarchar(250) NULL,
    [SSO Default Assertion Consumer Service URL] nvarchar(250) NULL,
    [SSO Default Relay State] nvarchar(250) NULL,
    [SSO Default Allowable Initiation] smallint NULL,
    [SSO Default Assertion Time Span_HH_MM_SS] nvarchar(max) NULL,
    [SSO App Type] smallint NULL
);
CREATE TABLE [dbo].[NotificationTemplate] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_NotificationTemplate] PRIMARY KEY,
    [PartnerId] int NULL,
    [TemplateCode] nvarchar(100) NOT NULL,
    [TemplateName] nvarchar(200) NOT NULL,
    [NotificationType] smallint NOT NULL,
    [ContentFormat] smallint NOT NULL,
    [FromAddress] nvarchar(256) NULL,
    [FromName] nvarchar(200) NULL,
    [Subject] nvarchar(500) NULL,
    [Body] nvarchar(max) NOT NULL,
    [IsActive] bit NOT NULL,
    [IsSystemTemplate] bit NOT NULL,
    [TargetRoles] nvarchar(500) NULL,
    [Priority] smallint NOT NULL,
    [PlaceholderSchema] nvarchar(max) NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedByUserId] int NULL,
    [ModifiedDate] datetime NULL,
    [ModifiedByUserId] int NULL,
    [Version] int NOT NULL CONSTRAINT [DF_NotificationTemplate_Version] DEFAULT (1),
    [IsDefault] bit NOT NULL CONSTRAINT [DF_NotificationTemplate_IsDefault] DEFAULT (0)
);
-- One active system template (PartnerId NULL) per template code and transport (1 mail, 2 SMS, 3 voice) that 005 sends; a new
-- tenant gets copies through usp_CreateDefaultTemplatesForPartner, and NotificationTemplateService falls back to them.
INSERT INTO [dbo].[NotificationTemplate] ([TemplateCode], [TemplateName], [NotificationType], [ContentFormat], [Subject], [Body],
    [IsActive], [IsSystemTemplate], [Priority], [CreatedDate]) VALUES
    ('SendOtp', 'Default', 1, 1, 'Your passcode', 'Your passcode is {{otp}}.', 1, 1, 2, GETUTCDATE()),
    ('SendOtp', 'Default', 2, 1, NULL, 'Your passcode is {{otp}}.', 1, 1, 2, GETUTCDATE()),
    ('SendOtpSms', 'Default', 2, 1, NULL, '{{transaction}}: approval code {{approvalcode}}', 1, 1, 2, GETUTCDATE()),
    ('IvrOtpMessage', 'Default', 3, 1, NULL, 'Your passcode is {{otp}}.', 1, 1, 2, GETUTCDATE()),
    ('SendTemporaryOtp', 'Default', 1, 1, 'Your temporary passcode', 'Your temporary passcode is {{otp}}.', 1, 1, 2, GETUTCDATE()),
    ('ActivateDevice', 'Default', 1, 1, 'Activate your token', 'Activate token {{token.printedSerialNumber}} with the code {{token.activationCode}}. {{instructions}}', 1, 1, 2, GETUTCDATE()),
    ('ActivateDevice', 'Default', 2, 1, NULL, 'Your token activation code is {{tokenid}}.', 1, 1, 2, GETUTCDATE()),
    ('TransactionStatusSms', 'Default', 2, 1, NULL, 'Your transaction is {{status}}.', 1, 1, 2, GETUTCDATE()),
    ('DeviceProvisioning', 'Default', 1, 1, 'Your token is provisioned', 'Token {{token.printedSerialNumber}} is provisioned for {{user.fullName}}.', 1, 1, 2, GETUTCDATE()),
    ('Enroll', 'Default', 1, 1, 'Your account at {{tenant.name}}', 'Your login name is {{user.loginName}} and your password is {{password}}.', 1, 1, 2, GETUTCDATE()),
    ('LoginInformation', 'Default', 1, 1, 'Your login information', 'Your login name is {{user.loginName}} and your password is {{password}}.', 1, 1, 2, GETUTCDATE()),
    ('TenantWelcome', 'Default', 1, 1, 'Welcome to {{tenant.name}}', 'Sign in at {{loginurl}} as {{user.loginName}} with the password {{password}}', 1, 1, 2, GETUTCDATE()),
    ('PasswordReset', 'Default', 1, 1, 'Reset your password', 'Reset your password here: {{resetUrl}}', 1, 1, 2, GETUTCDATE()),
    ('PasswordChanged', 'Default', 1, 1, 'Your password was changed', 'The password of {{user.loginName}} was changed.', 1, 1, 2, GETUTCDATE()),
    ('AccountLocked', 'Default', 1, 1, 'Your account is locked', 'The account {{user.loginName}} is locked: {{lockReason}}.', 1, 1, 2, GETUTCDATE()),
    ('AccountUnlocked', 'Default', 1, 1, 'Your account is unlocked', 'The account {{user.loginName}} is unlocked.', 1, 1, 2, GETUTCDATE()),
    ('AccountAccess', 'Default', 1, 1, 'Your account was accessed', 'The account {{user.loginName}} was accessed from {{ipAddress}}.', 1, 1, 2, GETUTCDATE()),
    ('PushYesNoSms', 'Default', 2, 1, NULL, '{{appname}} asks to approve a sign-in for {{account}}: {{message}}', 1, 1, 2, GETUTCDATE()),
    ('LicenseExpiring', 'Default', 1, 1, 'Your license expires in {{license.daysRemaining}} days', 'The {{licenseType}} license expires on {{license.expirationDate}}.', 1, 1, 2, GETUTCDATE());
-- Lookup of the AuthenticationMethod enum (005_DalveVan/src/Constants/AuthenticationMethod.cs); only probed for rows.
CREATE TABLE [dbo].[AuthenticationMethod] (
    [Id] int NOT NULL CONSTRAINT [PK_AuthenticationMethod] PRIMARY KEY,
    [Name] nvarchar(50) NOT NULL
);
INSERT INTO [dbo].[AuthenticationMethod] ([Id], [Name]) VALUES (0, 'None'), (1, 'Push'), (2, 'SmsOtp'), (3, 'TempOtp'), (4, 'Otp'), (5, 'BypassMFA'),
    (6, 'U2F'), (7, 'UAF'), (8, 'FIDO2_2FA'), (9, 'Credentials'), (10, 'PasswordlessFido'), (11, 'PasswordlessPush');
-- SAML request-id and session cache (005_DalveVan/src/Utility/SqlServerSamlSessionCache.cs); times are UTC.
CREATE TABLE [dbo].[SamlRequestIds] (
    [RequestId] nvarchar(256) NOT NULL CONSTRAINT [PK_SamlRequestIds] PRIMARY KEY,
    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_SamlRequestIds_CreatedAt] DEFAULT (GETUTCDATE()),
    [ExpiresAt] datetime NOT NULL
);
CREATE TABLE [dbo].[SamlSessions] (
    [SessionIndex] nvarchar(256) NOT NULL CONSTRAINT [PK_SamlSessions] PRIMARY KEY,
    [UserId] nvarchar(256) NULL,
    [PartnerUserId] int NULL,
    [PartnerId] int NULL,
    [SpEntityId] nvarchar(1000) NULL,
    [NameId] nvarchar(1000) NULL,
    [NameIdFormat] nvarchar(256) NULL,
    [SpLogoutUrl] nvarchar(2000) NULL,
    [AuthnRequestId] nvarchar(256) NULL,
    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_SamlSessions_CreatedAt] DEFAULT (GETUTCDATE()),
    [ExpiresAt] datetime NOT NULL
);
CREATE INDEX [IX_SamlSessions_UserId] ON [dbo].[SamlSessions] ([UserId]);
GO
-- Stores a SAML request id unless it is already held and unexpired; returns 1 (added) or 0 (replay).
CREATE PROCEDURE [dbo].[TryAddSamlRequestId]
    @RequestId nvarchar(256),
    @ExpirationMinutes int
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM [dbo].[SamlRequestIds] WHERE [RequestId] = @RequestId AND [ExpiresAt] <= GETUTCDATE();
    INSERT INTO [dbo].[SamlRequestIds] ([RequestId], [ExpiresAt])
    SELECT @RequestId, DATEADD(MINUTE, @ExpirationMinutes, GETUTCDATE())
    WHERE NOT EXISTS (SELECT 1 FROM [dbo].[SamlRequestIds] WITH (UPDLOCK, HOLDLOCK) WHERE [RequestId] = @RequestId);
    SELECT CAST(@@ROWCOUNT AS bit) AS [WasAdded];
END
GO
CREATE PROCEDURE [dbo].[AddOrUpdateSamlSession]
    @SessionIndex nvarchar(256),
    @UserId nvarchar(256),
    @PartnerUserId int,
    @PartnerId int,
    @SpEntityId nvarchar(1000),
    @NameId nvarchar(1000),
    @NameIdFormat nvarchar(256),
    @SpLogoutUrl nvarchar(2000),
    @AuthnRequestId nvarchar(256),
    @ExpirationHours int
AS
BEGIN
    SET NOCOUNT ON;
    IF EXISTS (SELECT 1 FROM [dbo].[SamlSessions] WHERE [SessionIndex] = @SessionIndex)
        UPDATE [dbo].[SamlSessions]
        SET [UserId] = @UserId, [PartnerUserId] = @PartnerUserId, [PartnerId] = @PartnerId, [SpEntityId] = @SpEntityId,
            [NameId] = @NameId, [NameIdFormat] = @NameIdFormat, [SpLogoutUrl] = @SpLogoutUrl, [AuthnRequestId] = @AuthnRequestId,
            [ExpiresAt] = DATEADD(HOUR, @ExpirationHours, GETUTCDATE())
        WHERE [SessionIndex] = @SessionIndex;
    ELSE
        INSERT INTO [dbo].[SamlSessions] ([SessionIndex], [UserId], [PartnerUserId], [PartnerId], [SpEntityId], [NameId], [NameIdFormat],
                                          [SpLogoutUrl], [AuthnRequestId], [CreatedAt], [ExpiresAt])
        VALUES (@SessionIndex, @UserId, @PartnerUserId, @PartnerId, @SpEntityId, @NameId, @NameIdFormat,
                @SpLogoutUrl, @AuthnRequestId, GETUTCDATE(), DATEADD(HOUR, @ExpirationHours, GETUTCDATE()));
END
GO
CREATE PROCEDURE [dbo].[GetSamlSession]
    @SessionIndex nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT [SessionIndex], [UserId], [PartnerUserId], [PartnerId], [SpEntityId], [NameId], [NameIdFormat], [SpLogoutUrl],
           [AuthnRequestId], [CreatedAt], [ExpiresAt]
    FROM [dbo].[SamlSessions]
    WHERE [SessionIndex] = @SessionIndex AND [ExpiresAt] > GETUTCDATE();
END
GO
CREATE PROCEDURE [dbo].[RemoveSamlSession]
    @SessionIndex nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM [dbo].[SamlSessions] WHERE [SessionIndex] = @SessionIndex;
    SELECT CAST(@@ROWCOUNT AS int) AS [RemovedCount];
END
GO
CREATE PROCEDURE [dbo].[GetSamlSessionsByUser]
    @UserId nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT [SessionIndex], [UserId], [PartnerUserId], [PartnerId], [SpEntityId], [NameId], [NameIdFormat], [SpLogoutUrl],
           [AuthnRequestId], [CreatedAt], [ExpiresAt]
    FROM [dbo].[SamlSessions]
    WHERE [UserId] = @UserId AND [ExpiresAt] > GETUTCDATE()
    ORDER BY [CreatedAt];
END
GO
CREATE PROCEDURE [dbo].[RemoveSamlSessionsByUser]
    @UserId nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM [dbo].[SamlSessions] WHERE [UserId] = @UserId;
    SELECT CAST(@@ROWCOUNT AS int) AS [RemovedCount];
END
GO
CREATE PROCEDURE [dbo].[CleanupExpiredSamlData]
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @RequestIdsRemoved int, @SessionsRemoved int;
    DELETE FROM [dbo].[SamlRequestIds] WHERE [ExpiresAt] <= GETUTCDATE();
    SET @RequestIdsRemoved = @@ROWCOUNT;
    DELETE FROM [dbo].[SamlSessions] WHERE [ExpiresAt] <= GETUTCDATE();
    SET @SessionsRemoved = @@ROWCOUNT;
    SELECT CAST(@RequestIdsRemoved AS int) AS [RequestIdsRemoved], CAST(@SessionsRemoved AS int) AS [SessionsRemoved];
END
GO
-- Copies the active system templates (PartnerId IS NULL) the partner does not have yet; returns how many were made.
CREATE PROCEDURE [dbo].[usp_CreateDefaultTemplatesForPartner]
    @PartnerId int,
    @CreatedByUserId int = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO [dbo].[NotificationTemplate] ([PartnerId], [TemplateCode], [TemplateName], [NotificationType], [ContentFormat],
        [FromAddress], [FromName], [Subject], [Body], [IsActive], [IsSystemTemplate], [TargetRoles], [Priority], [PlaceholderSchema],
        [CreatedDate], [CreatedByUserId], [Version], [IsDefault])
    SELECT @PartnerId, s.[TemplateCode], s.[TemplateName], s.[NotificationType], s.[ContentFormat],
        s.[FromAddress], s.[FromName], s.[Subject], s.[Body], 1, 0, s.[TargetRoles], s.[Priority], s.[PlaceholderSchema],
        GETUTCDATE(), @CreatedByUserId, 1, 0
    FROM [dbo].[NotificationTemplate] s
    WHERE s.[PartnerId] IS NULL AND s.[IsActive] = 1
      AND NOT EXISTS (SELECT 1 FROM [dbo].[NotificationTemplate] p
                      WHERE p.[PartnerId] = @PartnerId AND p.[TemplateCode] = s.[TemplateCode] AND p.[NotificationType] = s.[NotificationType]);
    SELECT CAST(@@ROWCOUNT AS int) AS [CreatedCount];
END
GO
