/*
 * Checks a one-time password sent for a partner user or for a printed serial number, and fills in
 * the result state that callers read afterwards. ValidateOtpInternal loads the partner settings
 * and key provider, then checks the login name, the user and the serial. It finds the matching
 * devices and settles any pending SMS/email push before it tries each device's code by OTP type:
 * event counter, time window, matrix challenge or OCRA. A match updates the device row and can
 * record the used code. The offline code helpers then fill OfflineCodes, while a full miss raises
 * the failure counts on the devices. Instance state such as OfflineCodes, ErrorMsg, ErrorCode,
 * PushSecondsRemaining, OcraServerCode and _validateAsPartOfActivate carries results between these
 * methods and back to the caller.
 */
using Newtonsoft.Json;
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Crypto;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using QRCoder;
using System.ServiceModel;

using Claim = System.Security.Claims.Claim;
using ClaimsIdentity = System.Security.Claims.ClaimsIdentity;

namespace DalveVan
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Returns true only on an accepted code, a bypass or a completed push, and writes an
        /// authentication history entry on most exits. numberOfflineCodes is passed through to the
        /// offline code helpers, where 0 asks for no codes and -1 asks for one window's worth.
        /// </summary>
        private bool ValidateOtpInternal(Connection conn, TablePartner partner, string authServerPartnerUserLoginName, string authOtp,
            string printedSerialNumber, short numberOfflineCodes)
        {
            // Cleared first so that a failed call, or a success that produces no codes, does not
            // return codes left over from an earlier call on this instance.
            OfflineCodes = string.Empty;

            var partnerId = partner.Id;

            var isettings = new InterfacePartnerSettings();
            // Default settings stand in when the partner has none stored. These settings later
            // supply the expiration date and the failure limit used when no device matches.
            var settings = isettings.FindPartnerSettingsByPartnerId(conn, partnerId) ?? isettings.GetDefaultSettings();
            // Starts with no key provider. When the settings name an encryption type, its text is
            // parsed into KeyManagementProviderEnum, so that text must match an enum name or
            // Enum.Parse throws. The same keyManagement object is passed to every Hotp call below.
            var keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            if (settings.EncyptionType != null)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), settings.EncyptionType.ToString());
                keyManagement.SetInfo();
            }

            var ipu = new InterfacePartnerUser();
            var user = new TablePartnerUser();
            // The value -1 means "no known user" throughout. It picks the partner-wide device
            // lookup further down and is the id logged on early failures.
            var partnerUserId = -1;

            // Runs before the user lookup, so a rejected login name and serial pair is logged with
            // partnerUserId -1.
            if (!VerifyLoginNameAndPrintedSerialNumber(authServerPartnerUserLoginName, printedSerialNumber, partnerId))
            {
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Warning, printedSerialNumber, partnerId);
                return false;
            }

            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                user = ipu.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName);
                partnerUserId = user?.Id ?? -1;
                if (user != null)
                {
                    if (!IsPartnerUserEnabled(user.DisabledDate, partnerId, partnerUserId))
                    {
                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.ActionRequired, printedSerialNumber, partnerId);
                        return false;
                    }

                    // A user with MFA bypass is accepted here, before any serial or OTP value
                    // check, and the history entry records BypassMFA instead of Otp.
                    if (IsBypassMFAEnabled(user.BypassMFA.ToBoolean(), authServerPartnerUserLoginName, partnerId, partnerUserId))
                    {
                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.BypassMFA, AuditSeverity.Information, printedSerialNumber, partnerId);
                        return true;
                    }
                }
                else
                {
                    // A login name that names no user of this partner is a severe failure and is
                    // logged both as a login failure and in the history.
                    LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, null, AuditSeverity.Severe);
                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Severe, printedSerialNumber, partnerId);
                    return false;
                }
            }
            else
            {
                // With no login name, the new, empty TablePartnerUser is kept as the user. Its
                // PushToken, SMSEmail and Salt are what the push checks below read.
                user.Id = -1;
            }

            // Trimmed before the override checks, the ten-character limits and the equality
            // comparisons, so surrounding spaces do not change any of them.
            authOtp = authOtp.Trim();

            if (!CheckPrintedSerialNumberValue(partner, user, AuditType.ServerAuth, _validateOtpOverride, printedSerialNumber))
            {
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Severe, printedSerialNumber, partnerId);
                return false;
            }

            if (!CheckOtpValue(partner, user, AuditType.ServerAuth, _validateOtpOverride, authOtp))
            {
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Severe, printedSerialNumber, partnerId);
                return false;
            }

            // Its return value is not used, so validation carries on whatever this check finds.
            VerifyExpirationDate(settings.ExpirationDate, partnerId, partnerUserId);

            // get all available devices by matching printedSerialNumber with all devices
            var interfaceDevice = new InterfaceDevice();
            // Without a user, devices are searched by serial across the whole partner. With a
            // user, only that user's devices carrying the serial are searched.
            TableDevice[] devices = partnerUserId == -1
                ? interfaceDevice.FindDeviceByPrintedSerialNumberAndByPartnerId(conn, partnerId, printedSerialNumber)
                : interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUserId, printedSerialNumber);
            // A null array means no device was found. VerifyPrintedSerialNumber only decides how
            // the failure is logged: a bad serial is severe, while a valid serial with no device
            // is a warning. Both paths return false.
            if (devices == null)
            {
                if (!VerifyPrintedSerialNumber(printedSerialNumber, partnerId, partnerUserId))
                {
                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Severe, printedSerialNumber, partnerId);
                    return false;
                }

                LogPartnerUserDeviceMissing(printedSerialNumber, partnerId, partnerUserId, null, AuditSeverity.Warning);
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Warning, printedSerialNumber, partnerId);
                return false;
            }

            // For serial-only requests outside an admin check, one matched device belonging to
            // another partner is enough to refuse the whole request.
            if (authServerPartnerUserLoginName.IsNullOrEmpty() && !AdminCheckOtp && devices.Any(dev => dev.PartnerId.Value != partnerId))
            {
                LogPartnerUserDeviceInvalid(printedSerialNumber, partnerId, partnerUserId);
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Severe, printedSerialNumber, partnerId);
                return false;
            }

            // A numeric code of one to ten characters is treated as a code the user typed in. Any
            // push in progress is reset and logged as cancelled by that code before the code is
            // checked below.
            if (authOtp.Length > 0 && authOtp.Length <= 10 && authOtp.IsValidLong())
            {
                // if there were push authentications in progress or the user manually entered otp code, cancel any push authentications
                if (!user.PushToken.IsNullOrEmpty() || !user.SMSEmail.IsNullOrEmpty())
                {
                    ResetPushRequestInfo(conn, user, AuditAction.AuthVerifyPushLogin, AuditSeverity.Warning);
                    LogPartnerPushAutoCanceledByOTP(partnerId, partnerUserId);
                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.Warning, printedSerialNumber, partnerId);
                }
            }

            // check if we're in an SMS/Email push
            if (user.PushToken.IsNullOrEmpty() && !user.SMSEmail.IsNullOrEmpty())
            {
                // Handles an SMS/email push with no mobile push token. Any exception raised inside
                // it is logged as ActionRequired and turns into false.
                try
                {
                    var pushExpired = false;
                    // An expired push does not return here. It sets pushExpired and the friendly
                    // message so that the shared reset below still runs, and the method then
                    // returns false.
                    if (user.IsPushRequestExpired(out var pushExpirationTime))
                    {
                        LogPartnerSendOTPPushExpired(pushExpirationTime, partnerId, partnerUserId);
                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.Severe, printedSerialNumber, partnerId);
                        pushExpired = true;
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED_FRIENDLY");
                    }
                    else if (user.IsPushRequestForMobileApp(authOtp) && !authOtp.Equals(user.Salt))
                    {
                        // A value recognised as a mobile app push request must equal the user's
                        // Salt. Any other value is logged as an invalid token, the push is reset,
                        // and validation fails.
                        LogPartnerSendOTPPushInvalidUserToken(authOtp, partnerId, partnerUserId);
                        ResetPushRequestInfo(conn, user, AuditAction.AuthVerifyPushLogin, AuditSeverity.Warning);
                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.Severe, printedSerialNumber, partnerId);
                        return false;
                    }

                    // The type is read before ResetPushRequestInfo runs, so the success log
                    // reports the type held when the request arrived.
                    var pushTokenType = user.PushTokenType;
                    ResetPushRequestInfo(conn, user, AuditAction.AuthVerifyPushLogin, AuditSeverity.Warning);
                    if (pushExpired)
                    {
                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.Warning, printedSerialNumber, partnerId);
                        return false;
                    }

                    LogPartnerUserPushOK(pushTokenType, partnerId, partnerUserId);
                    // A completed push also hands out offline codes, taken from the first enabled
                    // event-based device among the matches.
                    GenerateOffLineCodes(keyManagement, devices, numberOfflineCodes);
                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.Success, printedSerialNumber, partnerId);
                    return true;
                }
                catch (Exception ex)
                {
                    LogPartnerSendOTPPushFailed(ex.Message, partnerId, partnerUserId, null, null, AuditSeverity.ActionRequired);
                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.ActionRequired, printedSerialNumber, partnerId);
                    return false;
                }
            }
            // Reached when the user has both a push token and SMSEmail, because the branch above
            // returns on every path. An outstanding push is either expired, which resets it and
            // fails, or still waiting.
            if (!user.SMSEmail.IsNullOrEmpty())
            {
                if (user.IsPushRequestExpired(out var pushExpirationTime))
                {
                    LogPartnerSendOTPPushExpired(pushExpirationTime, partnerId, partnerUserId);
                    ResetPushRequestInfo(conn, user, AuditAction.AuthVerifyPushLogin, AuditSeverity.Warning);
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_EXPIRED_FRIENDLY");
                    return false;
                }

                // The remaining time is cut to whole seconds. For example, an expiry 89.7 seconds
                // ahead gives 89; a push that is still waiting always returns false with
                // PushBadTooEarly.
                PushSecondsRemaining = (int)pushExpirationTime.Subtract(DateTime.Now).TotalSeconds;
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_SENDOTP_PUSH_TOO_EARLY");
                ErrorCode = AuditResultCode.PushBadTooEarly;
                // cancel the push authentication if the otp is different than the Salt to prevent
                // spamming notifications to an end user device if a developer is querying the server
                // for the otp. NOTE: do not reset PushRequestInitiationDate back so that we retain the original push request initialization date
                if (!authOtp.Equals(user.Salt))
                {
                    CancelPushMessage(conn, partner, user, false, true, AuditAction.AuthVerifyPushLogin);
                }

                // The history entry for this too-early result is written only when
                // Server.LogResultCode9116 is enabled.
                if (SyleLioConfiguration.GetConfigParameterBool("Server.LogResultCode9116"))
                {
                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Push, AuditSeverity.Warning, printedSerialNumber, partnerId);
                }

                return false;
            }

            // Codes longer than ten characters are refused before any device is tried. Non-numeric
            // codes of ten characters or fewer still go on to the device checks.
            if (authOtp.Length > 10)
            {
                LogPartnerUserInvalidAuthId(authOtp, partnerId, partnerUserId);
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Warning, printedSerialNumber, partnerId);
                return false;
            }

            // Devices are tried in array order, and the first match returns true. A device that
            // fails its checks usually hands over to the next one. An assigned-user mismatch, any
            // matrix failure and failed device updates end the whole call instead.
            foreach (var dev in devices)
            {
                // Cleared for each device so an OCRA value set while trying an earlier device is
                // not left behind.
                OcraServerCode = string.Empty;
                // verify device otp
                if (dev.AssignedPartnerUserId.HasValue || !printedSerialNumber.IsNullOrEmpty())
                {
                    // The assigned-user check is skipped during activation and for serial-only
                    // requests. When it fails, the whole validation fails, not just this device.
                    if (!_validateAsPartOfActivate &&
                        !authServerPartnerUserLoginName.IsNullOrEmpty() && !VerifyDeviceAssignedUser(dev, partner.Id, partnerUserId))
                    {
                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Severe, printedSerialNumber, partnerId);
                        return false;
                    }

                    // we might be overwriting validate here
                    // we can overwrite validate as part of activate here, since we've already checked the overall validation case here, before we enter handling the time based otp's we can always reset validate back to default
                    if (VerifyDeviceStatus(dev, partner.Id, partnerUserId, printedSerialNumber))
                    {
                        // The activation flag is copied and then cleared, so the wider activation
                        // windows apply to this one device only. Every later device, and every
                        // later call, uses the normal window sizes.
                        var activate = _validateAsPartOfActivate;
                        _validateAsPartOfActivate = false;
                        // One timestamp is shared by the used-code record and the device's
                        // LastOTPValidation for this attempt.
                        var authDate = DateTime.Now;

                        // check if the token is currently awaiting a push ack
                        if (VerifySendOTP(conn, dev, devices, partnerId, partnerUserId, authOtp, authDate, keyManagement, numberOfflineCodes))
                        {
                            return true;
                        }

                        // Only the temporary OTP path writes its own history entry here, using the
                        // device's serial rather than the one in the request.
                        if (VerifyTemporaryOTP(conn, dev, devices, partnerId, partnerUserId, authOtp, authDate, keyManagement, numberOfflineCodes))
                        {
                            LogAuthenticationHistory(partnerUserId, AuthenticationMethod.TempOtp, AuditSeverity.Success, dev.PrintedSerialNumber, partnerId);
                            return true;
                        }

                        // Email and SMS OTP devices are never checked by algorithm. For them, only
                        // the send-OTP and temporary OTP checks above can succeed.
                        if (dev.OTPType != (int)TokenTypeEnum.EmailOTP && dev.OTPType != (int)TokenTypeEnum.SMSOTP)
                        {
                            var secret = dev.SecretKey.ToByte();
                            var ipou = new InterfacePartnerUserOtp();
                            var oath = new OathAuthenticationApi();
                            if (dev.OTPType == (int)TokenTypeEnum.Hotp_Event || dev.OTPType == (int)TokenTypeEnum.HotpAlt_Event ||
                                dev.OTPType == (int)TokenTypeEnum.Hotp_Event_Nist || dev.OTPType == (int)TokenTypeEnum.Hotp_Event_Nist_Alt ||
                                dev.OTPType == (int)TokenTypeEnum.Hotp_Event_Crypto)
                            {
                                // verify event
                                var counter = dev.NextCounter.ToInt64();
                                // Max uses is measured from the starting counter. For example,
                                // StartingCounter 100 with MaxUses 50 is exceeded once NextCounter
                                // reaches 151. A MaxUses of zero, or one equal to the default,
                                // turns the limit off.
                                var startCounter = dev.StartingCounter.ToInt64();
                                // don't validate event-based tokens in past the max uses
                                var devMaxUses = dev.MaxUses.ToInt64();
                                var defaultMaxUses = InterfaceDevice.MaxUses.ToInt64();
                                if (counter > devMaxUses + startCounter && devMaxUses != 0 &&
                                    devMaxUses != defaultMaxUses)
                                {
                                    LogPartnerUserDeviceExceededMaxUses(dev.PrintedSerialNumber, devMaxUses, partnerId, partnerUserId);
                                    // The limit is always logged when it is exceeded. The device
                                    // is skipped only when SoftFailMaxUsesWarningOnly returns
                                    // true; otherwise its code is still checked.
                                    if (SoftFailMaxUsesWarningOnly())
                                    {
                                        continue;
                                    }
                                }

                                // The event window looks ahead from the next counter. For example,
                                // NextCounter 40 with a window of 10 tries counters 40 to 49, and
                                // a match at 43 stores 44. Activation uses
                                // EventWindowOverrideUnits in place of the device's window.
                                var eventWindowSize = (!activate) ? dev.OTPWindowSize.Value : EventWindowOverrideUnits;
                                var sha = GetHmacShaFromOtpType(dev.OTPType);
                                for (short i = 0; i < eventWindowSize; i++)
                                {
                                    var generatedOtp = oath.Hotp(keyManagement, secret, counter, false, dev.OTPLength, sha);
                                    if (generatedOtp != authOtp) { counter++; continue; }
                                    // Recording event codes in the used-code table is on by
                                    // default and can be turned off with
                                    // Server.LogEventOtpUsageInOtpTable.
                                    if (SyleLioConfiguration.GetConfigParameterBool("Server.LogEventOtpUsageInOtpTable", true))
                                    {
                                        var partnerUserOtp = new TablePartnerUserOTP
                                        {
                                            PartnerUserId = partnerUserId,
                                            OTP = authOtp,
                                            UsedDate = authDate,
                                            Counter = counter.ToString(),
                                            PrintedSerialNumber = dev.PrintedSerialNumber
                                        };
                                        ipou.InsertPartnerUserOtp(conn, partnerUserOtp);
                                    }

                                    dev.LastOTPValidation = authDate;
                                    // Moving NextCounter past the matched counter means that code,
                                    // and every earlier code in the window, fails next time.
                                    counter += 1;
                                    dev.NextCounter = counter.ToString();
                                    dev.FailedOTPRequests = 0;
                                    // do not ever mark a user's account to fail for "too many" otp failures
                                    if (!interfaceDevice.UpdateDevice(conn, dev, false))
                                    {
                                        LogPartnerUserDeviceUpdateFailed(dev.PrintedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId, null, AuditSeverity.ActionRequired);
                                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.ActionRequired, dev.PrintedSerialNumber, partnerId);
                                        return false;
                                    }
                                    // Runs after NextCounter is updated, so the offline codes
                                    // start at the first unused counter. The device is saved
                                    // first, so a failed save returns before any codes are
                                    // produced.
                                    GenerateOffLineCodeDevice(keyManagement, dev, numberOfflineCodes);
                                    if (SyleLioConfiguration.GetConfigParameterBool("Server.UpdateVirtualTokens", true))
                                    {
                                        // A failed virtual token counter update is logged but does
                                        // not stop the success.
                                        if (!interfaceDevice.UpdateVirtualTokenCounterByPrintedSerialNumber(conn, dev))
                                        {
                                            LogPartnerUserDeviceUpdateFailed(dev.PrintedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId, null, AuditSeverity.ActionRequired);
                                        }
                                    }
                                    UpdateSuccessfulOtpAttemptsAllDevices(conn, devices);
                                    LogPartnerUserEventOTPOK(dev.PrintedSerialNumber, partnerId, partnerUserId);
                                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Information, dev.PrintedSerialNumber, partnerId);
                                    return true;
                                }
                            }
                            else if (OTPTypeExtensions.IsTokenTimeBased(dev.OTPType))
                            {
                                // verify time based
                                var defaultTimeBasedCounter =
                                    Util.GetCurrentTimeCounter(dev.StartingCounter.ToInt64(), dev.OTPWindowSize.Value, _timeServer);
                                long nextCounterAdjustment = 0;
                                // Stored drift in NextCounter is applied to hardware tokens, and
                                // to soft tokens only when drift correction is enabled for them.
                                if (!dev.IsTokenSoftToken() || UseDriftCorrectionForSoftTokens())
                                {
                                    nextCounterAdjustment = dev.NextCounter.ToInt64();
                                }
                                var counter = defaultTimeBasedCounter + nextCounterAdjustment;

                                // The search reaches five steps either side by default. Activation
                                // uses TimeWindowOverrideUnits, and otherwise the device's
                                // TimeDrift is used. A drift below 3 is logged only for mobile and
                                // CR devices and is still used.
                                short timeWindowSize = 5;
                                if (activate)
                                {
                                    timeWindowSize = TimeWindowOverrideUnits;
                                }
                                else if (dev.TimeDrift.HasValue)
                                {
                                    timeWindowSize = dev.TimeDrift.Value;
                                    if (timeWindowSize < 3)
                                    {
                                        // only log on  mobile and cr device time drift is too low
                                        if (dev.DeviceType == (int)DeviceTypeEnum.SyleLioMobileDevice || dev.DeviceType == (int)DeviceTypeEnum.SyleLioCRDevice)
                                        {
                                            LogPartnerUserTimeDriftLow(dev.PrintedSerialNumber, timeWindowSize.ToString(), partnerId, partnerUserId);
                                        }
                                    }
                                }

                                // The loop tries 2w+1 counters centred on the expected one. For
                                // example, expected counter 1000, stored drift 2 and w 5 give
                                // counters 997 to 1007. A match at 1004 stores a drift of 4 for
                                // next time.
                                counter = counter - timeWindowSize;

                                var sha = GetHmacShaFromOtpType(dev.OTPType);
                                var startCounter = (short)(timeWindowSize * -1);
                                for (short i = startCounter; i <= timeWindowSize; i++)
                                {
                                    // The PIN variant takes the device PIN, or an empty string
                                    // when there is none, and does not take the sha argument.
                                    // Every other time type uses the sha derived from the OTP
                                    // type.
                                    var generatedOtp = dev.OTPType switch
                                    {
                                        ((int)TokenTypeEnum.Hotp_Time) => oath.Hotp(keyManagement, secret, counter, false, dev.OTPLength, sha),
                                        ((int)TokenTypeEnum.Hotp_Time_Pin) => oath.Hotp(keyManagement, secret, counter, dev.PIN.IsNullOrEmpty() ? string.Empty : dev.PIN,false, dev.OTPLength),
                                        _ => oath.Hotp(keyManagement, secret, counter, false, dev.OTPLength, sha),
                                    };
                                    if (generatedOtp != authOtp) { counter++; continue; }
                                    // we only need to check the otp table for the more aggressive time otps
                                    // the less aggressive ones dont need to worry about re-use in the window - and we
                                    // dont need to check the entire window for that case.
                                    if (dev.OTPType == (int)TokenTypeEnum.Hotp_Time ||
                                        dev.OTPType == (int)TokenTypeEnum.Hotp_Time_Pin ||
                                        dev.OTPType == (int)OTPTypeEnum.Soft4QRSha256 || dev.OTPType == (int)OTPTypeEnum.Soft4QRSha512)
                                    {
                                        // Only these types are checked against the used-code
                                        // table. A matching code already recorded for this counter
                                        // and serial number is refused.
                                        if (ipou.IsTimeOtpUsed(conn, counter.ToString(), dev.PrintedSerialNumber))
                                        {
                                            // A reused code stops searching this device with
                                            // break, not return, so later devices are still tried.
                                            // The already-used message stays in ErrorMsg unless it
                                            // is replaced later.
                                            LogPartnerUserTimeOTPAlreadyUsed(dev.PrintedSerialNumber, authOtp, counter.ToString(), ipou.GetLastError(), partnerId, partnerUserId);
                                            ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_TIME_OTP_ALREADY_USED_EXTERNAL");
                                            break;
                                        }
                                    }

                                    // Every time-based match is recorded here, whatever its type.
                                    // This is what lets the reuse check above catch the same code
                                    // later.
                                    var partnerUserOtp = new TablePartnerUserOTP
                                    {
                                        PartnerUserId = partnerUserId,
                                        OTP = authOtp,
                                        UsedDate = authDate,
                                        Counter = counter.ToString(),
                                        PrintedSerialNumber = dev.PrintedSerialNumber
                                    };
                                    ipou.InsertPartnerUserOtp(conn, partnerUserOtp);
                                    dev.LastOTPValidation = authDate;
                                    // NextCounter stores the offset from the expected counter, not
                                    // an absolute counter, and that offset is added back on the
                                    // next validation.
                                    dev.NextCounter = (counter - defaultTimeBasedCounter).ToString();

                                    dev.FailedOTPRequests = 0;
                                    // do not ever mark a user's account to fail for "too many" otp failures
                                    if (!interfaceDevice.UpdateDevice(conn, dev, false))
                                    {
                                        LogPartnerUserDeviceUpdateFailed(dev.PrintedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId, null, AuditSeverity.ActionRequired);
                                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.ActionRequired, dev.PrintedSerialNumber, partnerId);
                                        return false;
                                    }
                                    // The whole device set is passed in, and only event-based
                                    // devices produce codes. So a time-based match can still
                                    // return codes from an enabled event device that shares the
                                    // serial.
                                    GenerateOffLineCodes(keyManagement, devices, numberOfflineCodes);
                                    UpdateSuccessfulOtpAttemptsAllDevices(conn, devices);
                                    // The history severity comes from LogPartnerUserTimeOTP, which
                                    // is given both the expected counter and the matched one.
                                    var auditSeverity = LogPartnerUserTimeOTP(dev.PrintedSerialNumber, defaultTimeBasedCounter, counter, partnerId, partnerUserId);
                                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, auditSeverity, dev.PrintedSerialNumber, partnerId);
                                    return true;
                                }
                            }
                            else if (dev.OTPType == (int)TokenTypeEnum.Matrix_OTP)
                            {
                                // verify matrix otp
                                long counter = 0;
                                long devMaxUses = 0;
                                try
                                {
                                    counter = dev.NextCounter.ToInt64();
                                }
                                catch { }
                                try
                                {
                                    devMaxUses = dev.MaxUses.ToInt64();
                                }
                                catch { }
                                // Unlike event tokens, this limit ignores the starting counter. An
                                // exceeded device is only logged, and the loop moves on to the
                                // next device.
                                if (counter > devMaxUses && devMaxUses != 0)
                                {
                                    LogPartnerUserDeviceExceededMaxUses(dev.PrintedSerialNumber, devMaxUses, partnerId, partnerUserId);
                                }
                                else
                                {
                                    // The answer must equal the stored challenge exactly, and the
                                    // challenge is set to null on success so it can be used only
                                    // once. A wrong answer, or no challenge at all, ends
                                    // validation with false and different history severities.
                                    if (!dev.MatrixChallenge.IsNullOrEmpty())
                                    {
                                        if (dev.MatrixChallenge.Equals(authOtp))
                                        {
                                            dev.LastOTPValidation = authDate;
                                            dev.FailedOTPRequests = 0;
                                            dev.MatrixChallenge = null;
                                            // do not ever mark a user's account to fail for "too many" otp failures
                                            if (!interfaceDevice.UpdateDevice(conn, dev, false))
                                            {
                                                LogPartnerUserDeviceUpdateFailed(dev.PrintedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId, null, AuditSeverity.ActionRequired);
                                                return false;
                                            }
                                            LogPartnerUserMatrixOTPOK(dev.PrintedSerialNumber, partnerId, partnerUserId);
                                            LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Success, dev.PrintedSerialNumber, partnerId);
                                            return true;
                                        }
                                        LogPartnerUserMatrixOTPInvalid(dev.PrintedSerialNumber, authOtp, partnerId, partnerUserId);
                                        LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Warning, dev.PrintedSerialNumber, partnerId);
                                        return false;
                                    }
                                    LogPartnerUserMatrixOTPInvalid(dev.PrintedSerialNumber, authOtp, partnerId, partnerUserId);
                                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.ActionRequired, dev.PrintedSerialNumber, partnerId);
                                    return false;
                                }
                            }
                            else if (dev.OTPType == (int)TokenTypeEnum.Ocra_Crypto || dev.OTPType == (int)TokenTypeEnum.Ocra_Nist)
                            {
                                // OCRA checking is handed to VerifyDeviceTypeOCRA. A failure there
                                // falls through to the next device.
                                if (VerifyDeviceTypeOCRA(conn, dev, partner.Id, partnerUserId, authOtp, keyManagement))
                                {
                                    LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Success, dev.PrintedSerialNumber, partnerId);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no device accepted the code. When UpdateFailedOtpAttemptsAllDevices
            // returns true, the invalid-code message is built with %1 replaced by the submitted
            // code and ErrorCode is set; otherwise only the invalid-OTP log is written.
            if (UpdateFailedOtpAttemptsAllDevices(conn, interfaceDevice, devices, settings))
            {
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_OTP_INVALID").Replace("%1", authOtp);
                ErrorCode = AuditResultCode.OTPInvalid;
                LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Warning, printedSerialNumber, partnerId);
                return false;
            }

            LogPartnerUserOTPInvalid(authOtp, partnerId, partnerUserId);
            LogAuthenticationHistory(partnerUserId, AuthenticationMethod.Otp, AuditSeverity.Warning, printedSerialNumber, partnerId);
            return false;
        }

        /// <summary>
        /// Builds a comma-separated list of upcoming event codes for one device and stores it in
        /// OfflineCodes. It returns false for a null device, a device that is not enabled, or a
        /// device that is not event-based, which tells GenerateOffLineCodes to try the next device.
        /// A count of 0 returns true and leaves OfflineCodes as it was. A count of -1 uses the
        /// device's window size. For example, NextCounter 44 with a count of 3 produces the codes
        /// for counters 44, 45 and 46. Any other negative count produces an empty string and still
        /// returns true.
        /// </summary>
        private bool GenerateOffLineCodeDevice(KeyManagement keyManagement, TableDevice device, int numberOfflineCodes)
        {
            // Only enabled devices produce codes. Any other status, or a null device, yields
            // none.
            if (device == null || device.Status != (int)DeviceEnabledStatusEnum.Enabled)
            {
                return false;
            }

            var oath = new OathAuthenticationApi();
            OTPShaEnum sha;
            byte[] secret;
            if (device.OTPType != (int)TokenTypeEnum.Hotp_Event && device.OTPType != (int)TokenTypeEnum.HotpAlt_Event && device.OTPType != (int)TokenTypeEnum.Hotp_Event_Nist && device.OTPType != (int)TokenTypeEnum.Hotp_Event_Nist_Alt && device.OTPType != (int)TokenTypeEnum.Hotp_Event_Crypto)
            {
                return false;
            }
            sha = GetHmacShaFromOtpType(device.OTPType);

            if (numberOfflineCodes == 0)
            {
                return true;
            }
            if (numberOfflineCodes == -1)
            {
                numberOfflineCodes = device.OTPWindowSize.Value;
            }
            secret = device.SecretKey.ToByte();
            var counter = device.NextCounter.ToInt64();
            var sb = new StringBuilder();
            for (var i = 0; i < numberOfflineCodes; i++)
            {
                if (i != 0)
                {
                    sb.Append(",");
                }
                sb.Append(oath.Hotp(keyManagement, secret, counter, false, device.OTPLength, sha));
                counter += 1;
            }
            OfflineCodes = sb.ToString();
            return true;
        }

        /// <summary>
        /// Stops at the first device that returns true, so OfflineCodes holds codes from at most
        /// one device. A null array leaves OfflineCodes untouched.
        /// </summary>
        private void GenerateOffLineCodes(KeyManagement keyManagement, TableDevice[] devices, int numberOfflineCodes)
        {
            if (devices == null)
            {
                return;
            }

            foreach (var dev in devices)
            {
                if (GenerateOffLineCodeDevice(keyManagement, dev, numberOfflineCodes))
                {
                    break;
                }
            }
        }

        // need to take in the settings because we only use the passed in settings to detect the max number of attempsfor the user account
        private bool UpdateFailedOtpAttempts(Connection conn, InterfaceDevice interfaceDevice, TableDevice device, TablePartnerSettings partnerSettings)
        {
            // A missing count is treated as zero, so the first failure stores 1.
            if (!device.FailedOTPRequests.HasValue)
            {
                device.FailedOTPRequests = 1;
            }
            else
            {
                var failedOTPRequests = device.FailedOTPRequests.Value;
                failedOTPRequests++;
                device.FailedOTPRequests = failedOTPRequests;
            }

            // Partner and user ids for the logs come from the device, with -1 when the device has
            // no assigned user.
            var partnerId = device?.PartnerId ?? -1;
            int partnerUserId = device?.AssignedPartnerUserId.HasValue == true ? device.AssignedPartnerUserId.Value : -1;
            // The device is locked once the count reaches the partner's maximum. For example, with
            // a maximum of 5, a fourth failure stores 4, and the fifth failure stores 5, locks the
            // device and sends the account-locked notification.
            if (device.FailedOTPRequests.Value >= partnerSettings.MaxUserFailedLogins.Value)
            {
                LogPartnerUserDeviceExceedeMaxFailedOTPRequests(device.PrintedSerialNumber, device.FailedOTPRequests.ToString(), partnerId, partnerUserId);
                device.Status = (short)DeviceEnabledStatusEnum.OTPLocked;

                SendAccountLockedNotificationForOtpFailure(conn, device, partnerSettings, partnerId, partnerUserId);
            }

            // One update saves both the new count and any lock status, so if it fails, neither
            // change is stored; that is logged and false is returned.
            if (!interfaceDevice.UpdateDevice(conn, device, false))
            {
                // we do not care if this update fails
                LogPartnerUserDeviceFailedOTPValidation(interfaceDevice.GetLastError(), partnerId, partnerUserId);
                return false;
            }

            return true;
        }
    }
}
