using System;
using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Identifies the purpose/usage of a notification template.
    /// </summary>
    [Serializable()]
    public enum NotificationTemplateEnum
    {
        // User Enrollment & Onboarding

        /// <summary>
        /// Welcome email to newly enrolled users.
        /// </summary>
        [Description("New User Enrolled")]
        Enroll = 0,

        /// <summary>
        /// Device activation confirmation.
        /// </summary>
        [Description("Device Activated")]
        ActivateDevice = 1,

        // Authentication Notifications

        /// <summary>
        /// Email sending an OTP code.
        /// </summary>
        [Description("Send OTP Email")]
        SendOtp = 2,

        /// <summary>
        /// Email sending a temporary OTP.
        /// </summary>
        [Description("Send Temporary OTP")]
        SendTemporaryOtp = 3,

        /// <summary>
        /// Password reset request notification.
        /// </summary>
        [Description("Password Reset Request")]
        PasswordReset = 4,

        /// <summary>
        /// Password change confirmation.
        /// </summary>
        [Description("Password Changed")]
        PasswordChanged = 5,

        /// <summary>
        /// Password change/reset failed (e.g., password doesn't meet complexity requirements).
        /// </summary>
        [Description("Password Change Failed")]
        PasswordChangeFailed = 21,

        // Account Status

        /// <summary>
        /// Account locked notification.
        /// </summary>
        [Description("Account Locked")]
        AccountLocked = 6,

        /// <summary>
        /// Account unlocked notification.
        /// </summary>
        [Description("Account Unlocked")]
        AccountUnlocked = 7,

        /// <summary>
        /// Account disabled notification.
        /// </summary>
        [Description("Account Disabled")]
        AccountDisabled = 8,

        // Device Management

        /// <summary>
        /// Device provisioning notification.
        /// </summary>
        [Description("Device Provisioned")]
        DeviceProvisioning = 9,

        /// <summary>
        /// Device expiration warning.
        /// </summary>
        [Description("Device Expiring Soon")]
        DeviceExpiring = 10,

        // Push Authentication

        /// <summary>
        /// Push notification for device approval.
        /// </summary>
        [Description("Push Authentication Request")]
        PushAuthentication = 11,

        // System Notifications

        /// <summary>
        /// System maintenance/outage notification.
        /// </summary>
        [Description("System Alert")]
        SystemAlert = 12,

        /// <summary>
        /// License expiration warning.
        /// </summary>
        [Description("License Expiring")]
        LicenseExpiring = 13,

        /// <summary>
        /// Security alert notification.
        /// </summary>
        [Description("Security Alert")]
        SecurityAlert = 14,

        // SSO Sessions

        /// <summary>
        /// SSO account activation email.
        /// </summary>
        [Description("SSO Account Activation")]
        SsoAccountActivation = 15,

        /// <summary>
        /// SSO session expiring warning.
        /// </summary>
        [Description("SSO Session Expiring")]
        SsoSessionExpiring = 16,

        // Partner Management

        /// <summary>
        /// New partner/tenant welcome email.
        /// </summary>
        [Description("Tenant Welcome")]
        TenantWelcome = 17,

        /// <summary>
        /// Login credentials for new admin user.
        /// </summary>
        [Description("Login Information")]
        LoginInformation = 18,

        /// <summary>
        /// Admin account access notification.
        /// </summary>
        [Description("Account Access")]
        AccountAccess = 19,

        /// <summary>
        /// Push Yes/No SMS notification for user authentication.
        /// </summary>
        [Description("Push Yes/No SMS")]
        PushYesNoSms = 20,

        /// <summary>
        /// SMS notification sending an OTP code.
        /// </summary>
        [Description("Send OTP SMS")]
        SendOtpSms = 22,

        /// <summary>
        /// IVR call message containing OTP code for user authentication.
        /// </summary>
        [Description("IVR OTP Message")]
        IvrOtpMessage = 23,

        /// <summary>
        /// IVR message confirming successful authentication.
        /// </summary>
        [Description("IVR Auth Success")]
        IvrAuthSuccess = 24,

        /// <summary>
        /// IVR message indicating authentication failure.
        /// </summary>
        [Description("IVR Auth Failure")]
        IvrAuthFailure = 25,

        /// <summary>
        /// SMS message containing device activation link.
        /// </summary>
        [Description("Activate Device SMS")]
        ActivateDeviceSms = 26,

        /// <summary>
        /// Terms of Use notification email.
        /// </summary>
        [Description("Terms Of Use")]
        TermsOfUse = 27,

        /// <summary>
        /// SMS telling the user a transaction's new status.
        /// </summary>
        [Description("Transaction Status SMS")]
        TransactionStatusSms = 28
    }
}
