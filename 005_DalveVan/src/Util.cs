using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.DirectoryServices.Protocols;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Web;

using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DalveVan.Database;
using DalveVan.Configuration;
using DalveVan.UserServicesCode;
using DalveVan.Crypto;
using DalveVan.Enums;
using DalveVan.Utility;
using DalveVan.Extensions;


namespace DalveVan
{
    public class Util
    {
		/// <summary>
		/// Authenticate LDAP user
		/// </summary>
		/// <param name="domain">Domain name or IP Add</param>
		/// <param name="username">User name</param>
		/// <param name="password">Password</param>
		/// <returns>true or false</returns>
		/// <exception cref="Exception"></exception>
		/// <exception cref="LdapException"></exception>
		public static bool AuthenticateLdapUser(string domain, string username, string password, ref string message, ref int returnCode)
		{
			if (username.IsNullOrEmpty() || password.IsNullOrEmpty())
			{
				message = $"Ldap User:{username} and/or password is not valid";
				returnCode = 1;
				return false;
				
			}

			// Get base DN for user
			var strBaseDN = SyleLioConfiguration.LdapBaseDN;
			// Build fully qualified path to user
			string sUser = "uid=" + EscapeDnValue(username) + "," + strBaseDN;

			var ldapUseTls = true;
			var ldapUseTlsStr = SyleLioConfiguration.LdapUseTls;
			if (!ldapUseTlsStr.IsNullOrEmpty())
			{
				ldapUseTls = !(ldapUseTlsStr.Equals("0") ||
				               ldapUseTlsStr.Equals("FALSE", StringComparison.OrdinalIgnoreCase));
			}

			try
			{
				using (var directoryEntry = new LdapConnection(domain)
				       {
					       SessionOptions =
					       {
						       SecureSocketLayer = ldapUseTls,
						       ProtocolVersion = 3
					       },
					       AuthType = AuthType.Basic
				       })
				{
					var credentialCache = new NetworkCredential(sUser, password);
					directoryEntry.Bind(credentialCache);
				}
					
					message = $"User:{username} OK";
					returnCode = 0;
			}
			catch (LdapException ex)
			{
				if (ex.ErrorCode.Equals(49))
				{
					message = $"Ldap User:{sUser} and/or password is not valid";
					returnCode = 1;
					return false;
				}
				
				message = $"Ldap Exception: Directory: {domain} User: {sUser} UseTls: {ldapUseTls} Error: {ex.Message}";
				returnCode = -1;
				return false;
			}
			
			
			
			return true;
		}

        /// <summary>
        /// Create a fulluser name based on the 3 inputs
        /// </summary>
        /// <param name="firstName">First name</param>
        /// <param name="lastName">Last Name</param>
        /// <param name="seperator">Seperator</param>
        /// <param name="lastNameFirst">LastName First</param>
        /// <returns>Combined name</returns>
        /// <exception cref="Exception"></exception>
		public static string CreateFullUserName(string firstName, string lastName, string seperator = " ", bool lastNameFirst = false)
		{
			string fullUserName = string.Empty;


			if (!lastNameFirst)
			{
				if (!firstName.IsNullOrEmpty())
				{
					fullUserName = firstName;
					if (!seperator.IsNullOrEmpty() && !lastName.IsNullOrEmpty())
						fullUserName += seperator;
				}
				if (!lastName.IsNullOrEmpty())
					fullUserName += lastName;
			}
			else
			{
				if (!lastName.IsNullOrEmpty())
				{
					fullUserName = lastName;
					if (!seperator.IsNullOrEmpty() && !firstName.IsNullOrEmpty())
						fullUserName += seperator;
				}
				if (!firstName.IsNullOrEmpty())
					fullUserName += firstName;
			}
			return fullUserName;
		}

        /// <summary>
        /// Create SMS signature using database values
        /// </summary>
        /// <param name="internalId">TxId</param>
        /// <param name="partner">TablePartner Object</param>
        /// <param name="dt">Formatted Date</param>
        /// <returns>Signature</returns>
        public static string CreateSmsSignature(string internalId, TablePartner partner, string dt)
		{
			return EncryptionTools.CreateSignature(internalId + partner.SMSGatewayPassword + partner.AuthServerLoginName + dt);
        }
        /// <summary>
        /// Convert a delimited string of integers into a list of ints, then search for the value
        /// </summary>
        /// <param name="delimitedString">Search List</param>
        /// <param name="value">Int to Search For</param>
        /// <param name="delimiter">Delimiter Character</param>
        /// <returns>True or False</returns>
        public static bool IsIntInDelimitedString(string delimitedString, int value, char delimiter)
        {
	        if (delimitedString.IsNullOrEmpty())
		        return false;
	        if (delimitedString.Trim().Equals("*"))
		        return true;
	        var delA = delimitedString.Split(delimiter);

	        foreach (var s in delA)
	        {
		        var i = s.Trim();
		        var v = i.ToInt32();
		        if (v == value)
			        return true;
	        }
	        return false;
        }

        /// <summary>
        /// Given the connection and the value to encrypt, we will determine the type of encryption to use and return the encrypted string in base 64
        /// </summary>
        /// <param name="conn">Database Connection</param>
        /// <param name="partnerId">PartnerId</param>
        /// <param name="value">String to be encrypted</param>
        /// <returns></returns>
        public static string EncryptSyleLioBase64String(Connection conn, int partnerId, string value)
        {
            InterfacePartnerSettings interfacePartnerSettings = new InterfacePartnerSettings();
            var keyManager = interfacePartnerSettings.GetKeyProviderInfo(conn, partnerId);

            if (value.IsNullOrEmpty())
				return null;

			string encValueStr = value;

			if (keyManager.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
			{
				encValueStr = keyManager.LocalEncVariableStringDataToBase64(value);
			}
			else if (keyManager.KeyProvider != default(KeyManagementProviderEnum))
			{
				encValueStr = keyManager.RemoteEncVariableStringDataToBase64(value);
			}

			return encValueStr;
		}


        /// <summary>
        /// ExecSQL with no transaction
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="sql"></param>
        /// <param name="commandTimeout"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static bool ExecSql(Connection conn, String sql, int commandTimeout = 60)
        {
            if (conn.SqlConn == null)
                throw new Exception("Util.ExecSql()-> Connection is null");

            SqlCommand cmd = new SqlCommand(sql, conn.SqlConn);
            try
            {
                if (conn.GetSqlTransaction() != null)
                    cmd.Transaction = conn.GetSqlTransaction();
                cmd.CommandTimeout = commandTimeout;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new Exception("Error Util.ExecSql()-> " + e.Message + " Query=" + sql);
            }
            finally
            {
				cmd.Dispose();
			}
            return true;
        }

        /// <summary>
        /// ExecSQL with no transaction
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="sql"></param>
        /// <param name="commandTimeout"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static bool ExecSqlScaler(Connection conn, String sql, int commandTimeout = 60)
		{
			if (conn.SqlConn == null)
				throw new Exception("Util.ExecSql()-> Connection is null");

			SqlCommand cmd = new SqlCommand(sql, conn.SqlConn);
			try
			{
				if (conn.GetSqlTransaction() != null)
					cmd.Transaction = conn.GetSqlTransaction();
				cmd.CommandTimeout = commandTimeout;
				return cmd.ExecuteScalar() != null;
			}
			catch (Exception e)
			{
				throw new Exception("Error Util.ExecSql()-> " + e.Message + " Query=" + sql);
			}
			finally
			{
				cmd.Dispose();
			}
		}

        /// <summary>
        /// Generate the special strong password used for push provisioning access code
        /// </summary>
        /// <returns>25 character password with number upper and lower case</returns>
        public static string GeneratePushProvisionToken()
        {
            return GenerateStrongPassword(25);
        }


        /// <summary>
        /// Generate a random access by combining multiple random passwords, an additional seperator character which is defaulted to '-'
        /// this method is used to generate the machineid in the enrollment process
        /// </summary>
        /// <param name="segments">How many segments to create</param>
        /// <param name="segmentLen">Length of each segment</param>
        /// <param name="seperator">Sepeartor to separate each segment</param>
        /// <returns>Safely Generated Access Key/Machine Id</returns>
        public static string GenerateRandomAccessKey(short segments, short segmentLen, char seperator)
        {
	        var retVal = string.Empty;
	        for (short i = 1; i <= segments; i++)
	        {
		        retVal += GenerateStrongPassword(segmentLen);
                if (i != segments)
			        retVal += seperator;
	        }

	        return retVal;
        }


        /// <summary>
        /// Generate a random OTP of numbers only
        /// </summary>
        /// <param name="passwordLength">OTP length</param>
        /// <returns>OTP</returns>
        public static string GenerateRandomOtp(int passwordLength)
        {
            ASCIIEncoding ae = new ASCIIEncoding();
            byte[] _allowedChars = ae.GetBytes("0123456789");

            // generate the random password
            byte[] rBytes = new byte[passwordLength];
            System.Security.Cryptography.RNGCryptoServiceProvider rng =
                new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(rBytes);

            int len = _allowedChars.Length;
            byte[] Chars = new byte[passwordLength];
            for (int i = 0; i < passwordLength; i++)
            {
                Chars[i] = _allowedChars[rBytes[i] % len];
            }

            rng.Dispose();
            return ae.GetString(Chars);
        }

        /// <summary>
        /// Generate a random set of positions this is used in the enrollment initialization process.
        /// </summary>
        /// <param name="positions">how many positions to create</param>
        /// <returns>positions delimited by '-'</returns>
        public static string GenerateStrongMatrixPositions(short positions)
        {
             // generate a set of random positions '-' separated
            byte[] rBytes = new byte[1];

            var positionArray = new short[positions];
            var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();

            for (var i = 0; i < positions; i++)
            {
                rng.GetBytes(rBytes);
                positionArray[i] = (short)(rBytes[0] % 99);
            }

            var passwordResult = string.Empty;
            for (var i = 0; i < positionArray.Length; i++)
            {
                if (i != 0)
                    passwordResult += '-';

                if (positionArray[i] < 10)
                    passwordResult += '0';

                passwordResult += positionArray[i].ToString();
            }

            rng.Dispose();
            return passwordResult;
        }

        /// <summary>
        /// Generate a random number of a fixed length
        /// </summary>
        /// <param name="passwordLength">How long of a string to create</param>
        /// <returns>Random numeric digits</returns>
        public static string GenerateStrongNumericPassword(int passwordLength)
        {
            ASCIIEncoding ae = new ASCIIEncoding();
            byte[] _allowedChars = ae.GetBytes("0123456789");

            // generate the random password
            byte[] rBytes = new byte[passwordLength];
            System.Security.Cryptography.RNGCryptoServiceProvider rng =
                new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(rBytes);

            int len = _allowedChars.Length;
            byte[] Chars = new byte[passwordLength];
            for (int i = 0; i < passwordLength; i++)
            {
                Chars[i] = _allowedChars[rBytes[i] % len];
            }

            rng.Dispose();
            return ae.GetString(Chars);
            
        }

        /// <summary>
        /// Generate a random password that is not predictable. Ensures that there is 
        /// an upper, lower case character and a number in the string
        /// </summary>
        /// <param name="passwordLength">Length of password</param>
        /// <param name="includeSpecial">Include Special Characters</param>
        /// <returns>password</returns>
        public static string GenerateStrongPassword(int passwordLength, bool includeSpecial = false)
        {
            var minRequired = includeSpecial ? 4 : 3;
            if (passwordLength < minRequired)
                passwordLength = minRequired;

            ASCIIEncoding ae = new ASCIIEncoding();
            byte[] allowedChars = ae.GetBytes("abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789");
            byte[] lower = ae.GetBytes("abcdefghijkmnopqrstuvwxyz");
            byte[] upper = ae.GetBytes("ABCDEFGHJKLMNOPQRSTUVWXYZ");
            byte[] number = ae.GetBytes("0123456789");
            byte[] special = ae.GetBytes("!@#$%^&*(){}[]|\\~?");

            using (var rng = new RNGCryptoServiceProvider())
            {
                // generate the random password
                byte[] rBytes = new byte[passwordLength];
                rng.GetBytes(rBytes);
                byte[] result = new byte[passwordLength];

                for (int i = 0; i < passwordLength; i++)
                {
                    result[i] = allowedChars[rBytes[i] % allowedChars.Length];
                }

                // pick unique positions
                List<int> reservedIndexes = new List<int>();

                int PickIndex()
                {
                    byte[] idxBytes = new byte[1];
                    int idx;
                    do
                    {
                        rng.GetBytes(idxBytes);
                        idx = idxBytes[0] % passwordLength;
                    } while (reservedIndexes.Contains(idx));

                    reservedIndexes.Add(idx);
                    return idx;
                }

                int lowerIdx = PickIndex();
                int upperIdx = PickIndex();
                int numberIdx = PickIndex();
                byte[] opBytes = new byte[3];
                rng.GetBytes(opBytes);
                result[lowerIdx] = lower[opBytes[0] % lower.Length];
                result[upperIdx] = upper[opBytes[1] % upper.Length];
                result[numberIdx] = number[opBytes[2] % number.Length];

                if (includeSpecial)
                {
                    int specialIdx = PickIndex();
                    byte[] specBytes = new byte[1];
                    rng.GetBytes(specBytes);
                    result[specialIdx] = special[specBytes[0] % special.Length];
                }
                return ae.GetString(result);
            }
        }

        /// <summary>
        /// Generate GUID String
        /// </summary>
        /// <returns>GUID</returns>
        public static string GenerateUniqueIdentifier()
        {
            return GenerateRandomAccessKey(3, 10, '-');
        }

        public static long GetCurrentTimeCounter(long t0, int timeWindow, string serverUrl)
        {
	        // get current ticks
	        int ticks;
	        try
	        {
		        if (serverUrl.IsNullOrEmpty())
		        {
			        ticks = (int)GetCurrentUnixTime();
		        }
		        else
		        {
			        // Important connects to external NTP servers
			        var ntpClient = new NTPClient(serverUrl);
			        ntpClient.Connect(false);
			        ticks = GetCurrentNtpUnixTime(serverUrl);
		        }
	        }
	        catch
	        {
		        ticks = (int)GetCurrentUnixTime();
	        }

	        return (ticks - t0)/timeWindow;
        }

        /// <summary>
        /// Unix time
        /// </summary>
        /// <returns>Seconds from Unix Epoch</returns>
        public static long GetCurrentUnixTime()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }


		/// <summary>
		/// Get the Number of Token Drift Units
		/// </summary>
		/// <returns>Drift Units</returns>
		public static int GetDefaultTotpTokenDriftUnits()
		{
			// default settings is now encapsulated
			return SyleLioConfiguration.DefaultTotpTokenDriftUnits();
		}

        /// <summary>
        /// loads the partners time zone information 
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="partnerId"></param>
        /// <returns>returns that timezone of the supplied partner</returns>
        public static string GetPartnerTimeZone(Connection conn, int partnerId)
        {
            string retVal = "Eastern Standard Time";
            InterfacePartnerSettings interfaceSettings = new InterfacePartnerSettings();
            try
            {
                if (conn.SqlConn.State == ConnectionState.Open)
                {
                    TablePartnerSettings partnerSettings = interfaceSettings.FindPartnerSettingsByPartnerId(conn, partnerId);
                    if (partnerSettings != null)
                    {
                        retVal = partnerSettings.TimeZone;
                    }
                }
            }
            catch
            {
                { }
            }


            return retVal;
        }

        /// <summary>
        /// Converts a message identifier to a string with the given browser's culture.
        /// NOTE: resourceName must be fully qualified e.g. DalveVan.SyleLioMessages
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="searchValue"></param>
        /// <param name="errorMsg"></param>
        /// <returns>The Resource Key</returns>
        public static string GetSystemMessage(string resourceName, string searchValue, out string errorMsg)
        {
			var result = string.Empty;
			errorMsg = string.Empty;

			try
			{
				var rm = new ResourceManager(resourceName, Assembly.GetExecutingAssembly());
				result = rm.GetString(searchValue, Thread.CurrentThread.CurrentUICulture);

				if (result == null)
				{
					errorMsg = $"Internal Error! The resource id {searchValue} in resource name {resourceName} could not be found.";
					result = string.Empty;
				}
			}
			catch (Exception e)
			{
				errorMsg = e.Message;
			}

			return result;
		}

		/// <summary>
		/// Returns whether reset pins may contain alpha characters
		/// </summary>
		/// <returns></returns>
		public static bool GetVpnResetPinAllowAlpha()
		{
			// default settings is now encapsulated
			return SyleLioConfiguration.AllowVpnPinAllowAlpha();
		}

		/// <summary>
		/// GetVpnResetPinLength() -> Gets the VpnResetPin Length
		/// </summary>
		/// <returns></returns>
		public static int GetVpnResetPinLength()
		{
			// default settings is now encapsulated
			return SyleLioConfiguration.AllowVpnPinResetPinLength();
		}

		/// <summary>
		/// Calls either FIDO or VPN NPIN check for validity
		/// </summary>
		/// <param name="pin"></param>
		/// <returns></returns>
		public static bool IsPasswordPinOk(string pin)
		{
			if (IsVpnResetPinAllowed()) return IsPinOk(pin);

			return pin.IsPasswordStrong();
		}

		/// <summary>
		/// Check pin length and if it is only numeric if not NPIN allowed
		/// </summary>
		/// <param name="inPin"></param>
		/// <returns></returns>
		public static bool IsPinOk(string inPin)
		{
			if (!IsVpnResetPinAllowed()) return false;
			if (GetVpnResetPinLength() != inPin.Length) return false;
			if (!IsVpnResetCheckPinNumeric(inPin)) return false;
			return true;
		}

		/// <summary>
		/// Returns whether strict provisioning push is set in the configuration
		/// </summary>
		/// <returns></returns>
		public static bool IsStrictProvisioningPushSet()
		{
			// default settings is now encapsulated
			return SyleLioConfiguration.GetConfigParameterBool("Server.StrictProvisioningPush");
		}

		/// <summary>
		/// IsVpnResetPinAllowed() -> Returns whether pin resets are activated
		/// </summary>
		/// <returns></returns>
		public static bool IsVpnResetPinAllowed()
		{
			// default settings is now encapsulated
			return SyleLioConfiguration.AllowVpnPinReset();
		}


		/// <summary>
		/// SplitDomain() -> Splits the fqdn into the 2 pieces
		/// </summary>
		/// <param name="fqdn"></param>
		/// <param name="domain"></param>
		/// <param name="username"></param>
		public static void SplitDomain(string fqdn, out string domain, out string username)
		{
			var splitstring = fqdn.Split('@');
			if (splitstring.Length == 2)
			{
				domain = splitstring[1];
				username = splitstring[0];
				return;
			}

			splitstring = fqdn.Split('\\');
			if (splitstring.Length == 2)
			{
				domain = splitstring[0];
				username = splitstring[1];
				return;
			}

			// put them on the default
			domain = string.Empty;
			username = fqdn;
		}

		/// <summary>
		/// Take a string in hh:mm xm format and convert it into short variables and bool for pm indicator
		/// </summary>
		/// <param name="inTime">Input Time</param>
		/// <param name="outHh"></param>
		/// <param name="outMm"></param>
		/// <param name="isPm"></param>
		/// <returns>True/False</returns>
		public static bool SplitTimeField(string inTime, out short outHh, out short outMm, out bool isPm)
		{
			outHh = 0;
			outMm = 0;
			isPm = false;

			if (inTime.IsNullOrEmpty())
				return false;

			SplitTime(inTime, out outHh, out outMm, out isPm);
			return true;
		}

		/// <summary>
		/// Validate, to ensure that the incoming ip is listed in the partner.IpSubnetMask
		/// </summary>
		/// <param name="partnerIpList">Delimited \n list from partner table</param>
		/// <param name="callerIp">Caller's submiited IP</param>
		/// <returns>True or False</returns>
		public static bool ValidateClientIp(string partnerIpList, string callerIp)
		{
			if (callerIp.IsNullOrEmpty())
				return false;

			var sa = callerIp.Split(':');
			if (sa.Length == 2)
				callerIp = sa[0];

			var sSeperator = new[] { '\n' };
			var ipList = partnerIpList.Split(sSeperator);
			for (var i = 0; i < ipList.Length; i++)
			{
				ipList[i] = ipList[i].Replace("\r", "");
				ipList[i] = ipList[i].Replace("\n", "");
				ipList[i] = ipList[i].Trim();
				var partnerIpLen = ipList[i].Length;

				if (ipList[i].IsNullOrEmpty())
					continue;
				try
				{
					if (IsIpInCidrRange(callerIp, ipList[i]))
						return true;
				}
				catch (FormatException )
				{
					continue;
				}
				catch (Exception)
				{
					continue;
				}

				if (callerIp.Length < partnerIpLen)
					partnerIpLen = callerIp.Length;
				var ssp = ipList[i].Substring(0, partnerIpLen);
				var ssc = callerIp.Substring(0, partnerIpLen);
				if (ssp.Equals(ssc))
					return true;
			}
			return false;
		}

		public static bool ValidateClientIpEx(string partnerIpList, string callerIp, out int[] ipCheckList)
		{
			ipCheckList = Array.Empty<int>();
			var retVal = false;
			if (callerIp.IsNullOrEmpty())
				return false;

			var sa = callerIp.Split(':');
			if (sa.Length == 2)
				callerIp = sa[0];

			var sSeperator = new[] { '\n' };
			var ipList = partnerIpList.Split(sSeperator);
			ipCheckList = new int[ipList.Length];

			for (var i = 0; i < ipList.Length; i++)
			{
				ipList[i] = ipList[i].Replace("\r", "");
				ipList[i] = ipList[i].Replace("\n", "");
				ipList[i] = ipList[i].Trim();
				ipCheckList[i] = -1;
				var partnerIpLen = ipList[i].Length;

				if (ipList[i].IsNullOrEmpty())
				{
					ipCheckList[i] = 10;
					continue;
				}

				try
				{
					if (IsIpInCidrRange(callerIp, ipList[i]))
					{
						ipCheckList[i] = 0;
						retVal = true;
						continue;
					}
				}
				catch (FormatException)
				{
					ipCheckList[i] = 11;
					continue;
				}
				catch (Exception)
				{
					ipCheckList[i] = 12;
					continue;
				}

				if (callerIp.Length < partnerIpLen)
					partnerIpLen = callerIp.Length;
				var ssp = ipList[i].Substring(0, partnerIpLen);
				var ssc = callerIp.Substring(0, partnerIpLen);
				if (ssp.Equals(ssc))
				{
					ipCheckList[i] = 1;
					retVal = true;
				}
			}
			return retVal;
		}


        /// <summary>
        /// Verify that the signature for the SMS GW is valid
        /// </summary>
        /// <param name="internalId">TxId</param>
        /// <param name="partner">TablePartner Object</param>
        /// <param name="dt">Incoming Date</param>
        /// <param name="inSignature">Incoming Signature</param>
        /// <returns></returns>
        public static bool VerifySmsSignature(string internalId, TablePartner partner, string dt, string inSignature)
        {
          	return EncryptionTools.CreateSignature(internalId + partner.SMSGatewayPassword + partner.AuthServerLoginName + dt).Equals(inSignature);
        }

		#region MFA Server License

		/// <summary>
		/// Get the MFASG license having default license info found in SyleLioConfiguration
		/// </summary>
		/// <returns>An MfaServerLicense instance having default license info found in SyleLioConfiguration</returns>
		public static MfaServerLicense GetMfaServerLicense()
		{
			return new MfaServerLicense(new MfaServerLicenseSettings {
				MfaServerLicenseCode = SyleLioConfiguration.MfaServerLicenseCode,
				MfaServerLicenseValidationKey = SyleLioConfiguration.MfaServerLicenseValidationKey,
				MfaServerLicenseFileName = SyleLioConfiguration.MfaServerLicenseFileName,
				MfaServerLicenseFilePath = SyleLioConfiguration.MfaServerLicenseFilePath
			});
		}

		/// <summary>
		/// Find current expiration date of the license for cloud and local installations.
		/// For cloud installations, this is evaluated from the partner settings DB table.
		/// For local installations, it is determined from the .cud file.
		/// </summary>
		/// <returns>The expiration date</returns>
		public static DateTime GetCurrentLicenseExpirationDate(TablePartnerSettings partnerSettings)
		{
			// Default
			var result = DateTime.Now.AddYears(2);

			// Determine the license using information from the .cud file or license DB table
			var mfaServerLicense = GetMfaServerLicense();

			mfaServerLicense.ReadLicenseFile();

			if (!mfaServerLicense.HostedInstall)
			{
				if (mfaServerLicense.HasExpirationDate)
					result = mfaServerLicense.ExpirationDate;
			}
			else
			{
				if (partnerSettings.ExpirationDate != null)
					result = partnerSettings.ExpirationDate.Value;
			}

			return result;
		}

		/// <summary>
		/// Find current count of users based on the license for cloud and local installations.
		/// For cloud installations, this is evaluated from the partner settings DB table.
		/// For local installations, it is determined from the .cud file.
		/// </summary>
		/// <returns>The number of users</returns>
		public static int? GetCurrentUserLicenseCount(TablePartnerSettings partnerSettings)
		{
			int? result = null;

			// Determine the license using information from the .cud file or license DB table
			var mfaServerLicense = GetMfaServerLicense();

			mfaServerLicense.ReadLicenseFile();

			if (!mfaServerLicense.HostedInstall)
			{
				if (mfaServerLicense.MaxUsers > 0)
					result = mfaServerLicense.MaxUsers;
			}
			else
			{
				result = partnerSettings.MaxUsers;
			}
			return result;
		}

		#endregion

		public static bool GetHttpHeaderCreds(HttpContext httpContext, out string username, out string password)
		{
			username = string.Empty;
			password = string.Empty;
			try
			{
				// Check for the Authorization header.
				var authHeader = httpContext.Request.Headers["Authorization"];

				if (authHeader != null && authHeader.StartsWith("Basic"))
				{
					// Get the encoded username and password
					var encodedUsernamePassword = authHeader.Substring("Basic ".Length).Trim();

					// Decode from Base64 to string
					var decodedUsernamePassword = Encoding.GetEncoding("iso-8859-1").GetString(Convert.FromBase64String(encodedUsernamePassword));

					// Split username and password
					var separatorIndex = decodedUsernamePassword.IndexOf(':');

					username = decodedUsernamePassword.Substring(0, separatorIndex);
					password = decodedUsernamePassword.Substring(separatorIndex + 1);

					return true;
				}
			}
			catch (Exception)
			{
				// Do nothing
			}
			return false;
		}


		#region Private Methods

		/// <summary>
		/// Escape a value for use as an attribute value in a distinguished name (RFC 4514)
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string EscapeDnValue(string value)
		{
			var sb = new StringBuilder(value.Length);
			for (var i = 0; i < value.Length; i++)
			{
				var c = value[i];
				if (c == ',' || c == '+' || c == '"' || c == '\\' || c == '<' || c == '>' || c == ';' || c == '=' ||
				    (c == '#' && i == 0) || (c == ' ' && (i == 0 || i == value.Length - 1)))
					sb.Append('\\').Append(c);
				else if (c == '\0')
					sb.Append("\\00");
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

        private static int GetCurrentNtpUnixTime(string serverUrl)
        {
	        var ntpClient = new NTPClient(serverUrl);
	        ntpClient.Connect(false);
	        return ntpClient.EpochTime;
        }

		/// <summary>
		/// Return True is the Ip Address is in the Range of the CIDR
		/// </summary>
		/// <param name="ipAddress"></param>
		/// <param name="CIDRmask"></param>
		/// <returns></returns>
		private static bool IsIpInCidrRange(string ipAddress, string CIDRmask)
		{
			if (ipAddress.IsNullOrEmpty() || CIDRmask.IsNullOrEmpty())
				return false;

			string[] parts = CIDRmask.Split('/');
			if (parts.Length != 2)
				return false;

			if (parts[1].Equals("0"))
				return true;

			int IP_addr = BitConverter.ToInt32(IPAddress.Parse(parts[0]).GetAddressBytes(), 0);
			int CIDR_addr = BitConverter.ToInt32(IPAddress.Parse(ipAddress).GetAddressBytes(), 0);
			int CIDR_mask = IPAddress.HostToNetworkOrder(-1 << (32 - int.Parse(parts[1])));

			return ((IP_addr & CIDR_mask) == (CIDR_addr & CIDR_mask));
		}

		/// <summary>
		/// Check if pin resets only allow numbers and if AllowAlpha is set
		/// </summary>
		/// <param name="pin"></param>
		/// <returns></returns>
		private static bool IsVpnResetCheckPinNumeric(string pin)
		{
			return GetVpnResetPinAllowAlpha() || pin.IsStringAnInt();
		}


		/// <summary>
		/// SplitTime() -> Helper to Split a time into the correct parts
		/// </summary>
		/// <param name="inTime"></param>
		/// <param name="outHh"></param>
		/// <param name="outMm"></param>
		/// <param name="isPm"></param>
		/// <returns>true or false</returns>
		static private bool SplitTime(string inTime, out short outHh, out short outMm, out bool isPm)
		{
			outHh = 0;
			outMm = 0;
			isPm = false;

			if (inTime.IsNullOrEmpty())
				return false;

			var stimesplit = inTime.Split(':');
			if (stimesplit.Length != 2)
				return false;

			try
			{
				outHh = stimesplit[0].ToInt16();
				if (outHh > 12)
				{
					outHh = (short)(outHh - 12);
					isPm = true;
				}
				if (outHh == 0)
				{
					outHh = 12;
					isPm = false;
				}

				outMm = stimesplit[1].ToInt16();
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
		#endregion

		public static Int32? GetCurrentUserLicenseCount(int partnerId)
		{
			Int32? result = null;
			var conn = new Connection();
			var ips = new InterfacePartnerSettings();

			try
			{
				if (conn.Connect())
				{
					conn.OpenConnection();

					result = GetCurrentUserLicenseCount(ips.FindPartnerSettingsByPartnerId(conn, partnerId));
				}
			}
			catch (Exception)
			{
				//discard exception, will use default value of null
			}
			finally
			{
				conn.CloseConnection();
				conn.Dispose();
			}

			return result;
		}
	}
}
