/*
 * Individual API permissions numbered 1 to 53 without gaps. System is imported for the Obsolete
 * attribute, which marks seven members: ValidateCsc, AddPushAccount, ProvisionSso,
 * ProvisionSsoAccount, CreateCompany, WriteRestLog and WriteLogBypassCode. The obsolete members
 * still hold their numbers, so every value stays where it is.
 */
using System;

namespace DalveVan.Enums
{
    public enum ApiPermissionsEnum
    {
        ValidateOtp = 1,

        /// <summary>
        /// Kept as value 2; any code that refers to it gets a build warning.
        /// </summary>
        [Obsolete]
        ValidateCsc = 2,
        ValidateOtpPin = 3,
        CreateServerChallenge = 4,
        CreateSessionToken = 5,
        CheckSessionToken = 6,
        ExpireSessionToken = 7,
        FidoU2FEnroll = 8,
        FidoU2FSign = 9,
        FidoU2FDelete = 10,
        ValidateUser = 11,
        AddUser = 12,
        UpdateUser = 13,
        DeleteUser = 14,
        ChangeUserPassword = 15,
        FindUser = 16,
        FindUsers = 17,

        [Obsolete]
        AddPushAccount = 18,
        DeletePushAccount = 19,
        ProvisionTokenOta = 20,
        ProvisionTokenQr = 21,

        [Obsolete]
        ProvisionSso = 22,

        [Obsolete]
        ProvisionSsoAccount = 23,
        SendDeviceActivation = 24,
        SendPasswordRecovery = 25,
        DeviceStatus = 26,
        DeleteDevice = 27,
        DeviceAssignment = 28,
        DeviceActivation = 29,
        FindDevice = 30,
        AddU2FDevice = 31,
        AddOathDevice = 32,
        SendPushApp = 33,
        SendPushVoice = 34,
        SendPushU2FApp = 35,
        SendPushOtp = 36,
        SendPushSms = 37,
        SendPushCancel = 38,
        GetVerifyMethods = 39,
        SyncOtp = 40,
        SendOtpSms = 41,
        SendOtpEmail = 42,
        SendOtpVoice = 43,
        DirectorySync = 44,
        EventLogSync = 45,

        [Obsolete]
        CreateCompany = 46,

        [Obsolete]
        WriteRestLog = 47,

        [Obsolete]
        WriteLogBypassCode = 48,

        Fido2Attestation = 49,
        Fido2Assertion = 50,
        Fido2List = 51,
        Fido2Delete = 52,
        GetLicense = 53
    }
}
