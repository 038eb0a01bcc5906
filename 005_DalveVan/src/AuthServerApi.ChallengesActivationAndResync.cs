using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using DalveVan.Crypto;
using DalveVan.Constants;
using DalveVan.Extensions;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Utility;


namespace DalveVan 
{
    public partial class AuthServerApi
    {
        /// <summary>
        /// Creates a new challenge for either the user specified by authServerPartnerUserLoginName or the token printed serial number
        /// </summary>
        /// <param name="conn">A current active open database connection</param>
        /// <param name="partner">Partner object created by the web service level</param>
        /// <param name="authServerPartnerUserLoginName">The user login name, can be null</param>
        /// <param name="printedSerialNumber">The token printer serial number</param>
        /// <returns>True = success. False = error</returns>
        public bool CreateServerChallenge(Connection conn,
            TablePartner partner,
            string authServerPartnerUserLoginName, 
            string printedSerialNumber) 
        {
            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();
            TablePartnerSettings partnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partner.Id);

            // get the default partner settings if partner does not have one
            if (partnerSettings == null)
            {
                partnerSettings = interfacePartnerSettings.GetDefaultSettings();
            }

            KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            
            if (partnerSettings.EncyptionType != null)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());
                keyManagement.SetInfo();
            }

            int partnerId = partner.Id;

            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();

            TablePartnerUser partnerUser = new TablePartnerUser();
            partnerUser.Id = -1;

            int partnerUserId = partnerUser.Id;

            //
            // need to have something to get the device on
            //
            if (authServerPartnerUserLoginName.IsNullOrEmpty() && printedSerialNumber.IsNullOrEmpty())
            {
                // failed login
                LogPartnerUserLoginDeviceFailure(partnerId, AuditAction.CreateServerChallenge);
                return false;
            }

            //
            // find the user
            //
            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, 
                    authServerPartnerUserLoginName);
                if (partnerUser == null)
                {
                    partnerUserId = -1;

                    partnerUser = new TablePartnerUser();
                    partnerUser.Id = -1;

                    if (printedSerialNumber.IsNullOrEmpty())
                    {
                        // failed login
                        LogPartnerUserLoginFailure(authServerPartnerUserLoginName, 
                            partnerId, AuditAction.CreateServerChallenge, AuditSeverity.Severe);
                        return false;
                    }
                }
                else
                {
                    partnerUserId = partnerUser.Id;

                    // make sure the account has not been disabled
                    if (partnerUser.DisabledDate != null)
                    {
                        // account disabled
                        LogPartnerUserAccountDisabled(partnerId, partnerUserId);
                        return false;
                    }
                }
            }

            //
            // get the device
            //
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            TableDevice device = null;

            if (!printedSerialNumber.IsNullOrEmpty())
            {
                //
                // use the printer serial number
                //

                if (!CheckPrintedSerialNumberValue(partner, partnerUser,
                    AuditType.ServerAuth,
                    AuditAction.CreateServerChallenge, 
                    printedSerialNumber))
                {
                    return false;
                }

                // find the device
                device = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);
            }
            else 
            {
                //
                // use the user and get the first challenge type device
                //

                if (partnerUser.Id != -1)
                {
                    TableDevice[] deviceList = interfaceDevice.FindDeviceByPrintedSerialNumber(conn,
                        partnerUser.Id, null);

                    if (deviceList == null)
                    {
                        // user has no devices
                        LogPartnerUserNoDevices(authServerPartnerUserLoginName, partnerId, partnerUserId,
                            null, AuditSeverity.Severe);
                        return false;
                    }
                    else if (deviceList.Length == 0)
                    {
                        // device not found
                        LogPartnerUserDeviceMissing(printedSerialNumber, partnerId, partnerUserId,
                            AuditAction.CreateServerChallenge, AuditSeverity.Severe);
                        return false;
                    }

                    // find the first challenge device assigned to the user
                    foreach (TableDevice device1 in deviceList)
                    {
                        // this is only supported by the challenge response type devices
                        if (device1.OTPType == (byte)OtpType.OathOCRAChallengeResponse
                            || device1.OTPType == (byte)OtpType.OathOCRAMatrix)
                        {
                            device = device1;
                            break;
                        }
                    }

                    if (device == null)
                    {
                        // no challenge device for this user
                        LogPartnerUserNoChallengeDevices(authServerPartnerUserLoginName,
                            partnerId, partnerUserId);
                        return false;
                    }
                }
            }
            
            // still havent found?
            if (device == null)
            {
                // no device to use
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, partnerId, partnerUserId, AuditAction.CreateServerChallenge);
                return false;
            }

            // check on status
            if (device.Status != (short)DeviceEnabledStatusEnum.Enabled)
            {
                if (device.Status == (short)DeviceEnabledStatusEnum.Disabled)
                {
                    // device has been disabled
                    LogPartnerDeviceDisabled(device.PrintedSerialNumber, partnerId, partnerUserId, AuditAction.CreateServerChallenge);
                }
                else
                {
                    // device not enabled
                    LogPartnerDeviceNotEnabled(device.PrintedSerialNumber, partnerId, partnerUserId);
                }
                return false;
            }

            // check to see if the device is assigned to a user
            if (partnerUserId != -1)
            {
                // check to see if the device is assigned to a user
                if (device.AssignedPartnerUserId == null)
                {
                    // device is not assigned to a user
                    LogPartnerDeviceNotAssigned(printedSerialNumber, null);
                    return false;
                }

                // check the user assigned to the device is the same user as the request
                if (device.AssignedPartnerUserId.Value != partnerUser.Id)
                {
                    // device not valid for user
                    LogPartnerDeviceNotValid(printedSerialNumber,
                        partnerId, partnerUserId, null, AuditSeverity.Severe);
                    return false;
                }
            }

            // check the device type is a challenge response device
            if (device.OTPType != (byte)OtpType.OathOCRAChallengeResponse
                && device.OTPType != (byte)OtpType.OathOCRAMatrix)
            {
                // bad device
                LogDeviceNotChallengeDevice(device.PrintedSerialNumber, partnerId, partnerUserId);
                return false;
            }

            if (device.OTPType == (byte)OtpType.OathOCRAMatrix)
            {
                //
                // calculate the challenge matrix
                //
                string matrixResponse = string.Empty;
                OcraServerCode = CalculateServerChallengeMatrix(device, ref matrixResponse);
                if (OcraServerCode.IsNullOrEmpty())
                {
                    // bad card, no challenge could be created
                    LogPartnerDeviceNotValid(device.PrintedSerialNumber, partnerId, partnerUserId,
                        AuditAction.CreateServerChallenge, AuditSeverity.ActionRequired, AuditResultCode.InvalidDeviceConfig);
                    return false;
                }
                device.NextCounter = (device.NextCounter.ToInt64() + 1).ToString();
                device.MatrixChallenge = matrixResponse;
                if (!interfaceDevice.UpdateDevice(conn, device))
                {
                    // device update failed
                    LogPartnerUserDeviceUpdateFailed(device.PrintedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId,
                        AuditAction.CreateServerChallenge, AuditSeverity.ActionRequired);
                    return false;
                }
            }
            else
            {
                //
                // calculate server challenge
                //

                OathAuthenticationApi oathAuthenticationApi = new OathAuthenticationApi();
                
                // we don't log the server challenge generation, since it's of no value
                // unless we know what the user entered and what was generated when the challenge was created
                OcraServerCode = CalculateServerChallenge(keyManagement, device, oathAuthenticationApi);
            }

            return true;
        }

        public string CalculateServerChallenge(KeyManagement keyManagement, TableDevice device, 
            OathAuthenticationApi oathAuthenticationApi) 
        {
            long counter = Util.GetCurrentTimeCounter(device.StartingCounter.ToInt64(),
                device.OTPWindowSize.Value, this._timeServer);

            string secretKey = device.SecretKey;
            byte[] secretKeyChallengeClient = device.SecretKeyChallengeClient.ToByte();
            byte[] secretKeyChallengeServer = device.SecretKeyChallengeServer.ToByte();


            string resultClient = oathAuthenticationApi.Hotp(keyManagement, secretKeyChallengeClient, counter, 
                false, 10, OTPShaEnum.Sha1);
            string resultServer = oathAuthenticationApi.Hotp(keyManagement, secretKeyChallengeServer, counter, 
                false, 10, OTPShaEnum.Sha1);
            string challenge = resultClient + resultServer;

            //
            // AA Challenge Ocra Response
            //
            // example challenge: OCRA-1:HOTP-SHA1-6:QN10

            // keyManagement, suite, key, counter, challenge, pin, sessionInformation, timestamp

            return oathAuthenticationApi.GenerateOcra(keyManagement,
                string.Format("OCRA-1:HOTP-SHA1-{0}:QN10", device.OTPLength), // suite
                secretKey, // key
                string.Empty, // counter
                challenge, // challenge
                string.Empty, // pin
                string.Empty, // session information
                string.Empty); // timestamp
        }
        

        public string CalculateServerChallengeMatrix(TableDevice device, ref string matrixResponse)
        {
            // s12-s25-s30-s35
            string serverChallenge = string.Empty;

            string[] cardValue = device.MatrixCardValue.Split('-');
            if (cardValue.Length != device.MatrixRows.Value * device.MatrixColumns.Value
                || device.MatrixRowHeader.Length < device.MatrixRows.Value)
            {
                // bad card, return empty string
                return string.Empty;
            }

            string rowHeader = device.MatrixRowHeader;
            

            matrixResponse = string.Empty;

            // find the locations, one for every two digits of the OTP length
            short[] locations = GenerateRandomMatrixPositions((short)(device.MatrixRows.Value * device.MatrixColumns.Value), (short)(device.OTPLength / 2));

            for (int index1 = 0; index1 < locations.Length; index1++)
            {
                if (index1 != 0)
                {
                    serverChallenge += "-";
                }
                matrixResponse = matrixResponse + cardValue[locations[index1]];
                int columnHeaderNumber = (locations[index1] / device.MatrixColumns.Value);
                int rowHeaderNumber = (locations[index1] % device.MatrixColumns.Value) + 1;

                serverChallenge += string.Format("{0}{1}",
                    rowHeader[columnHeaderNumber], rowHeaderNumber);
            }

            return serverChallenge;
        }


        /// <summary>
        /// Generates the client/device side challenge
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private string CalculateClientChallenge(KeyManagement keyManagement, TableDevice device, 
            OathAuthenticationApi oathAuthenticationApi)
        {
            long counter = Util.GetCurrentTimeCounter(device.StartingCounter.ToInt64(),
                device.OTPWindowSize.Value, this._timeServer);

            string secretKey = device.SecretKey;
            byte[] secretChallengeClient = device.SecretKeyChallengeClient.ToByte();
            byte[] secretKeyChallengeServer = device.SecretKeyChallengeServer.ToByte();

            string resultClient = oathAuthenticationApi.Hotp(keyManagement, secretChallengeClient,
                counter, false, 10, OTPShaEnum.Sha1);
            string resultServer = oathAuthenticationApi.Hotp(keyManagement, secretKeyChallengeServer, counter, false, 10, OTPShaEnum.Sha1);
            string challenge = resultServer + resultClient;
            string pin = (device.OTPType == (byte)OtpType.OathOCRAPIN && !device.PIN.IsNullOrEmpty() ? SyleLioEncryptionUtility.CreateSha1Hash(device.PIN,true).ToHex() : string.Empty);

            // keyManagement, suite, key, counter, challenge, pin, sessionInformation, timestamp;
            return oathAuthenticationApi.GenerateOcra(keyManagement,
                string.Format("OCRA-1:HOTP-SHA1-{0}:QN10{1}", device.OTPLength, pin.IsNullOrEmpty() ? string.Empty : "-PSHA1"), // suite
                secretKey, // key
                string.Empty, // counter
                challenge, // challenge
                pin, // pin
                string.Empty, // session information
                string.Empty); // timestamp
        }

        /// <summary>
        /// Randomly generates the matrix positions for the challenge matrix
        /// </summary>
        /// <param name="maxLocations"></param>
        /// <param name="digits"></param>
        /// <returns></returns>
        private static short[] GenerateRandomMatrixPositions(short maxLocations, short digits)
        {
            byte[] data = new byte[2];
            short[] locations = new short[digits];

            RNGCryptoServiceProvider randomCrypto = new RNGCryptoServiceProvider();

            for (int index1 = 0; index1 < digits; index1++)
            {
                short candidate;
                do
                {
                    candidate = NextRandomLocation(randomCrypto, data, maxLocations);
                } while (index1 < maxLocations && Array.IndexOf(locations, candidate, 0, index1) >= 0);
                locations[index1] = candidate;
            }
            
            randomCrypto.Dispose();
            
            return locations;
        }

        private static short NextRandomLocation(RNGCryptoServiceProvider randomCrypto, byte[] data, short maxLocations)
        {
            int limit = 65536 - (65536 % maxLocations);
            int value;
            do
            {
                randomCrypto.GetBytes(data);
                value = (data[0] << 8) | data[1];
            } while (value >= limit);
            return (short)(value % maxLocations);
        }

        /// <summary>
        /// Activate a token device for use
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partner"></param>
        /// <param name="authServerPartnerUserLoginName"></param>
        /// <param name="otp1"></param>
        /// <param name="otp2"></param>
        /// <param name="printedSerialNumber"></param>
        /// <returns></returns>
        public bool ActivateTokenDevice(Connection conn,
            TablePartner partner,
            string authServerPartnerUserLoginName, 
            string otp1, 
            string otp2, 
            string printedSerialNumber)
        {
            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();
            TablePartnerSettings partnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partner.Id);

            // get the default partner settings if partner does not have one
            if (partnerSettings == null)
            {
                partnerSettings = interfacePartnerSettings.GetDefaultSettings();
            }

            KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            if (partnerSettings.EncyptionType != null)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(
                    typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString());
                keyManagement.SetInfo();
            }

            int partnerId = partner.Id;

            //
            // find the user
            //
            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();

            TablePartnerUser partnerUser = null;
            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, 
                    authServerPartnerUserLoginName);
                // if partner user is not found, then try find it based on email address
                if(partnerUser == null)
                {
                    partnerUser = interfacePartnerUser.FindPartnerUserByEmail(conn, partner.Id, authServerPartnerUserLoginName);
                    if (partnerUser == null)
                    {
                        // failed login
                        LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.ActivateDevice, AuditSeverity.Warning);
                        return false;
                    }
                    else
                    {
                        // get the login name from the email address, so that it can be properly validated and have assigned device to this user
                        authServerPartnerUserLoginName = partnerUser.LoginName;
                    }
                }
            }

            int partnerUserId = -1;

            if (partnerUser != null)
            {
                partnerUserId = partnerUser.Id;
            }

            //
            // need to have something to get the device on
            //
            if (printedSerialNumber.IsNullOrEmpty())
            {
                LogPartnerPrintedSerialNumberNotSpecified(partnerId);
                return false;
            }

            //
            // get the device
            //
            if (!CheckPrintedSerialNumberValue(partner, partnerUser,
                AuditType.ServerAuth,
                AuditAction.ActivateDevice,
                printedSerialNumber))
            {
                return false;
            }

            //
            // verify parameters
            //

            // check the bounds of OTP
            if (!CheckOtpValue(partner, partnerUser,
                AuditType.ServerAuth, AuditAction.ActivateDevice, otp1))
            {
                return false;
            }

            if (!CheckOtpValue(partner, partnerUser,
                AuditType.ServerAuth, AuditAction.ActivateDevice, otp2))
            {
                return false;
            }

            //
            // find the device
            //
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            TableDevice device = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);
            if (device == null)
            {
                // no device to use
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, partnerId);
                return false;
            }

            // check to see if the device is assigned to another partner
            if (device.PartnerId != null)
            {
                // if the device is assigned to another partner, disallow
                if (device.PartnerId != partner.Id)
                {
                    LogPartnerPrintedSerialNumberAssignedToDifferentPartner(printedSerialNumber, partnerId);
                    return false;
                }
            }

            // check the other login name versus the assigned login name
            if (device.AssignedPartnerUserId != null
                && !authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                // if the device is assigned to another user, disallow
                if (device.AssignedPartnerUserId.Value != partnerUserId)
                {
                    LogPartnerDeviceAlreadyInUse(printedSerialNumber, partnerId, null, null, AuditSeverity.Severe);
                    return false;
                }
            }

            // check on status
            if (device.Status == (short)DeviceEnabledStatusEnum.Disabled)
            {
                // device has been disabled
                LogPartnerDeviceDisabled(printedSerialNumber, partnerId);
                return false;
            }
            
            //
            // validate the tokens
            //
            _validateAsPartOfActivate = true;
            _validateOtpOverride = AuditAction.ActivateDevice;


            if (device.DeviceType != (byte)DeviceTypeEnum.EmailChevy) // Email OTP devices do not start with a valid OTP, so lets not check it.
            {
                if (ValidateOtp(conn, partner, authServerPartnerUserLoginName, otp1, printedSerialNumber))
                {
                    // if used twofactor
                    if ((device.OTPType == (byte)OtpType.Oath30 || device.OTPType == (byte)OtpType.EmailOath30
                        || device.OTPType == (byte)OtpType.OathHotp
                        || device.OTPType == (byte)OtpType.EmailOathHotp || device.OTPType == (byte)OtpType.EmailOath6)
                        && !otp2.IsNullOrEmpty())
                    {
                        _validateAsPartOfActivate = true;
                        if (!ValidateOtp(conn, partner, authServerPartnerUserLoginName, otp2, printedSerialNumber))
                        {
                            LogPartnerDeviceOTPInvalid(printedSerialNumber, partnerId);
                            return false;
                        }
                    }
                }
                else
                {
                    LogPartnerDeviceOTPInvalid(printedSerialNumber, partnerId);
                    return false;
                }
            }

            // confirm device again ( just in case used switched other pu since validateotp func assigns this )
            device = interfaceDevice.FindDeviceByPrintedSerialNumber(conn, printedSerialNumber);
            if (device == null)
            {
                // no device to use
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, partnerId);
                return false;
            }

            //
            // update the device
            //

            // assign new devices only
            if (partnerUser != null)
            {
                device.AssignedPartnerUserId = partnerUser.Id;
            }
            device.PartnerId = partner.Id;
            device.Status = (short)DeviceEnabledStatusEnum.Enabled;
            if (!interfaceDevice.UpdateDevice(conn, device))
            {
                // device update failed
                LogPartnerUserDeviceUpdateFailed(printedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId,
                    AuditAction.ActivateDevice, AuditSeverity.Severe);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Re-synchronize a token device
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partner"></param>
        /// <param name="authServerPartnerUserLoginName"></param>
        /// <param name="otp1"></param>
        /// <param name="otp2"></param>
        /// <param name="printedSerialNumber"></param>
        /// <returns></returns>
        public bool ReSyncTokenDevice(Connection conn,
            TablePartner partner,
            string authServerPartnerUserLoginName, 
            string otp1,
            string otp2,
            string printedSerialNumber)
        {
            int partnerId = partner?.Id ?? -1;
            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();
            TablePartnerSettings partnerSettings = interfacePartnerSettings.FindPartnerSettingsByPartnerId(conn, partnerId);

            // get the default partner settings if partner does not have one
            if (partnerSettings == null)
            {
                partnerSettings = interfacePartnerSettings.GetDefaultSettings();
            }

            KeyManagement keyManagement = new KeyManagement(KeyManagementProviderEnum.None);
            if (partnerSettings.EncyptionType != null)
            {
                keyManagement.KeyProvider = (KeyManagementProviderEnum)Enum.Parse(
                    typeof(KeyManagementProviderEnum), partnerSettings.EncyptionType.ToString()
                );

                keyManagement.SetInfo();
            }

            //
            // find the user
            //
            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();

            TablePartnerUser partnerUser = null;
            int partnerUserId = -1;
            if (!authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                partnerUser = interfacePartnerUser.FindPartnerUser(conn, partner.Id, 
                    authServerPartnerUserLoginName);
                partnerUserId = partnerUser?.Id ?? -1;
                if (partnerUser == null)
                {
                    // failed login
                    LogPartnerUserLoginFailure(authServerPartnerUserLoginName, partnerId, AuditAction.ReSyncDevice, AuditSeverity.Warning);
                    return false;
                }
            }

            //
            // need to have something to get the device on
            //
            if (printedSerialNumber.IsNullOrEmpty())
            {
                LogPartnerPrintedSerialNumberNotSpecified(partnerId, partnerUserId, AuditAction.ReSyncDevice);
                return false;
            }

            //
            // get the device
            //
            if (!CheckPrintedSerialNumberValue(partner, partnerUser,
                AuditType.ServerAuth, 
                AuditAction.ReSyncDevice,
                printedSerialNumber))
            {
                return false;
            }

            //
            // verify parameters
            //

            // check the bounds of OTP
            if (!CheckOtpValue(partner, partnerUser,
                AuditType.ServerAuth, 
                AuditAction.ReSyncDevice,
                otp1))
            {
                return false;
            }

            if (!CheckOtpValue(partner, partnerUser,
                AuditType.ServerAuth, 
                AuditAction.ReSyncDevice,
                otp2))
            {
                return false;
            }

            //
            // find the device
            //
            InterfaceDevice interfaceDevice = new InterfaceDevice();
            TableDevice device = FindResyncDevice(interfaceDevice, conn, partner, printedSerialNumber);
            if (device == null)
            {
                // no device to use
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, partnerId, partnerUserId, AuditAction.ReSyncDevice);
                return false;
            }

            // check to see if the device is assigned to another partner
            if (device.PartnerId != null)
            {
                // if the device is assigned to another partner, disallow
                if (device.PartnerId != partner.Id)
                {
                    LogPartnerPrintedSerialNumberAssignedToDifferentPartner(printedSerialNumber, partnerId, partnerUserId, AuditAction.ReSyncDevice);
                    return false;
                }
            }

            // check the other login name versus the assigned login name
            if (device.AssignedPartnerUserId != null
                && !authServerPartnerUserLoginName.IsNullOrEmpty())
            {
                // if the device is assigned to another user, disallow
                if (device.AssignedPartnerUserId.Value != partnerUserId)
                {
                    LogPartnerDeviceAlreadyInUse(printedSerialNumber, partnerId, partnerUserId, AuditAction.ReSyncDevice, AuditSeverity.Severe);
                    return false;
                }
            }
            int partnerUserIdResync = device.AssignedPartnerUserId.GetValueOrDefault(-1);
            // check on status
            if (device.Status == (short)DeviceEnabledStatusEnum.Disabled)
            {
                // device has been disabled
                LogPartnerDeviceDisabled(printedSerialNumber, partnerId, partnerUserIdResync, AuditAction.ReSyncDevice);
                return false;
            }
            
            //
            // validate the tokens
            //
            _validateAsPartOfActivate = true;
            _validateOtpOverride = AuditAction.ReSyncDevice;

            if (device.DeviceType != (byte)DeviceTypeEnum.EmailChevy) // Email doesn't need this validation. has a token to send it back
            {
                if (ValidateOtp(conn, partner, authServerPartnerUserLoginName, otp1, printedSerialNumber))
                {
                    // the 2nd OTP if specified is validated as well
                    if (!otp2.IsNullOrEmpty())
                    {
                        _validateAsPartOfActivate = true;
                        if (!ValidateOtp(conn, partner, authServerPartnerUserLoginName, otp2, printedSerialNumber))
                        {
                            LogPartnerDeviceOTPInvalid(printedSerialNumber, partnerId, partnerUserIdResync, AuditAction.ReSyncDevice);
                            return false;
                        }
                    }
                }
                else
                {
                    LogPartnerDeviceOTPInvalid(printedSerialNumber, partnerId, partnerUserIdResync, AuditAction.ReSyncDevice);
                    return false;
                }
            }

            // confirm device again ( just in case used switched other pu since validateotp func assigns this )
            device = FindResyncDevice(interfaceDevice, conn, partner, printedSerialNumber);
            if (device == null)
            {
                // no device to use
                LogPartnerPrintedSerialNumberNotFound(printedSerialNumber, partnerId, partnerUserIdResync, AuditAction.ReSyncDevice);
                return false;
            }

            //
            // update the device
            //
            if (partnerUser != null)
            {
                device.AssignedPartnerUserId = partnerUser.Id;
            }
            device.PartnerId = partner.Id;
            device.Status = (short)DeviceEnabledStatusEnum.Enabled;
            if (!interfaceDevice.UpdateDevice(conn, device))
            {
                // device update failed
                LogPartnerUserDeviceUpdateFailed(printedSerialNumber, interfaceDevice.GetLastError(), partnerId, partnerUserId,
                    AuditAction.ReSyncDevice, AuditSeverity.Severe);
                return false;
            }

            return true;
        }

        private TableDevice FindResyncDevice(InterfaceDevice interfaceDevice, Connection conn, TablePartner partner, string printedSerialNumber)
        {
            TableDevice[] devices = interfaceDevice.FindDeviceByPrintedSerialNumberAndByPartnerId(conn, partner?.Id ?? -1,
                    printedSerialNumber);
            if (devices == null)
            {
                return null;
            }
            return devices.FirstOrDefault();
        }
    }
}
