namespace DalveVan.Constants;

/// <summary>
/// Closed set of audit result codes, written to [PartnerUserAudit].[ResultCode]. Shaped like
/// AuditAction: only the static entries below exist, so entries compare by reference. Success is
/// 0; failures are 9000 and up (9001: user not found by FindUser, 9116: push answered too early).
/// </summary>
public sealed class AuditResultCode
{
    private AuditResultCode(int code)
    {
        Code = code;
    }

    public int Code { get; }

    public static AuditResultCode Success { get; } = new AuditResultCode(0);
    public static AuditResultCode AccountExpired { get; } = new AuditResultCode(9000);
    public static AuditResultCode PartnerUserNotFound { get; } = new AuditResultCode(9001);
    public static AuditResultCode ApiAccessViolation { get; } = new AuditResultCode(9002);
    public static AuditResultCode AuthnReqIdInvalid { get; } = new AuditResultCode(9003);
    public static AuditResultCode BogusFIDOAppId { get; } = new AuditResultCode(9004);
    public static AuditResultCode BogusFindUserFilter { get; } = new AuditResultCode(9005);
    public static AuditResultCode BogusOTP { get; } = new AuditResultCode(9006);
    public static AuditResultCode BogusPhysicalDeviceId { get; } = new AuditResultCode(9007);
    public static AuditResultCode BogusSerialNumber { get; } = new AuditResultCode(9008);
    public static AuditResultCode BogusUniqueDeviceId { get; } = new AuditResultCode(9009);
    public static AuditResultCode CreateTransactionFailed { get; } = new AuditResultCode(9010);
    public static AuditResultCode DatabaseError { get; } = new AuditResultCode(9011);
    public static AuditResultCode DeleteStaleKeysFailed { get; } = new AuditResultCode(9012);
    public static AuditResultCode DeleteUserFailed { get; } = new AuditResultCode(9013);
    public static AuditResultCode DeviceAlreadyProvisioned { get; } = new AuditResultCode(9014);
    public static AuditResultCode DeviceAssignedToDifferentPartner { get; } = new AuditResultCode(9015);
    public static AuditResultCode DeviceDisabled { get; } = new AuditResultCode(9016);
    public static AuditResultCode DeviceExpired { get; } = new AuditResultCode(9017);
    public static AuditResultCode DeviceInUse { get; } = new AuditResultCode(9018);
    public static AuditResultCode DeviceInvalid { get; } = new AuditResultCode(9019);
    public static AuditResultCode DeviceIsNotAChallengeDevice { get; } = new AuditResultCode(9020);
    public static AuditResultCode DeviceNotAssigned { get; } = new AuditResultCode(9021);
    public static AuditResultCode DeviceNotFound { get; } = new AuditResultCode(9022);
    public static AuditResultCode DeviceNotSpecified { get; } = new AuditResultCode(9023);
    public static AuditResultCode DeviceTypeInvalid { get; } = new AuditResultCode(9024);
    public static AuditResultCode DiagnosticTrace { get; } = new AuditResultCode(9025);
    public static AuditResultCode EmailSendError { get; } = new AuditResultCode(9026);
    public static AuditResultCode EnrollPartnerFailed { get; } = new AuditResultCode(9027);
    public static AuditResultCode EnrollPartnerSendNotificationFailed { get; } = new AuditResultCode(9028);
    public static AuditResultCode EnrollPartnerUserFailed { get; } = new AuditResultCode(9029);
    public static AuditResultCode EnrollUserFailed { get; } = new AuditResultCode(9030);
    public static AuditResultCode EnrollUserSendNotificationFailed { get; } = new AuditResultCode(9031);
    public static AuditResultCode FindUsersFailed { get; } = new AuditResultCode(9032);
    public static AuditResultCode InvalidDeviceConfig { get; } = new AuditResultCode(9033);
    public static AuditResultCode InvalidPartnerUserLogin { get; } = new AuditResultCode(9034);
    public static AuditResultCode MaximumCardUsesExceeded { get; } = new AuditResultCode(9035);
    public static AuditResultCode MaximumDevicesExceeded { get; } = new AuditResultCode(9036);
    public static AuditResultCode MaximumFailedOTPRequestsExceeded { get; } = new AuditResultCode(9037);
    public static AuditResultCode MaximumLoginPartnerUserAttemptsExceeded { get; } = new AuditResultCode(9038);
    public static AuditResultCode NoAdminDeviceDefined { get; } = new AuditResultCode(9039);
    public static AuditResultCode NoChallengeDevicesDefined { get; } = new AuditResultCode(9040);
    public static AuditResultCode NoDevicesDefined { get; } = new AuditResultCode(9041);
    public static AuditResultCode NoPushTokenForUser { get; } = new AuditResultCode(9042);
    public static AuditResultCode OTPInvalid { get; } = new AuditResultCode(9043);
    public static AuditResultCode OTPTypeInvalid { get; } = new AuditResultCode(9044);
    public static AuditResultCode PartnerLoginFailed { get; } = new AuditResultCode(9045);
    public static AuditResultCode PartnerNotFound { get; } = new AuditResultCode(9046);
    public static AuditResultCode PartnerUserFIDOU2FDeleteSecurityKeyFailed { get; } = new AuditResultCode(9047);
    public static AuditResultCode PartnerUserFIDOU2FInvalidAppID { get; } = new AuditResultCode(9048);
    public static AuditResultCode PartnerUserFIDOU2FInvalidAttestationError { get; } = new AuditResultCode(9049);
    public static AuditResultCode PartnerUserFIDOU2FInvalidAttestationSig { get; } = new AuditResultCode(9050);
    public static AuditResultCode PartnerUserFIDOU2FInvalidChallenge { get; } = new AuditResultCode(9051);
    public static AuditResultCode PartnerUserFIDOU2FInvalidPubKey { get; } = new AuditResultCode(9052);
    public static AuditResultCode PartnerUserFIDOU2FInvalidRegData { get; } = new AuditResultCode(9053);
    public static AuditResultCode PartnerUserFIDOU2FInvalidSessionIdData { get; } = new AuditResultCode(9054);
    public static AuditResultCode PartnerUserFIDOU2FInvalidSignData { get; } = new AuditResultCode(9055);
    public static AuditResultCode PartnerUserFIDOU2FInvalidSignDataInvalid { get; } = new AuditResultCode(9056);
    public static AuditResultCode PartnerUserFIDOU2FInvalidVersion { get; } = new AuditResultCode(9057);
    public static AuditResultCode PartnerUserFIDOU2FNoEnrolledDevices { get; } = new AuditResultCode(9058);
    public static AuditResultCode PartnerUserFIDOU2FNoUserPresence { get; } = new AuditResultCode(9059);
    public static AuditResultCode PartnerUserFIDOU2FPrepareSignDataError { get; } = new AuditResultCode(9060);
    public static AuditResultCode PartnerUserLoginDisabled { get; } = new AuditResultCode(9061);
    public static AuditResultCode PartnerUserLoginFailed { get; } = new AuditResultCode(9062);
    public static AuditResultCode PartnerUserLoginFailedInvalidOTP { get; } = new AuditResultCode(9063);
    public static AuditResultCode PartnerUserLoginFailedNotAdmin { get; } = new AuditResultCode(9064);
    public static AuditResultCode PartnerUserLoginFailedPasswordExpired { get; } = new AuditResultCode(9065);
    public static AuditResultCode PartnerUserPasswordRecoveryTokenNotFound { get; } = new AuditResultCode(9066);
    public static AuditResultCode PartnerUserSendPasswordEmailFailed { get; } = new AuditResultCode(9067);
    public static AuditResultCode PinResetMode { get; } = new AuditResultCode(9068);
    public static AuditResultCode Provisioned { get; } = new AuditResultCode(9069);
    public static AuditResultCode PushAuthIdFailure { get; } = new AuditResultCode(9070);
    public static AuditResultCode PushAutoCanceled { get; } = new AuditResultCode(9071);
    public static AuditResultCode PushBadInvalid { get; } = new AuditResultCode(9072);
    public static AuditResultCode PushBadTokenTypeFailure { get; } = new AuditResultCode(9073);
    public static AuditResultCode PushExpiredFailure { get; } = new AuditResultCode(9074);
    public static AuditResultCode PushFailure { get; } = new AuditResultCode(9075);
    public static AuditResultCode PushRejectByUser { get; } = new AuditResultCode(9076);
    public static AuditResultCode PushTokenAlreadyExistsForDevice { get; } = new AuditResultCode(9077);
    public static AuditResultCode Reprovisioned { get; } = new AuditResultCode(9078);
    public static AuditResultCode SMSSendError { get; } = new AuditResultCode(9079);
    public static AuditResultCode SSOAccountActivationIdNotSpecified { get; } = new AuditResultCode(9080);
    public static AuditResultCode SSOAccountProvisionApps { get; } = new AuditResultCode(9081);
    public static AuditResultCode SSOActivationAccountAlreadyProvisioned { get; } = new AuditResultCode(9082);
    public static AuditResultCode SSOPolicyException { get; } = new AuditResultCode(9083);
    public static AuditResultCode SendOTPExpired { get; } = new AuditResultCode(9084);
    public static AuditResultCode SendOTPInvalidDeliveryMethod { get; } = new AuditResultCode(9085);
    public static AuditResultCode SendPushInvalidDeliveryMethod { get; } = new AuditResultCode(9086);
    public static AuditResultCode SessionTokenCreationFailed { get; } = new AuditResultCode(9087);
    public static AuditResultCode SessionTokenDeleteFailed { get; } = new AuditResultCode(9088);
    public static AuditResultCode SessionTokenInvalid { get; } = new AuditResultCode(9089);
    public static AuditResultCode SyncEventLogFailed { get; } = new AuditResultCode(9090);
    public static AuditResultCode SyncEventLogNothingToSync { get; } = new AuditResultCode(9091);
    public static AuditResultCode SyncUserFailed { get; } = new AuditResultCode(9092);
    public static AuditResultCode SystemTrace { get; } = new AuditResultCode(9093);
    public static AuditResultCode TimeDriftInvalid { get; } = new AuditResultCode(9094);
    public static AuditResultCode UpdateDeviceUserDefinedNameFailed { get; } = new AuditResultCode(9095);
    public static AuditResultCode UpdateTransactionApprovalCodeMismatch { get; } = new AuditResultCode(9096);
    public static AuditResultCode UpdateTransactionReferenceCodeNotFound { get; } = new AuditResultCode(9097);
    public static AuditResultCode UpdateTransactionReferenceCodeNotSpecified { get; } = new AuditResultCode(9098);
    public static AuditResultCode UpdateTransactionStatusFailed { get; } = new AuditResultCode(9099);
    public static AuditResultCode UpdateTransactionStatusInvalid { get; } = new AuditResultCode(9100);
    public static AuditResultCode UpdateUserFailed { get; } = new AuditResultCode(9101);
    public static AuditResultCode PushBadTooEarly { get; } = new AuditResultCode(9116);
}
