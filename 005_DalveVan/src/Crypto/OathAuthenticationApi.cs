using System;
using System.Text;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Utility;

namespace DalveVan.Crypto
{
    /// <summary>
    /// OATH Authentication API
    /// </summary>
    public class OathAuthenticationApi
    {
        /// <summary>
        /// Key manager install data
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <returns>Master Key</returns>
        public static String CreateMasterKey(KeyManagement km)
        {
            // The 20 random bytes become 40 hex characters, so the clear master key is 20 bytes
            // long, which matches the 20-byte length that the decrypt calls expect.
            String masterKey = RandomNumbers.GenRandomValue(20);
            km.ResultCode = KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = String.Empty;
            // The result code is set to success before the switch; an unknown provider throws
            // instead of setting an error code.
            switch (km.KeyProvider)
            {
                case KeyManagementProviderEnum.None: // No key management
                    break;
                case KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    byte[] binaryKey = masterKey.ToByte();
                    // SyleLioLocal seals in process and every other listed provider seals
                    // remotely; the sealed bytes are stored as hex.
                    binaryKey = km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal
                                    ? km.LocalEnc(binaryKey)
                                    : km.RemoteEnc(binaryKey);
                    masterKey = binaryKey.ToHex();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return masterKey;
        }

        /// <summary>
        /// Decrypt data (eg master key or token key) from the database
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="hexKey">Key to be decrypted </param>
        /// <returns>Clear key value in hex</returns>
        public static string GetData(KeyManagement km, string hexKey)
        {
            km.ResultCode = KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = String.Empty;
            // Only null is rejected here; an empty string goes on to the provider.
            if (hexKey == null)
            {
                km.ResultCode = KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No input key";
                return null;
            }

            string retVal;
            switch (km.KeyProvider)
            {
                case KeyManagementProviderEnum.None: // No key management
                    retVal = hexKey;
                    break;
                case KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    byte[] binaryKey = hexKey.ToByte();
                    // The clear length is fixed at 20 bytes, so this decrypts master keys and
                    // SHA1-length token keys only.
                    binaryKey = km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal ? km.LocalDec(binaryKey, 20) : km.RemoteDec(binaryKey, 20);
                    retVal = binaryKey.ToHex();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return retVal;
        }

        /// <summary>
        /// Decrypt data (eg master key or token key) from the database
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="hexKey">Key to be decrypted </param>
        /// <returns>Binary key</returns>

        public static byte[] GetByteData(KeyManagement km, string hexKey)
        {
            km.ResultCode = KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = String.Empty;
            if (hexKey == null)
            {
                km.ResultCode = KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No input key";
                return null;
            }
            // The hex is converted before the switch, so the None case returns the raw bytes of
            // the stored hex unchanged.
            byte[] binaryKey = hexKey.ToByte();
            switch (km.KeyProvider)
            {
                case KeyManagementProviderEnum.SyleLioLocal:
                    binaryKey = km.LocalDec(binaryKey, 20);
                    break;
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    binaryKey = km.RemoteDec(binaryKey, 20);
                    break;
                case KeyManagementProviderEnum.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return binaryKey;
        }

        /// <summary>
        /// Encrypt (seal) data (eg master key) for storage in the database
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="hexKey">Key to be encrypted</param>
        /// <returns>Hex encrypted key</returns>
        public static string SetData(KeyManagement km, string hexKey)
        {
            km.ResultCode = KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = String.Empty;
            if (hexKey == null)
            {
                km.ResultCode = KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No input key";
                return null;
            }

            string retVal;
            switch (km.KeyProvider)
            {
                case KeyManagementProviderEnum.None: // No key management
                    retVal = hexKey;
                    break;
                case KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    byte[] binaryKey = hexKey.ToByte();
                    binaryKey = km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal ? km.LocalEnc(binaryKey) : km.RemoteEnc(binaryKey);
                    retVal = binaryKey.ToHex();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return retVal;
        }

        /// <summary>
        /// This method calculates a checksum based on a code value
        /// to comply with RFC 4226
        /// </summary>
        /// <param name="num">Code to calculate checksum from</param>
        /// <param name="digits">Number of digits in the code</param>
        /// <returns>Checksum digit</returns>
		public static int CalcChecksum(long num, int digits) {
            // Luhn-style checksum: digits are taken from the right, starting with the rightmost
            // one doubled. Example: num 12, digits 2 gives 2 doubled to 4 plus 1, total 5,
            // checksum 10 - 5 = 5.
            bool doubleDigit = true;
			int total = 0;
			// Only the low "digits" digits are used; any higher digits in num are ignored.
			while (0 < digits--) {
				int digit = (int) (num % 10);
				num /= 10;
				if (doubleDigit) {
                    // The table gives the digit sum of twice the digit, for example 7 gives 14,
                    // which sums to 5.
                    digit = DoubleDigits[digit];
				}
				total += digit;
				doubleDigit = !doubleDigit;
			}
			int result = total % 10;
			// A total that is already a multiple of ten gives a checksum of 0, not 10.
			if (result > 0) {
				result = 10 - result;
			}
			return result;
		}

        /// <summary>
        /// An unrecognised algorithm returns null, and the caller then fails when it indexes the
        /// hash.
        /// </summary>
        private static byte[] hmac_algorithm(OTPShaEnum sha, byte[] keyBytes, byte[] text)
        {

            try
            {
                switch (sha)
                {
                    case OTPShaEnum.Sha1:
                        return SyleLioEncryptionUtility.CreateHmacsha1Hash(keyBytes, text);

                    case OTPShaEnum.Sha256:
                        return SyleLioEncryptionUtility.CreateHmacsha256Hash(keyBytes, text, true);

                    case OTPShaEnum.Sha512:
                        return SyleLioEncryptionUtility.CreateHmacsha512Hash(keyBytes, text, true);
                }

                return null;
            }
            catch (Exception e)
            {
                // Only the inner message is kept; the original exception type and stack trace are
                // dropped.
                throw new Exception("Cryptographic exception found (HMAC)\n\r" + e.Message);
            }
        }

        /// <summary>
        /// The names must match exactly and with this casing. GenerateOcraLocal leaves crypto empty
        /// when the suite names no known SHA, and this method then returns null.
        /// </summary>
        private static byte[] hmac_algorithm(String crypto, byte[] keyBytes, byte[] text)
        {

            try
            {
                switch (crypto)
                {
                    case "HmacSHA1":
                        return SyleLioEncryptionUtility.CreateHmacsha1Hash(keyBytes, text);

                    case "HmacSHA256":
                        return SyleLioEncryptionUtility.CreateHmacsha256Hash(keyBytes, text, true);

                    case "HmacSHA512":
                        return SyleLioEncryptionUtility.CreateHmacsha512Hash(keyBytes, text, true);
                }

                return null;
            }
            catch (Exception e)
            {
                throw new Exception("Cryptographic exception found (HMAC)\n\r" + e.Message);
            }
        }

        /// <summary>
        /// This method generates the (hex) secret key based on a master key and a serial number
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="serialNumber">Serial Number</param>
        /// <param name="masterKey">Master key</param>
        /// <returns>Secret key for use in SyleLio</returns>
        public static String DeriveSecretKeyFromMasterKey(KeyManagement km, String serialNumber, String masterKey)
        {
            String token;
            ASCIIEncoding encoding = new ASCIIEncoding();
            // The serial number is encoded before the null checks, so a null serial throws here
            // rather than returning NoSerialSpecified.
            byte[] tokenBytes = encoding.GetBytes(serialNumber);
            km.ResultCode = KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = String.Empty;
            if (masterKey.IsNullOrEmpty())
            {
                km.ResultCode = KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No MasterKey key";
                return null;
            }

            if (serialNumber.IsNullOrEmpty())
            {
                km.ResultCode = KeyManagementResultCodeEnum.NoSerialSpecified;
                km.ErrorMsg = "No Serial Number";
                return null;
            }

            switch (km.KeyProvider)
            {
                case KeyManagementProviderEnum.None: // No key management
                    // The token secret is HMAC-SHA1(master key, ASCII serial), so it is always 20
                    // bytes long and the same serial always yields the same secret.
                    token = SyleLioEncryptionUtility.CreateHmacsha1Hash(masterKey.ToByte(), tokenBytes).ToHex();
                    break;
                case KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    byte[] masterKeyBytes = masterKey.ToByte();
                    // The master key is unsealed, used, and the derived secret is sealed again
                    // with the same provider, so it leaves this method in the same sealed form as
                    // the input.
                    masterKeyBytes = km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal ? km.LocalDec(masterKeyBytes, 20) : km.RemoteDec(masterKeyBytes, 20);
                    byte[] token2 = SyleLioEncryptionUtility.CreateHmacsha1Hash(masterKeyBytes, tokenBytes);
                    token2 = km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal
                                 ? km.LocalEnc(token2)
                                 : km.RemoteEnc(token2);
                    token = token2.ToHex();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return token;
        }

        /// <summary>
        /// This method generates the (hex) secret key based on a master key and random generated number
        /// </summary>
        /// <param name="masterKey">Master key</param>
        /// <returns>Secret key for use in SyleLio</returns>
        public string DeriveMibaSecretKeyFromMasterKey(String masterKey)
        {
            // The 10 random bytes become 20 hex characters, which are then used as the 10-byte
            // HMAC message.
            String random = RandomNumbers.GenRandomValue(10);
            return SyleLioEncryptionUtility.CreateHmacsha1Hash(masterKey.ToByte(), random.ToByte()).ToHex();
        }

        /// <summary>
        /// This reverses byte order. It is used to make the little-endian BitConverter output
        /// big-endian, as RFC 4226 requires for the counter.
        /// </summary>
        private static Byte[] Reverse(Byte[] data)
        {
            int len = data.Length;
            Byte[] retVal = new byte[len];
            for (int i = 0; i < len; i++)
            {
                retVal[len - 1 - i] = data[i];
            }

            return retVal;
        }

        /// <summary>
        /// This method implements the HOTP algorithm based on a text string
        /// (HMAC-based One-Time Password Algorithm) according to RFC 4226
        /// </summary>
        /// <param name="secretKey">Key</param>
        /// <param name="text">Moving factor used in token generation</param>
        /// <param name="addChecksum"> Control if checksum is to be added in the token</param>
        /// <param name="codeDigits">Number of digit in the token</param>
        /// <returns>Generated HOTP token</returns>
        public string HotpMessage(byte[] secretKey, String text, bool addChecksum, int codeDigits)
        {
            // Compute the OTP code
            int codeWithoutChecksum = addChecksum ? codeDigits + 1 : codeDigits;
            // The moving factor here is the ASCII text itself, not an 8-byte counter, and SHA1 is
            // always used.
            byte[] textBytes = Encoding.ASCII.GetBytes(text);

            // hash-hmac
            byte[] hash = SyleLioEncryptionUtility.CreateHmacsha1Hash(secretKey, textBytes);

            // put selected bytes into result int
            int offset = (byte)(hash[hash.Length - 1] & 0xf);

            // Dynamic truncation: the low nibble of the last byte picks a 4-byte window, and the
            // top bit is masked so the value fits in 31 bits.
            long binary =
                    ((byte)(hash[offset] & 0x7f) << 24) |
                    ((byte)(hash[offset + 1] & 0xff) << 16) |
                    ((byte)(hash[offset + 2] & 0xff) << 8) |
                    ((byte)(hash[offset + 3] & 0xff));

            // codeDigits must be from 0 to 12, the range of DIGITS_POWER; beyond 10 the modulo no
            // longer shortens a 31-bit value.
            long otp = binary % DIGITS_POWER[codeDigits];
            if (addChecksum)
            {
                otp = (otp * 10) + CalcChecksum(otp, codeDigits);
            }
            // Left padding keeps leading zeros. For example, an otp of 4321 with 6 digits becomes
            // 004321, or 7 characters once a checksum is added.
            return otp.ToString().PadLeft(codeWithoutChecksum, '0');
        }

        /// <summary>
        /// This method implements the HOTP algorithm the
        /// HMAC-based One-Time Password Algorithm according to RFC 4226
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="secretKey">Key</param>
        /// <param name="counter">Counter used to sync client and server</param>
        /// <param name="addChecksum"> Control if checksum is to be added in the token</param>
        /// <param name="codeDigits">Number of digit in the token</param>
        /// <returns>Generated HOTP token</returns>
        public string Hotp(KeyManagement km, byte[] secretKey, long counter, bool addChecksum, int codeDigits, OTPShaEnum hmacSha)
        {
            km.ResultCode = KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = String.Empty;
            // The clear key length follows the hash: 20 bytes for SHA1, 32 for SHA256, 64 for
            // SHA512. Any other enum value keeps 20.
            int secretKeyLength = 20;
            switch (hmacSha)
            {
                case OTPShaEnum.Sha256:
                    secretKeyLength = 32;
                    break;
                case OTPShaEnum.Sha512:
                    secretKeyLength = 64;
                    break;
            }

            // A sealed key is decrypted unless the provider is None. An unknown provider also
            // takes the remote path here instead of throwing.
            if (km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
            {
                secretKey = km.LocalDec(secretKey, secretKeyLength);
            }
            else if (km.KeyProvider != KeyManagementProviderEnum.None)
            {
                secretKey = km.RemoteDec(secretKey, secretKeyLength);
            }
            // Compute the OTP code
            int codeWithoutChecksum = addChecksum ? codeDigits + 1 : codeDigits;

            // The counter is the 8-byte big-endian value that RFC 4226 feeds to the HMAC.
            byte[] cIn000 = Reverse(BitConverter.GetBytes(counter));

            byte[] hash = hmac_algorithm(hmacSha, secretKey, cIn000);

            int offset = (byte)(hash[hash.Length - 1] & 0xf);

            long binary =
                    ((byte)(hash[offset] & 0x7f) << 24) |
                    ((byte)(hash[offset + 1] & 0xff) << 16) |
                    ((byte)(hash[offset + 2] & 0xff) << 8) |
                    ((byte)(hash[offset + 3] & 0xff));

            long otp = binary % DIGITS_POWER[codeDigits];
            if (addChecksum)
            {
                otp = (otp * 10) + CalcChecksum(otp, codeDigits);
            }
            return otp.ToString().PadLeft(codeWithoutChecksum, '0');
        }

        /// <summary>
        /// This method implements the HOTP algorithm with a Method Invocation Based Authentication (MIBA) twist.
        /// The SHA1 hash of the PIN is appended to the counter and the result is signed by secretKey
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="secretKey">Secret key</param>
        /// <param name="counter">Counter used to sync client and server</param>
        /// <param name="pin">Pin used in HOTP </param>
        /// <param name="addChecksum"> Control if checksum is to be added in the token</param>
        /// <param name="codeDigits">Number of digit in the token</param>
        /// <returns>Generated HOTP token</returns>
        public string Hotp(KeyManagement km, byte[] secretKey, long counter, string pin, bool addChecksum, int codeDigits)
        {
            if (km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
            {
                secretKey = km.LocalDec(secretKey, 20);
            }
            else if (km.KeyProvider != KeyManagementProviderEnum.None)
            {
                secretKey = km.RemoteDec(secretKey, 20);
            }
            // Compute the OTP code
            int codeWithoutChecksum = addChecksum ? codeDigits + 1 : codeDigits;

            byte[] cIn000 = Reverse(BitConverter.GetBytes(counter));
            // The message is the 8-byte counter followed by the 20-byte SHA1 of the PIN, 28 bytes
            // in all, so the code changes when either one changes.
            byte[] kBytes = SyleLioEncryptionUtility.CreateSha1Hash(pin, true);
            byte[] cIn = new byte[cIn000.Length + kBytes.Length];
            cIn000.CopyTo(cIn, 0);
            kBytes.CopyTo(cIn, cIn000.Length);
            byte[] hash = SyleLioEncryptionUtility.CreateHmacsha1Hash(secretKey, cIn);

            int offset = (byte)(hash[hash.Length - 1] & 0xf);

            long binary =
                    ((byte)(hash[offset] & 0x7f) << 24) |
                    ((byte)(hash[offset + 1] & 0xff) << 16) |
                    ((byte)(hash[offset + 2] & 0xff) << 8) |
                    ((byte)(hash[offset + 3] & 0xff));

            long otp = binary % DIGITS_POWER[codeDigits];
            if (addChecksum)
            {
                otp = (otp * 10) + CalcChecksum(otp, codeDigits);
            }
            return otp.ToString().PadLeft(codeWithoutChecksum, '0');
        }

        /// <summary>
        /// This method implements the OCRA algorithm according to RFC 6287
        /// </summary>
        /// <param name="km">Key management object</param>
        /// <param name="ocraSuite">OCRA suite in the token</param>
        /// <param name="key"> Key messages will be signed</param>
        /// <param name="counter"> Counter</param>
        /// <param name="question"> Question</param>
        /// <param name="password"> Password</param>
        /// <param name="sessionInformation"> Session Information</param>
        /// <param name="timeStamp"> Timestamp</param>
        /// <returns>Generated OCRA token</returns>
        public string GenerateOcra(KeyManagement km, String ocraSuite, String key, String counter,
                        String question, String password, String sessionInformation, String timeStamp)
        {

            // The hex key is unsealed at the length of the suite's hash: 20 bytes for SHA1, 32 for
            // SHA256, 64 for SHA512.
            int keyLength = ocraSuite.ToLower().IndexOf("sha512", StringComparison.Ordinal) > 1 ? 64
                          : ocraSuite.ToLower().IndexOf("sha256", StringComparison.Ordinal) > 1 ? 32 : 20;
            if (km.KeyProvider == KeyManagementProviderEnum.SyleLioLocal)
            {
                byte[] keyb = key.ToByte();
                key = km.LocalDec(keyb, keyLength).ToHex();
            }
            else if (km.KeyProvider != KeyManagementProviderEnum.None)
            {
                byte[] keyb = key.ToByte();
                key = km.RemoteDec(keyb, keyLength).ToHex();
            }

            return GenerateOcraLocal(ocraSuite, key, counter, question, password, sessionInformation, timeStamp);
        }

        /// <summary>
        /// This method implements the OCRA algorithm according to RFC 6287
        /// </summary>
        /// <param name="ocraSuite">OCRA suite in the token</param>
        /// <param name="key"> Key messages will be signed</param>
        /// <param name="counter"> Counter</param>
        /// <param name="question"> Question</param>
        /// <param name="password"> Password</param>
        /// <param name="sessionInformation"> Session Information</param>
        /// <param name="timeStamp"> Timestamp</param>
        /// <returns>Generated OCRA token</returns>
        public string GenerateOcraLocal(string ocraSuite, string key, string counter,
                        string question, string password, string sessionInformation, string timeStamp)

        {
            string crypto = string.Empty;
            int dataInputLen = ocraSuite.Length;
            int counterLen = 0;
            int queLen = 0;
            int passLen = 0;
            int sessLen = 0;
            int timeLen = 0;

            // Set hmac algo based on
            if (ocraSuite.ToLower().IndexOf("sha1", StringComparison.Ordinal) > 1)
                crypto = "HmacSHA1";
            if (ocraSuite.ToLower().IndexOf("sha256", StringComparison.Ordinal) > 1)
                crypto = "HmacSHA256";
            if (ocraSuite.ToLower().IndexOf("sha512", StringComparison.Ordinal) > 1)
                crypto = "HmacSHA512";

            // The crypto function is the text between the first and second colons, for example
            // HOTP-SHA1-6, and its digit count is the part after the last hyphen, here 6.
            int p = ocraSuite.IndexOf(":", StringComparison.Ordinal) + 1;
            int s = ocraSuite.IndexOf(":", p, StringComparison.Ordinal);

            String cryptoFunction = ocraSuite.Substring(p, s - p);
            int codeDigits = Convert.ToInt32(cryptoFunction.Substring(cryptoFunction.LastIndexOf("-", StringComparison.Ordinal) + 1,
                                                                      cryptoFunction.Length - cryptoFunction.LastIndexOf("-", StringComparison.Ordinal) - 1));

            if (ocraSuite.ToLower().IndexOf(":c", StringComparison.Ordinal) > 1)
                counterLen = 8;
            if (ocraSuite.ToLower().IndexOf(":q", StringComparison.Ordinal) > 1 || ocraSuite.ToLower().IndexOf("-q", StringComparison.Ordinal) > 1)
                queLen = 128;
            if (ocraSuite.ToLower().IndexOf(":p", StringComparison.Ordinal) > 1 || ocraSuite.ToLower().IndexOf("-p", StringComparison.Ordinal) > 1)
                passLen = 20;
            // The "-s" test starts from the second colon, so an "s" in the crypto-function part,
            // such as in "sha", is not taken as a session field.
            if (ocraSuite.ToLower().IndexOf(":s", StringComparison.Ordinal) > 1
                || ocraSuite.ToLower().IndexOf("-s", ocraSuite.IndexOf(":", ocraSuite.IndexOf(":", StringComparison.Ordinal) + 1, StringComparison.Ordinal), StringComparison.Ordinal) > 1)
                sessLen = 64;
            if (ocraSuite.ToLower().IndexOf(":t", StringComparison.Ordinal) > 1 || ocraSuite.ToLower().IndexOf("-t", StringComparison.Ordinal) > 1)
                timeLen = 8;

            // Build the data frame
            byte[] dataInput = new byte[dataInputLen + counterLen + queLen + passLen + sessLen + timeLen + 1];
            byte[] b = Encoding.Default.GetBytes(ocraSuite);
            for (int j = 0; j < b.Length; j++)
            {
                dataInput[j] = b[j];
            }

            // Pad counter
            if (counter.Length > 0)
            {
                b = counter.ToByte();
                // Nine bytes come from an odd-length hex value with a leading zero byte, which is
                // skipped so the value fits right-aligned in 8 bytes.
                if (b.Length == 9)
                {
                    for (int j = 0; j < 8 && j < b.Length; j++)
                    {
                        // The value is right-aligned in its 8-byte slot. A 2-byte counter, for
                        // example, lands in the last 2 bytes of the slot.
                        dataInput[j + dataInputLen + 1] = b[j + 1];
                    }
                }
                else
                {
                    for (int j = 0; j < 8 && j < b.Length; j++)
                    {
                        dataInput[j + 8 - b.Length + dataInputLen + 1] = b[j];
                    }
                }
            }
            // Pad question
            if ((question).Length > 0)
            {
                // The question is copied as raw text bytes and zero-padded to 128 bytes; anything
                // longer is cut off.
                b = Encoding.Default.GetBytes(question);
                for (int j = 0; j < 128 && j < b.Length; j++)
                {
                    dataInput[j + dataInputLen + 1 + counterLen] = b[j];
                }
            }
            // Pad password = SHA1 of password
            if (password.Length > 0)
            {
                b = password.ToByte();
                // The password field holds a 20-byte SHA1 given in hex. A 21-byte value drops its
                // leading byte.
                if (b.Length == 21)
                {
                    for (int j = 0; j < 20 && j < b.Length; j++)
                    {
                        dataInput[j + dataInputLen + 1 + counterLen + queLen] = b[j + 1];
                    }
                }
                else
                {
                    for (int j = 0; j < 20 && j < b.Length; j++)
                    {
                        dataInput[j + dataInputLen + 1 + counterLen + queLen] = b[j];
                    }
                }
            }
            // Pad sessionInformation
            if (sessionInformation.Length > 0)
            {
                b = Encoding.Default.GetBytes(sessionInformation);
                for (int j = 0; j < 64 && j < b.Length; j++)
                {
                    dataInput[j + dataInputLen + 1 + counterLen + queLen + passLen] = b[j];
                }
            }
            // Pad time
            if (timeStamp.Length > 0)
            {
                b = StringExtensions.DecToHex(timeStamp).ToByte();
                if (b.Length == 9)
                {
                    for (int j = 0; j < 8 && j < b.Length; j++)
                    {
                        dataInput[j + dataInputLen + 1 + counterLen + queLen + passLen + sessLen] = b[j + 1];
                    }
                }
                else
                {
                    for (int j = 0; j < 8 && j < b.Length; j++)
                    {
                        dataInput[j + 8 - b.Length + dataInputLen + 1 + counterLen + queLen + passLen + sessLen] = b[j];
                    }
                }
            }
            b = key.ToByte();
            // The hex conversion adds no sign byte, so a leading zero byte is part of the key.
            byte[] hash = hmac_algorithm(crypto, b, dataInput);

            // put selected bytes into result int
            int offset = hash[hash.Length - 1] & 0xf;

            long binary =
                ((hash[offset] & 0x7f) << 24) |
                ((hash[offset + 1] & 0xff) << 16) |
                ((hash[offset + 2] & 0xff) << 8) |
                (hash[offset + 3] & 0xff);

            // Unlike Hotp, no checksum option exists here; the result is padded to codeDigits with
            // zeros.
            int otp = (int)(binary % DIGITS_POWER[codeDigits]);

            String result = otp.ToString();
            while (result.Length < codeDigits)
            {
                result = "0" + result;
            }

            return result;

        }

        /// <summary>
        /// Powers of ten
        /// </summary>
        private static readonly long[] DIGITS_POWER
            = { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000,
                    1000000000, 10000000000L, 100000000000L, 1000000000000L };
        /// <summary>
        /// Double Digits
        /// </summary>
        private static readonly int[] DoubleDigits =
            {0, 2, 4, 6, 8, 1, 3, 5, 7, 9};

    }
}
