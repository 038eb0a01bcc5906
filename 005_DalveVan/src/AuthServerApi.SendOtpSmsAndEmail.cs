using System;
using System.Collections.Generic;
using System.Linq;
using DalveVan.Extensions;

namespace DalveVan;

/// <summary>
/// Server like API
/// </summary>
public partial class AuthServerApi
{
    #region Public Methods

    /// <summary>
    /// This API is a server to server call, this would not require a device (but can use it). SyleLio will determine which type of device the user has
    /// and will send an OTP to that device.
    /// </summary>
    /// <param name="conn">Database Connection</param>
    /// <param name="partner">Partner Punched Hole</param>
    /// <param name="authServerPartnerUserLoginName">User Login name</param>
    /// <param name="printedSerialNumber">Device Printed Serial Number</param>
    /// <param name="alternateDeliveryAddress">Alternate Delivery address</param>
    /// <param name="deliveryMethodIn">Service API Delivery Method</param>
    /// <param name="allowNoDevices">Allow no device is defined</param>
    /// <param name="tempOtp">Temporary OTP</param>
    /// <param name="templateName">Template Name</param>
    /// <returns>Returns trus if it works, false if it error</returns>
    public bool SendOtp
        (
            DalveVan.Database.Connection conn,
            DalveVan.Database.TablePartner partner,
            string authServerPartnerUserLoginName,
            string printedSerialNumber,
            string alternateDeliveryAddress,
            Int16 deliveryMethodIn,
            bool allowNoDevices = false,
            string tempOtp = null,
            string templateName = null
        )
    {
        int partnerId = partner == null ? -1 : partner.Id;
        DalveVan.Database.InterfacePartnerSettings ifacePartnerSettings = new Database.InterfacePartnerSettings();
        int partnerUserId = -1;

        if (authServerPartnerUserLoginName.IsNullOrEmpty() && printedSerialNumber.IsNullOrEmpty())
        {
            // No user name or printed serial number where provided
            LogPartnerUserLoginDeviceFailure(partnerId, Constants.AuditAction.SendOTP);
            return false;
        }

        // Store user
        DalveVan.Database.InterfacePartnerUser ifacePartnerUser = new Database.InterfacePartnerUser();
        DalveVan.Database.TablePartnerUser partnerUser = null;

        //  Search for device
        DalveVan.Database.InterfaceDevice interfaceDevice = new Database.InterfaceDevice();
        DalveVan.Database.TableDevice storedDevice = null;

        //
        // Check printed serial number
        //
        if (!printedSerialNumber.IsNullOrEmpty())
        {
            if (!CheckPrintedSerialNumberValue(partner, null, Constants.AuditType.ServerAuth, Constants.AuditAction.SendOTP, printedSerialNumber))
            {
                return false;
            }

            // Find the stored device by printed serial number
            storedDevice = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);

            if (storedDevice == null && authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                // Needs userLogin name
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, partnerId, null, Constants.AuditAction.SendOTP);
                return false;
            }
            else if (storedDevice != null)
            {
                // Find the partner user that owns that device
                if (storedDevice.AssignedPartnerUserId != null)
                {
                    partnerUser = ifacePartnerUser!.GetPartnerUser(conn, (int)storedDevice.AssignedPartnerUserId);
                    partnerUserId = partnerUser == null ? -1 : partnerUser.Id;

                    if (partnerUser != null)
                    {
                        // Check the partner id and user loggin if provided
                        if (partnerUser.PartnerId != partnerId)
                        {
                            LogPartnerUserLoginFailure(authServerPartnerUserLoginName == null ? storedDevice.PrintedSerialNumber : authServerPartnerUserLoginName, partnerId, Constants.AuditAction.SendOTP, Constants.AuditSeverity.Warning);
                            return false;
                        }

                        // Check for an alternate delivery address
                        if (!alternateDeliveryAddress.IsNullOrEmpty())
                        {
                            if (deliveryMethodIn == (short)Enums.SendOtpDeliveryMethod.Email)
                            {
                                partnerUser.Email = alternateDeliveryAddress;
                            }
                            else
                            {
                                partnerUser.CellPhone = alternateDeliveryAddress;
                            }
                        }
                    }
                }
            }

            if (authServerPartnerUserLoginName.IsNullOrEmpty() && partnerUser == null && alternateDeliveryAddress.IsNullOrEmpty())
            {
                LogSendOtpNoPartnerUser(printedSerialNumber, partnerId);
                return false;
            }
        }

        //
        // Check Username
        //
        if (partnerUser == null)
        {
            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                partnerUser = ifacePartnerUser!.FindPartnerUser(conn, partnerId, authServerPartnerUserLoginName, null);
                partnerUserId = partnerUser == null ? -1 : partnerUser.Id;

                if (partnerUser == null)
                {
                    LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, Constants.AuditAction.SendOTP, Constants.AuditSeverity.Warning);
                    return false;
                }

                // Check for an alternate delivery address
                if (!alternateDeliveryAddress.IsNullOrEmpty())
                {
                    if (deliveryMethodIn == (short)Enums.SendOtpDeliveryMethod.Email)
                    {
                        partnerUser.Email = alternateDeliveryAddress;
                    }
                    else
                    {
                        partnerUser.CellPhone = alternateDeliveryAddress;
                    }
                }
            }
            else if (storedDevice != null && !alternateDeliveryAddress.IsNullOrEmpty())
            {
                partnerUser = new DalveVan.Database.TablePartnerUser();
                partnerUser!.Id = -1;
                partnerUser.PartnerId = partnerId;
                partnerUser.FirstName = "Name";
                partnerUser.LastName = "Last";

                if (deliveryMethodIn == (short)Enums.SendOtpDeliveryMethod.Email)
                {
                    partnerUser.Email = alternateDeliveryAddress;
                }
                else
                {
                    partnerUser.CellPhone = alternateDeliveryAddress;
                }
            }
            else
            {
                LogSendOtpNoPartnerUser(printedSerialNumber!, partnerId);
                return false;
            }
        }

        // Enumerator
        Enums.SendOtpDeliveryMethod deliveryMethod;

        // Parse delivery method input
        try
        {
            deliveryMethod = (Enums.SendOtpDeliveryMethod)deliveryMethodIn;
        }
        catch (Exception)
        {
            LogInvalidDeliveryMethod(deliveryMethodIn.ToString(), partnerId, partnerUserId, null, null);
            return false;
        }

        // Check delivery method
        if (deliveryMethod != Enums.SendOtpDeliveryMethod.Email && deliveryMethod != Enums.SendOtpDeliveryMethod.Call && deliveryMethod != Enums.SendOtpDeliveryMethod.Sms)
        {
            LogInvalidDeliveryMethod(deliveryMethod.ToString(), partnerId, partnerUserId, null, null);
            return false;
        }

        UpdatePushRequestInfo(conn, partnerUser, Constants.AuditAction.AuthVerifyPushLogin, Constants.AuditSeverity.Severe);

        // Check for disabled account
        if (partnerUser!.DisabledDate != null)
        {
            // The account has been disabled
            LogPartnerUserAccountDisabled(partnerId, partnerUserId, Constants.AuditAction.SendOTP);
            return false;
        }

        // Check encryption
        var partnerPrefs = ifacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId) ?? ifacePartnerSettings.GetDefaultSettings();
        var keyMgt = new Crypto.KeyManagement(Enums.KeyManagementProviderEnum.None);
        if (partnerPrefs.EncyptionType != null)
        {
            keyMgt.KeyProvider = (Enums.KeyManagementProviderEnum)Enum.Parse(typeof(Enums.KeyManagementProviderEnum), partnerPrefs.EncyptionType.ToString());
            keyMgt.SetInfo();
        }

        bool ok = false;

        Database.TableDevice[]? deviceList;

        if (storedDevice != null)
        {
            deviceList = [storedDevice];
        }
        else
        {
            // Find all devices matching the printed serial number
            deviceList = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, partnerUser.Id, printedSerialNumber);
        }

        // Create default device
        if (deviceList == null & allowNoDevices)
        {
            interfaceDevice = new Database.InterfaceDevice();
            Crypto.KeyManagement keyMgt2 = new Crypto.KeyManagement(Enums.KeyManagementProviderEnum.None);
            keyMgt2.SetInfo();
            var file = interfaceDevice.CreateDefaultDevice(conn, keyMgt2, partnerId, -1, -1, -1, -1, 30, DalveVan.Configuration.SyleLioConfiguration.GetConfigParameterInt("Fido2.DefaultSendOtpLength", 8), null, null, null, null, null, (short)Enums.DeviceEnabledStatusEnum.Enabled, 0, new Constants.MobileUsage(), null, null);
            deviceList = [file];
        }


        // Check delivery method
        if (deliveryMethod == Enums.SendOtpDeliveryMethod.Email)
        {
            // Find an active device that can recieve OTP
            storedDevice = null;
            if (deviceList != null && deviceList.Any())
            {
                storedDevice = deviceList.FirstOrDefault(x => x.IsEnabled());

                // Check for device
                if (storedDevice == null)
                {
                    LogSendOtpEmailFailedNoDevices(partnerId, partnerUserId);
                    return false;
                }

                // Validate OTP type
                if (storedDevice.OTPType == (short)Enums.OtpType.PinPass ||
                    storedDevice.OTPType == (short)Enums.OtpType.TimePass ||
                    storedDevice.OTPType == (short)Enums.OtpType.AsyncOtp ||
                    storedDevice.OTPType == (short)Enums.OtpType.HotpSixDigitCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.HotpReverse ||
                    storedDevice.OTPType == (short)Enums.OtpType.TotpReverse ||
                    storedDevice.OTPType == (short)Enums.OtpType.IntTimePass ||
                    storedDevice.OTPType == (short)Enums.OtpType.QRCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.Extended ||
                    storedDevice.OTPType == (short)Enums.OtpType.ExtQrCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.SmartCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.NoOtp ||
                    storedDevice.OTPType == (short)Enums.OtpType.Questions ||
                    storedDevice.OTPType == (short)Enums.OtpType.EmailOTP
                    )
                {
                    // Calculate the seconds value
                    int seconds = partnerPrefs.EmailOTPLifeTimeSeconds ?? 180;
                    DateTime expirationDate = DateTime.Now.AddSeconds(seconds);

                    // Generate OTP
                    string otp = SendOtpCalaculateOtp(conn, storedDevice, expirationDate, seconds, deliveryMethod);
                    if (otp.IsNullOrEmpty())
                    {
                        return false;
                    }

                    //
                    // Try sending email
                    //
                    try
                    {
                        var emailAddresses = new List<string>();

                        // Add primary email address
                        var primaryEmailAddress = partnerUser.Email;
                        if (primaryEmailAddress.IsNullOrEmpty() == false)
                        {
                            emailAddresses.Add(primaryEmailAddress);
                        }

                        // Add secondary email address
                        var interfacePartnerUserEmail = new DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser.InterfacePartnerUserEmail();
                        interfacePartnerUserEmail.Load(partnerUserId);
                        if (interfacePartnerUserEmail.Id > 0)
                        {
                            emailAddresses.Add(interfacePartnerUserEmail.EmailAddress);
                        }

                        if (emailAddresses.Count == 0)
                        {
                            LogSendOtpEmailFailed("No primary or secondary email for user.", partnerId, partnerUserId);
                            return false;
                        }

                        // Send the email
                        var notificationService = new Services.Notification.NotificationService();
                        var placeholders = new PelreZa.Services.Notification.PlaceholderBuilder
                        {
                            User = partnerUser,
                            Tenant = partner,
                            Otp = otp,
                            OtpExpiration = seconds > 60 ? $"{seconds / 60} minutes" : $"{seconds} seconds."
                        }.ToDictionary();

                        var request = new Services.Notification.Models.NotificationRequest
                        {
                            PartnerId = partnerId,
                            PartnerUserId = partnerUserId,
                            TemplateCode = Enums.NotificationTemplateEnum.SendOtp,
                            NotificationType = Enums.NotificationTransportEnum.Email,
                            Recipients = emailAddresses,
                            Placeholders = placeholders,
                            IpAddressData = IpAddressData,
                            TemplateName = templateName
                        };
                        var result = notificationService.SendNotification(conn, request);

                        if (!result.Success)
                        {
                            LogSendOtpEmailFailed(result.ErrorMessage, partnerId, partnerUserId);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSendOtpEmailFailed(ex.Message, partnerId, partnerUserId);
                        return false;
                    }

                    LogSendOtpEmailOK(partnerId, partnerUserId);
                    ok = true;
                }
                else
                {
                    LogSendOtpInvalidOtpType(partnerId, partnerUserId);
                    return false;
                }
            }
        }
        else
        {
            // Find the device
            storedDevice = null;

            if (deviceList != null && deviceList.Any())
            {
                storedDevice = deviceList.FirstOrDefault(x => x.IsEnabled());

                // Check for device
                if (storedDevice == null)
                {
                    LogSendOtpSmsFailedNoDevices(partnerId, partnerUserId);
                    return false;
                }

                // Validate OTP type
                if (storedDevice.OTPType == (short)Enums.OtpType.PinPass ||
                    storedDevice.OTPType == (short)Enums.OtpType.TimePass ||
                    storedDevice.OTPType == (short)Enums.OtpType.AsyncOtp ||
                    storedDevice.OTPType == (short)Enums.OtpType.HotpSixDigitCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.HotpReverse ||
                    storedDevice.OTPType == (short)Enums.OtpType.TotpReverse ||
                    storedDevice.OTPType == (short)Enums.OtpType.ExtQrCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.Extended ||
                    storedDevice.OTPType == (short)Enums.OtpType.EmailOTP ||
                    storedDevice.OTPType == (short)Enums.OtpType.SmsOTP ||
                    storedDevice.OTPType == (short)Enums.OtpType.QRCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.SmartCode ||
                    storedDevice.OTPType == (short)Enums.OtpType.NoOtp ||
                    storedDevice.OTPType == (short)Enums.OtpType.Questions ||
                    storedDevice.OTPType == (short)Enums.OtpType.IntTimePass
                    )
                {
                    // Calculate the seconds value
                    int seconds = partnerPrefs.SMSOTPLifeTimeSeconds ?? 60;
                    DateTime expirationDate = DateTime.Now.AddSeconds(seconds);

                    // Calculate the OTP
                    string otp = string.IsNullOrEmpty(tempOtp) ? SendOtpCalaculateOtp(conn, storedDevice, expirationDate, seconds, deliveryMethod) : tempOtp;
                    if (otp.IsNullOrEmpty())
                    {
                        return false;
                    }

                    if (deliveryMethod == Enums.SendOtpDeliveryMethod.Call)
                    {
                        otp = ";" + string.Join(";", otp.ToCharArray()) + ";";
                    }

                    // Get the partner grateway provider
                    if (partner!.SMSGatewayProvider == null)
                    {
                        LogSendOtpNoCellPhoneProvider(partnerId, partnerUserId);
                        return false;
                    }
                    else
                    {
                        // Check cell number
                        if (partnerUser.CellPhone.IsNullOrEmpty() == false)
                        {
                            //
                            // Send notification
                            //
                            var notificationService = new Services.Notification.NotificationService();
                            var placeholders = new PelreZa.Services.Notification.PlaceholderBuilder
                            {
                                User = partnerUser,
                                Tenant = partner,
                                Otp = otp,
                                OtpExpiration = seconds > 60 ? $"{seconds / 60} minutes" : $"{seconds} seconds."
                            }.ToDictionary();

                            var request = new Services.Notification.Models.NotificationRequest
                            {
                                PartnerId = partnerId,
                                PartnerUserId = partnerUserId,
                                TemplateCode = deliveryMethod == Enums.SendOtpDeliveryMethod.Call ? Enums.NotificationTemplateEnum.IvrOtpMessage : Enums.NotificationTemplateEnum.SendOtp,
                                NotificationType = deliveryMethod == Enums.SendOtpDeliveryMethod.Call ? Enums.NotificationTransportEnum.Voice : Enums.NotificationTransportEnum.Sms,
                                Recipients = new List<string> { partnerUser.CellPhone },
                                Placeholders = placeholders,
                                IpAddressData = IpAddressData,
                                TemplateName = templateName
                            };
                            var result = notificationService.SendNotification(conn, request);

                            if (result.Success)
                            {
                                ok = true;
                            }
                            else
                            {
                                LogPartnerUserSendOTPSMSFailed(deliveryMethod.ConvertSmsDeliveryMethodToString(), string.Empty, result.ErrorMessage, partnerId, partnerUserId, Constants.AuditAction.SendOTP);
                                return false;
                            }
                        }
                        else
                        {
                            LogInvalidCellPhone(partnerId, partnerUserId);
                            return false;
                        }
                    }
                }
                else
                {
                    LogSendOtpInvalidOtpType(partnerId, partnerUserId);
                    return false;
                }
            }
        }

        if (ok)
        {
            // success
            return true;
        }
        else
        {
            LogSendOtpNoDevice(deliveryMethod.ToString(), partnerId, partnerUserId);
            return false;
        }
    }

    /// <summary>
    /// This API calcualte the sned otp
    /// </summary>
    /// <param name="conn">Database Connection</param>
    /// <param name="device">Device to use</param>
    /// <param name="expirationDate">Expiration date</param>
    /// <param name="seconds">Number of seconds</param>
    /// <param name="deliveryMethod">Delivery method used</param>
    /// <returns>Returns Send OTP otp</returns>
    private string SendOtpCalaculateOtp(Database.Connection conn, Database.TableDevice device, DateTime expirationDate, int seconds, Enums.SendOtpDeliveryMethod deliveryMethod)
    {
        int partnerUserId = device != null && device.AssignedPartnerUserId != null ? (int)device.AssignedPartnerUserId : -1;

        // Calculate the OTP and show it on the panel
        string resultkey = Util.GenerateRandomOtp(device!.OTPType == (short)Enums.OtpType.QRCode || device.OTPType == (short)Enums.OtpType.SmartCode || device.OTPType == (short)Enums.OtpType.Extended || device.OTPType == (short)Enums.OtpType.ExtQrCode ? Configuration.SyleLioConfiguration.GetConfigParameterInt("Server.DefaultSendOtpLength", 8) : device.OTPLength);
        device.SendOTP = resultkey;
        device.SendOTPExpirationDate = expirationDate;

        int partnerId = (int)device.PartnerId!;

        Database.InterfaceDevice interfaceDevice = new Database.InterfaceDevice();
        if (!interfaceDevice.UpdateDevice(conn, device, false))
        {
            LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId, Constants.AuditAction.SendOTP, Constants.AuditSeverity.ActionRequired);
            return string.Empty;
        }

        LogPartnerCreateSendOTPOK(device.PrintedSerialNumber, seconds, deliveryMethod.ConvertSmsDeliveryMethodToString(), interfaceDevice.GetLastError(), partnerId, partnerUserId);
        return resultkey;
    }



    /// <summary>
    /// This API would be used by Tenants to test SMS available credentials
    /// </summary>
    /// <param name="conn">Database Connection</param>
    /// <param name="partner">Tenant Punched hole</param>
    /// <param name="partnerUser">Partner User punched hole</param>
    /// <param name="message">Message text</param>
    /// <param name="alternateAddress">If this is not null, then replace the destination cell phone number with this value</param>
    /// <param name="deliveryMethod">Delivery method</param>
    /// <returns>Returns true if the test worked, false if it did not</returns>
    public bool TestSendSms(Database.Connection conn, Database.TablePartner partner, Database.TablePartnerUser partnerUser, string message, string alternateAddress, Enums.SendOtpDeliveryMethod deliveryMethod)
    {
        if (!alternateAddress.IsNullOrEmpty())
        {
            partnerUser.CellPhone = alternateAddress;
        }

        // Send the SMS
        return SendSms(conn, partner, partnerUser, null, message, deliveryMethod);
    }

    /// <summary>
    /// This routine sends an SMS
    /// </summary>
    /// <param name="conn">Database connection</param>
    /// <param name="partner">Tenant punched hole</param>
    /// <param name="partnerUser">Partner User punched hole</param>
    /// <param name="device">Device used to send otp</param>
    /// <param name="otp">Message to send</param>
    /// <param name="deliveryMethod">Delivery method used</param>
    /// <returns>Returns true if succefull, false if it failed</returns>
    private bool SendSms(DalveVan.Database.Connection conn, DalveVan.Database.TablePartner partner, DalveVan.Database.TablePartnerUser partnerUser, DalveVan.Database.TableDevice device, string otp, Enums.SendOtpDeliveryMethod deliveryMethod)
    {
        int partnerId = partner == null ? -1 : partner.Id;
        int partnerUserId = partnerUser == null ? -1 : partnerUser.Id;

        bool ok = false;

        // Check message length
        if (otp.Length > 160)
        {
            // Message is not within limit
            LogSendOtpSmsMessageTruncated(otp, partnerId, partnerUserId, Constants.AuditAction.SendOTP);
            otp = otp.Substring(0, 160);
        }

        //
        // Twilio section
        //
        ElnoLia.TwilioServer.PhoneCall c = null;
        Twilio.Rest.Api.V2010.Account.MessageResource m = null;
        if (partner!.SMSGatewayProvider!.Value == (short)Enums.SmsProvidersEnum.Twilio)
        {
            try
            {
                // Get the URL
                string listenerUrl = Configuration.SyleLioConfiguration.AuthorizationCallListenerUrl == null ? Configuration.SyleLioConfiguration.AuthorizationServerUrl! : Configuration.SyleLioConfiguration.AuthorizationCallListenerUrl;
                listenerUrl = listenerUrl!.EndsWith("/") == true ? listenerUrl : listenerUrl + "/";

                // Create an IV
                string IV = Util.GenerateRandomAccessKey(3, 5, '-');

                //Create a timnestamp
                string timpStamp = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string? from = partner.SMSGatewayProviderSpecific2;
                string to = partnerUser.CellPhone!;

                if (deliveryMethod == Enums.SendOtpDeliveryMethod.Sms)
                {
                    Twilio.TwilioClient.Init(partner.SMSGatewayUsername!, partner.SMSGatewayPassword!);
                    m = Twilio.Rest.Api.V2010.Account.MessageResource.Create(
                        to: new Twilio.Types.PhoneNumber(to),
                        from: new Twilio.Types.PhoneNumber(from),
                        body: otp
                    );
                }
                else
                {
                    //Build the listener URL and a signature
                    listenerUrl = listenerUrl + "Listener.aspx?id=" + IV.UrlEncode();
                    string signature = Util.CreateSmsSignature(IV, partner, timpStamp);
                    listenerUrl = listenerUrl + "&sig=" + signature + "&dt=" + timpStamp.ToUrlBase64() + "&msg=" + otp.ToUrlBase64() + "&i=0";

                    // Make the call
                    var call = new ElnoLia.TwilioServer.PhoneCall
                    {
                        Caller = from,
                        Called = to
                    };

                    var twilioClient = new ElnoLia.TwilioServer.TwilioRestClient(partner.SMSGatewayUsername!, partner.SMSGatewayPassword!);
                    c = twilioClient.PlaceCall(call, listenerUrl);

                    // Update the IV (outside of transaction)
                    try
                    {
                        partnerUser.IV = IV;
                        partnerUser.UpdateIV(conn);
                    }
                    catch (Exception e)
                    {
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_USER_SEND_OTP_CALL_FAILED").Replace("%1", IV).Replace("%2", e.Message);
                        return false;
                    }
                }

                //
                // Log
                //
                LogPartnerUserSendOTPSMSOK(c, m, IV, partnerUser.CellPhone!, deliveryMethod, partnerId, partnerUserId);

                ok = true;
            }
            catch (Exception e)
            {
                LogPartnerUserSendOTPSMSFailed(deliveryMethod.ConvertSmsDeliveryMethodToString(), string.Empty, e.Message, partnerId, partnerUserId, Constants.AuditAction.SendOTP);
            }
        }
        else
        {
            // No provider available
            LogPartnerUserSendOTPSMSFailedInvalidProvider(partnerId, partnerUserId, Constants.AuditAction.SendOTP);
        }

        return ok;
    }

    /// <summary>
    /// This routine sends an email
    /// </summary>
    /// <param name="emailTemplate">The email templated to be sent</param>
    /// <param name="firstName">First name</param>
    /// <param name="lastName">Lastname</param>
    /// <param name="emailAddresses">List of e-mail addresses</param>
    /// <param name="message">Message to send</param>
    /// <param name="host">Mail host</param>
    /// <param name="port">Mail port</param>
    /// <param name="enableSsl">Mail SSL enabled</param>
    /// <param name="username">Mail Username</param>
    /// <param name="password">Mail Password</param>
    private static void SendEmail(Services.Notification.Models.NotificationTemplate emailTemplate, string firstName, string lastName, List<string> emailAddresses, string message, string host, int? port, bool? enableSsl, string username, string password)
    {
        if (emailTemplate == null)
        {
            return;
        }

        // Use template values or fall back to configuration defaults
        var fromName = emailTemplate.FromName ?? Configuration.SyleLioConfiguration.DefaultFromEmailName!;
        var fromAddress = emailTemplate.FromAddress ?? Configuration.SyleLioConfiguration.DefaultFromEmailAddress!;
        var emailSubject = emailTemplate.Subject ?? "OTP Notification";
        var isHtml = emailTemplate.ContentFormat == Enums.NotificationContentFormatEnum.Html;

        // Create and send the e-mail
        var emailService = new Services.Email.EmailService();
        emailService.Send(
            fromEmailAddress: fromAddress,
            fromEmailName: fromName,
            subject: emailSubject,
            body: message,
            recipientEmailAddresses: emailAddresses,
            recipientName: Util.CreateFullUserName(firstName, lastName, " ", false),
            bcc: string.Empty,
            mailPriority: System.Net.Mail.MailPriority.High,
            isBodyHtml: isHtml,
            host: host,
            port: port,
            enableSsl: enableSsl,
            username: username,
            password: password);
    }

    /// <summary>
    /// This API initiates the password set, The user needs to have an e-mail defined in the database. The email contains a url pointing to
    /// the SetPasswordForm.aspx the process is as follow:
    /// 
    /// Generate a password recovery, sign the identifier and expiration with the SigningCert, package the result in a base 64 string  and send the resulting message
    /// by e-mail. The user will use the url to request the set password form and will POST the results back adding the password.
    /// </summary>
    /// <param name="conn">Database Connection</param>
    /// <param name="partner">Tenant Punched Hole - need for the SMTP credentials</param>
    /// <param name="authServerPartnerUserLoginName">User login name</param>
    /// <param name="subject">E-mail subject</param>
    /// <param name="body">E-mail body</param>
    /// <param name="resetPasswordUrl">URL to directory to SetPasswordForm.aspx directory</param>
    /// <param name="html">Content is html(true) or text (false)</param>
    /// <returns>returns true if suceede, false if it failed</returns>
    public bool SendPasswordRecoveryEmail
        (
            Database.Connection conn,
            Database.TablePartner partner,
            string authServerPartnerUserLoginName,
            string subject,
            string body,
            string resetPasswordUrl,
            bool html
        )
    {
        // Partner ID, used for logging
        int partnerId = partner == null ? -1 : partner.Id;

        // Partner interface
        Database.InterfacePartnerUser ifacePartnerUser = new Database.InterfacePartnerUser();

        //
        // Id the email
        //
        if (authServerPartnerUserLoginName == null)
        {
            authServerPartnerUserLoginName = string.Empty;
        }
        Database.TablePartnerUser partnerUser = ifacePartnerUser.FindPartnerUserByEmailOrLoginName(conn, partnerId, authServerPartnerUserLoginName);
        int partnerUserId = partnerUser == null ? -1 : partnerUser.Id;

        // Check partner user
        if (partnerUser == null)
        {
            // Stop, no username or email
            LogPartnerUserSendPasswordRecoveryFailedBadCredentials(authServerPartnerUserLoginName, partnerId);
            return false;
        }

        // Send the email
        bool ok;

        // Interface to partner reference
        try
        {
            // Get partner settings
            var ifacePartnerSettings = new Database.InterfacePartnerSettings();
            var partnerSettings = ifacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId) ?? ifacePartnerSettings.GetDefaultSettings();

            // Check if this is an admin
            if (Utility.SyleLioUserRoleUtility.GetAdminRole(partnerUser!) != Enums.AdminRoleEnum.None)
            {
                ok = false;
                LogPartnerUserSendPasswordRecoveryFailedNoAdmin(authServerPartnerUserLoginName, partnerId, partnerUserId);
            }
            else
            {
                // Check for blank email
                if (partnerUser!.Email.IsNullOrEmpty())
                {
                    ok = false;
                    LogPartnerUserSendPasswordRecoveryFailedNoEmail(authServerPartnerUserLoginName, partnerId, partnerUserId);
                }
                else // Find the email
                {
                    var emailAddresses = new List<string>();

                    // Add primary email address
                    emailAddresses.Add(partnerUser.Email!);

                    // Add secondary email address
                    var interfacePartnerUserEmail = new DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser.InterfacePartnerUserEmail();
                    interfacePartnerUserEmail.Load(partnerUserId);
                    if (interfacePartnerUserEmail.Id > 0)
                    {
                        emailAddresses.Add(interfacePartnerUserEmail.EmailAddress);
                    }

                    var toFriendlyName = Util.CreateFullUserName(partnerUser.FirstName, partnerUser.LastName, " ", false);

                    // Prepare email
                    if (body.IsNullOrEmpty())
                    {
                        body = "<p>Hello,</p><p>Here is the URL to set your password:</p><p>%reseturl%</p><p>This link is valid for 30 minutes.</p><p>The PelreZa Team</p>";
                    }

                    if (subject.IsNullOrEmpty())
                    {
                        subject = "[ServicePass] Your recovery request.";
                    }

                    // Password kept in PelreZa (no AD)
                    if (partnerSettings.DirectoryAuthType == (short)Enums.AuthenticationDirectoryEnum.SyleLio)
                    {
                        // Change user in db
                        ifacePartnerUser.SetPartnerUserRecovery(conn, partnerUser, 30);

                        // Create token
                        string token = Crypto.EncryptionTools.CreateSignature(string.Format("{0}{1}", partnerUser.PasswordRecoveryToken, partnerUser.PasswordRecoveryTokenExpirationDate));

                        resetPasswordUrl = resetPasswordUrl + "?Rid=" + partnerUser.PasswordRecoveryToken + "&Mid=" + token;
                        body = body.Replace("%reseturl%", resetPasswordUrl);
                    }

                    // Send email via notification service
                    var notificationService = new Services.Notification.NotificationService();
                    var placeholders = new PelreZa.Services.Notification.PlaceholderBuilder
                    {
                        User = partnerUser,
                        Tenant = partner,
                        ResetUrl = resetPasswordUrl
                    }.ToDictionary();

                    // Check if we have pre-built email content to send
                    if (!body.IsNullOrEmpty())
                    {
                        // Send the pre-built email directly (used by GUI for custom emails)
                        ok = notificationService.SendEmailDirect(
                            fromAddress: Configuration.SyleLioConfiguration.DefaultFromEmailAddress!,
                            fromName: Configuration.SyleLioConfiguration.DefaultFromEmailName!,
                            subject: subject,
                            body: body,
                            recipients: emailAddresses,
                            recipientName: toFriendlyName,
                            bcc: null,
                            isHtml: html).Success;
                    }
                    else
                    {
                        // Use template-based email
                        var request = new Services.Notification.Models.NotificationRequest
                        {
                            PartnerId = partnerId,
                            PartnerUserId = partnerUserId,
                            TemplateCode = Enums.NotificationTemplateEnum.PasswordReset,
                            NotificationType = Enums.NotificationTransportEnum.Email,
                            Recipients = emailAddresses,
                            Placeholders = placeholders,
                            IpAddressData = IpAddressData,
                            SubjectOverride = subject
                        };
                        ok = notificationService.SendNotification(conn, request).Success;
                    }
                }
            }
        }
        catch (Exception e)
        {
            LogPartnerUserSendPasswordEmailFailed(e.Message, partnerId, partnerUserId, Constants.AuditAction.PasswordRecovery);
            ok = false;
        }

        return ok;
    }

    #endregion
}
