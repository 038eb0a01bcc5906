/*
 * Encrypts and decrypts data with AES, using an IV, salt and key phrase that come either from app
 * secrets or from the constructor; the key phrase is the configured local key or is fetched
 * through the Kms or Pkcs11 helpers. SetInfo loads and length-checks the IV and salt, then loads
 * only the settings the chosen provider needs, and turns any failure into a false return.
 * EncryptVariableStringDataToBase64 and DecryptVariableStringFromBase64 pick the Local or Remote
 * path by provider, and None passes text through unchanged. The variable-data paths put a
 * five-digit ASCII length in front of the data before encrypting and strip it after decrypting,
 * while LocalDec and RemoteDec keep a fixed number of leading bytes instead. Every AES call here
 * passes the same IV, salt, "SHA1", iteration count and key size, so data can only be read back
 * with those same settings.
 */
using System;
using System.Text;
using DalveVan.Configuration;
using DalveVan.Enums;
using DalveVan.Extensions;

namespace DalveVan.Crypto
{
    public class KeyManagement : LastErrorBase
    {
        /// <summary>
        /// Passed as the key-size argument to every EncryptAes and DecryptAes call here, so it must
        /// match the value used when existing ciphertext was produced.
        /// </summary>
        private const int MKeySize = 256;
        private KeyManagementProviderEnum _mKmProvider;
        private KeyManagementResultCodeEnum _mResultCode;
        private string _mErrorMsg = string.Empty;
        private string _mIv = string.Empty;
        /// <summary>
        /// Public so callers can read or replace it; SetInfo fills it only for SyleLioLocal, and
        /// the four-argument constructor sets it directly.
        /// </summary>
        public string MLocalKey = string.Empty;
        private string _mSaltValue = string.Empty;
        private readonly EncryptionTools.PasswordDerivation _pdev;
        /// <summary>
        /// Passed with the salt and "SHA1" to every AES call in this class; both directions read
        /// it, so it must not change for data already encrypted.
        /// </summary>
        private readonly int _passwordIterations = 95;

        /// <summary>
        /// Filled by SetInfo only when the provider is Kms. GetRemoteKeyPhrase hands this whole
        /// instance to the Kms helper, so these values travel with it.
        /// </summary>
        public string MKmsAccessKey = string.Empty;
        public string MKmsSecretKey = string.Empty;
        public string MKmsRegionEndPoint = string.Empty;
        public string MKmsKey = string.Empty;
        /// <summary>
        /// Filled by SetInfo for SafeNet, nCipher, CloudHsm, Pkcs11 and YubiHsm, which all share
        /// one set of Pkcs11 settings.
        /// </summary>
        public string MPkcs11LibraryPath = string.Empty;
        public string MPkcs11TokenLabel = string.Empty;
        public string MPkcs11Pin = string.Empty;
        public string MPkcs11KeyLabel = string.Empty;
        public string MPkcs11WrappedKey = string.Empty;
        public string MPkcs11Mechanism = string.Empty;

        /// <summary>
        /// Loads settings for the enum's default provider. The bool returned by SetInfo is not
        /// checked here, so a failed load leaves some fields empty.
        /// </summary>
        public KeyManagement()
        {
            SetInfo();
        }


        public KeyManagement(KeyManagementProviderEnum provider)
        {
            _mKmProvider = provider;
            SetInfo();
        }

        /// <summary>
        /// Takes the IV (ih), local key (lh) and salt (sh) directly and skips SetInfo. None of
        /// SetInfo's length checks run, and no Kms or Pkcs11 settings are loaded.
        /// </summary>
        public KeyManagement(KeyManagementProviderEnum provider, string ih, string lh, string sh)
        {
            _mKmProvider = provider;

            try
            {
                _mIv = ih;
                MLocalKey = lh;
                _mSaltValue = sh;
            }
            catch (Exception)
            {
            }
        }


        public string ErrorMsg
        {
            get => _mErrorMsg;
            set => _mErrorMsg = value;
        }


        public KeyManagementResultCodeEnum ResultCode
        {
            get => _mResultCode;
            set => _mResultCode = value;
        }


        public KeyManagementProviderEnum KeyProvider
        {
            get => _mKmProvider;
            set => _mKmProvider = value;
        }

        /// <summary>
        /// Loads the IV and salt first for every provider, including None, then loads the
        /// provider's own settings. The first missing or badly sized value throws, and the catch
        /// turns it into false, so fields read before the failure keep their new values.
        /// </summary>
        public bool SetInfo()
        {
            try
            {
                _mIv = SyleLioConfiguration.GetAppSecrets("System.IV");

                if (_mIv.IsNullOrEmpty()) throw (new Exception("System.IV is not set in web.config"));

                // The IV string must be exactly 32 characters long; for example, a 30-character
                // value fails here even when it is set.
                if (_mIv.Length != 32) throw (new Exception("System.IV is invalid. It needs to be 32 hex bytes (16 bytes)"));

                _mSaltValue = SyleLioConfiguration.GetAppSecrets("System.Salt");

                if (_mSaltValue.IsNullOrEmpty()) throw (new Exception("System.Salt is not set in web.config"));

                // The salt string must be exactly 16 characters long.
                if (_mSaltValue.Length != 16) throw (new Exception("System.Salt is invalid. It needs to be 16 hex bytes (8 bytes)."));

                // Providers with no case here, such as SyleLio, FutureEx and Townsend, load only
                // the IV and salt and still return true.
                switch (_mKmProvider)
                {
                    case KeyManagementProviderEnum.None:
                        break;
                    case KeyManagementProviderEnum.SyleLioLocal:
                        MLocalKey = SyleLioConfiguration.GetAppSecrets("System.Key");

                        if (MLocalKey.IsNullOrEmpty()) throw (new Exception("System.Key is not set in web.config"));

                        // The local key string must be exactly 64 characters long.
                        if (MLocalKey.Length != 64) throw (new Exception("System.Key is invalid. It needs to be 64 hex bytes (32 bytes)"));
                        break;
                    case KeyManagementProviderEnum.Kms:
                        MKmsKey = SyleLioConfiguration.GetAppSecrets("Kms.Key");
                        
                        if (MKmsKey.IsNullOrEmpty()) throw (new Exception("Kms.Key is not set in web.config"));

                        MKmsAccessKey = SyleLioConfiguration.GetAppSecrets("Kms.AccessKey");

                        if (MKmsAccessKey.IsNullOrEmpty()) throw (new Exception("Kms.AccessKey is not set in web.config"));

                        MKmsSecretKey = SyleLioConfiguration.GetAppSecrets("Kms.SecretKey");

                        if (MKmsSecretKey.IsNullOrEmpty()) throw (new Exception("Kms.SecretKey is not set in web.config"));

                        // The key name really is "Kms.RegionEndPointPoint", and the error message
                        // uses the same name.
                        MKmsRegionEndPoint = SyleLioConfiguration.GetAppSecrets("Kms.RegionEndPointPoint");

                        if (MKmsRegionEndPoint.IsNullOrEmpty()) throw (new Exception("Kms.RegionEndPointPoint is not set in web.config"));
                        break;
                    // These five providers fall through to one block, so they all need the same
                    // six Pkcs11 settings.
                    case KeyManagementProviderEnum.SafeNet:
                    case KeyManagementProviderEnum.nCipher:
                    case KeyManagementProviderEnum.CloudHsm:
                    case KeyManagementProviderEnum.Pkcs11:
                    case KeyManagementProviderEnum.YubiHsm:
                        MPkcs11LibraryPath = SyleLioConfiguration.GetAppSecrets("Pkcs11.LibraryPath");
                        if (MPkcs11LibraryPath.IsNullOrEmpty()) throw (new Exception("Pkcs11.LibraryPath is not set in web.config"));

                        MPkcs11TokenLabel = SyleLioConfiguration.GetAppSecrets("Pkcs11.TokenLabel");
                        if (MPkcs11TokenLabel.IsNullOrEmpty()) throw (new Exception("Pkcs11.TokenLabel is not set in web.config"));

                        MPkcs11Pin = SyleLioConfiguration.GetAppSecrets("Pkcs11.Pin");
                        if (MPkcs11Pin.IsNullOrEmpty()) throw (new Exception("Pkcs11.Pin is not set in web.config"));

                        MPkcs11KeyLabel = SyleLioConfiguration.GetAppSecrets("Pkcs11.KeyLabel");
                        if (MPkcs11KeyLabel.IsNullOrEmpty()) throw (new Exception("Pkcs11.KeyLabel is not set in web.config"));

                        MPkcs11WrappedKey = SyleLioConfiguration.GetAppSecrets("Pkcs11.WrappedKey");
                        if (MPkcs11WrappedKey.IsNullOrEmpty()) throw (new Exception("Pkcs11.WrappedKey is not set in web.config"));

                        // This is the only Pkcs11 setting that is not checked for empty, so it may
                        // stay empty while SetInfo still returns true.
                        MPkcs11Mechanism = SyleLioConfiguration.GetAppSecrets("Pkcs11.Mechanism");
                        break;
                }
            }
            catch (Exception) // Will Return False, so no logging is necessary
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gates the Remote* methods. Only these six providers may use the remote key path; any
        /// other provider makes those methods throw NotImplementedException.
        /// </summary>
        private static bool IsRemoteProvider(KeyManagementProviderEnum provider)
        {
            switch (provider)
            {
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fetches the key phrase on every call, by Kms or by Pkcs11 according to the provider, and
        /// passes this instance so the helper can see the loaded fields.
        /// </summary>
        private byte[] GetRemoteKeyPhrase()
        {
            switch (_mKmProvider)
            {
                case KeyManagementProviderEnum.Kms:
                    return KeyManagementHelpers.GetKmsKey(this);
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    return Pkcs11KeyManagementHelpers.GetPkcs11Key(this);
                default:
                    throw new NotImplementedException(_mKmProvider.ToString());
            }
        }

        /// <summary>
        /// Encrypts the bytes as they are, with no length prefix. This is the fixed-size partner of
        /// RemoteDec, not of RemoteDecVariableData.
        /// </summary>
        public byte[] RemoteEnc(byte[] data)
        {
            if (IsRemoteProvider(_mKmProvider))
            {
                var ivalue = _mIv.ToByte();
                var saltvalue = _mSaltValue.ToByte();
                var keyPhrase = GetRemoteKeyPhrase();

                return EncryptionTools.EncryptAes(data, keyPhrase, saltvalue, "SHA1", _passwordIterations, ivalue,
                    MKeySize, _pdev, true);
            }
            else
            {
                throw new NotImplementedException(_mKmProvider.ToString());
            }
        }

        /// <summary>
        /// Does not check the provider; it always uses MLocalKey, so an empty key phrase reaches
        /// EncryptAes if the key was never loaded.
        /// </summary>
        public byte[] LocalEnc(byte[] data)
        {
            var ivalue = _mIv.ToByte();
            var saltvalue = _mSaltValue.ToByte();
            var keyPhrase = MLocalKey.ToByte();

            return EncryptionTools.EncryptAes(data, keyPhrase, saltvalue, "SHA1", _passwordIterations, ivalue,
                MKeySize, _pdev, true);
        }

        /// <summary>
        /// Base64 text becomes ciphertext bytes, which are decrypted and stripped of their length
        /// prefix, then read as UTF-8. Invalid Base64 throws FormatException before any decryption.
        /// </summary>
        public string RemoteDecVariableStringFromBase64(string base64Data)
        {
            var testdata64 = Convert.FromBase64String(base64Data);
            var data = RemoteDecVariableData(testdata64);
            return new UTF8Encoding().GetString(data);
        }

        /// <summary>
        /// Local counterpart of the method above. If the decrypted block has fewer than 5 bytes,
        /// the inner call returns null and GetString then throws.
        /// </summary>
        public string LocalDecVariableStringFromBase64(string base64Data)
        {
            var testdata64 = Convert.FromBase64String(base64Data);
            var data = LocalDecVariableData(testdata64);
            return new UTF8Encoding().GetString(data);
        }

        /// <summary>
        /// Returns raw ciphertext bytes, or null when the UTF-8 form is longer than 99999 bytes.
        /// </summary>
        public byte[] RemoteEncVariableStringData(string data)
        {
            var pkData = new UTF8Encoding().GetBytes(data);
            return RemoteEncVariableData(pkData);
        }

        public byte[] LocalEncVariableStringData(string data)
        {
            var pkData = new UTF8Encoding().GetBytes(data);
            return LocalEncVariableData(pkData);
        }

        /// <summary>
        /// The length limit applies to UTF-8 bytes, not characters. A string over 99999 bytes gives
        /// null from RemoteEncVariableData, which Convert.ToBase64String rejects by throwing.
        /// </summary>
        public string RemoteEncVariableStringDataToBase64(string data)
        {
            var pkData = new UTF8Encoding().GetBytes(data);
            return Convert.ToBase64String(RemoteEncVariableData(pkData));
        }

        public string LocalEncVariableStringDataToBase64(string data)
        {
            var pkData = new UTF8Encoding().GetBytes(data);
            return Convert.ToBase64String(LocalEncVariableData(pkData));
        }

        /// <summary>
        /// Single entry point that sends Encrypt and Decrypt to the provider-based string methods;
        /// any other operation value throws ArgumentOutOfRangeException.
        /// </summary>
        public string ProtectVariableString(string value, CryptoOperationEnum operation)
        {
            switch (operation)
            {
                case CryptoOperationEnum.Encrypt:
                    return EncryptVariableStringDataToBase64(value);
                case CryptoOperationEnum.Decrypt:
                    return DecryptVariableStringFromBase64(value);
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        /// <summary>
        /// None returns the input unchanged. SyleLioLocal uses the local key, and all other listed
        /// providers take the remote path, where IsRemoteProvider decides again whether the call
        /// proceeds.
        /// </summary>
        public string DecryptVariableStringFromBase64(string value)
        {

            switch (_mKmProvider)
            {
                case KeyManagementProviderEnum.None:
                    return value;
                case KeyManagementProviderEnum.SyleLioLocal:
                    return LocalDecVariableStringFromBase64(value);
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    return RemoteDecVariableStringFromBase64(value);
                default:
                    throw new ArgumentOutOfRangeException("KeyProvider", _mKmProvider, null);
            }
        }

        /// <summary>
        /// Mirror of DecryptVariableStringFromBase64 with the same provider groups, so the same
        /// provider must be used to read the value back.
        /// </summary>
        public string EncryptVariableStringDataToBase64(string value)
        {
            switch (_mKmProvider)
            {
                case KeyManagementProviderEnum.None:
                    return value;
                case KeyManagementProviderEnum.SyleLioLocal:
                    return LocalEncVariableStringDataToBase64(value);
                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                case KeyManagementProviderEnum.Pkcs11:
                case KeyManagementProviderEnum.YubiHsm:
                    return RemoteEncVariableStringDataToBase64(value);
                default:
                    throw new ArgumentOutOfRangeException("KeyProvider", _mKmProvider, null);
            }
        }

        /// <summary>
        /// Puts the length in front of the data so that decryption can recover the exact plaintext
        /// size from the padded AES output.
        /// </summary>
        public byte[] RemoteEncVariableData(byte[] data)
        {
            if (IsRemoteProvider(_mKmProvider))
            {
                if (data == null)
                {
                    return null;
                }

                // Five decimal digits can hold lengths only up to 99999, so larger input is
                // refused with null instead of being encrypted.
                if (data.Length > 99999)
                {
                    return null;
                }

                // D5 pads with zeros. For example, 42 bytes gives "00042", so the encrypted block
                // is 47 bytes: 5 ASCII digits, then the data.
                var extra = $"{data.Length:D5}";
                var tempByte = new ASCIIEncoding().GetBytes(extra);

                var newdata = new byte[data.Length + 5];
                Array.Copy(tempByte, 0, newdata, 0, tempByte.Length); // Prepend 5 bytes with length
                Array.Copy(data, 0, newdata, tempByte.Length, data.Length);

                var ivalue = _mIv.ToByte();
                var saltvalue = _mSaltValue.ToByte();
                var keyPhrase = GetRemoteKeyPhrase();

                return EncryptionTools.EncryptAes(newdata, keyPhrase, saltvalue, "SHA1", _passwordIterations, ivalue,
                    MKeySize, _pdev, true);
            }
            else
            {
                throw new NotImplementedException(_mKmProvider.ToString());
            }
        }

        /// <summary>
        /// Same framing as RemoteEncVariableData, but it uses MLocalKey and never checks the
        /// provider.
        /// </summary>
        public byte[] LocalEncVariableData(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            if (data.Length > 99999)
            {
                return null;
            }

            var extra = $"{data.Length:D5}";
            var tempByte = new ASCIIEncoding().GetBytes(extra);

            var newdata = new byte[data.Length + 5];
            Array.Copy(tempByte, 0, newdata, 0, tempByte.Length); // Prepend 5 bytes with length
            Array.Copy(data, 0, newdata, tempByte.Length, data.Length);

            var ivalue = _mIv.ToByte();
            var saltvalue = _mSaltValue.ToByte();
            var keyPhrase = MLocalKey.ToByte();

            return EncryptionTools.EncryptAes(newdata, keyPhrase, saltvalue, "SHA1", _passwordIterations, ivalue,
                MKeySize, _pdev, true);
        }

        /// <summary>
        /// Reverses RemoteEncVariableData: it decrypts, reads the first five bytes as a decimal
        /// length, and copies that many bytes from offset 5.
        /// </summary>
        public byte[] RemoteDecVariableData(byte[] data)
        {
            if (IsRemoteProvider(_mKmProvider))
            {
                var ivalue = _mIv.ToByte();
                var saltvalue = _mSaltValue.ToByte();
                var keyPhrase = GetRemoteKeyPhrase();

                var newdata = EncryptionTools.DecryptAes(data, keyPhrase, saltvalue, "SHA1", _passwordIterations,
                    ivalue, MKeySize, _pdev, true);

                // A valid frame always has at least the 5-digit prefix, so anything shorter gives
                // null.
                if (newdata.Length < 5)
                {
                    return null;
                }

                var dataLength = new byte[5];
                Array.Copy(newdata, 0, dataLength, 0, dataLength.Length);

                // For example, the prefix "00042" gives a 42-byte result copied from offset 5. If
                // the prefix claims more bytes than follow it, Array.Copy throws.
                var realdata = new byte[new UTF8Encoding().GetString(dataLength).ToInt32()];
                Array.Copy(newdata, 5, realdata, 0, realdata.Length);
                return realdata;
            }
            else
            {
                throw new NotImplementedException(_mKmProvider.ToString());
            }
        }

        /// <summary>
        /// Local counterpart of RemoteDecVariableData, with the same five-digit framing and the
        /// same null on short output.
        /// </summary>
        public byte[] LocalDecVariableData(byte[] data)
        {
            var ivalue = _mIv.ToByte();
            var saltvalue = _mSaltValue.ToByte();
            var keyPhrase = MLocalKey.ToByte();

            var newdata = EncryptionTools.DecryptAes(data, keyPhrase, saltvalue, "SHA1", _passwordIterations, ivalue,
                MKeySize, _pdev, true);

            if (newdata.Length < 5)
            {
                return null;
            }

            var dataLength = new byte[5];
            Array.Copy(newdata, 0, dataLength, 0, dataLength.Length);

            var realdata = new byte[new UTF8Encoding().GetString(dataLength).ToInt32()];
            Array.Copy(newdata, 5, realdata, 0, realdata.Length);
            return realdata;
        }

        public byte[] RemoteDec(byte[] data, int keylength = 20)
        {
            // This is for non-variable data sizes.
            // The keylength should be specified with a default of 20
            // We rely on the fact that a particular operation will result in an output of length keylength
            // such as a SHA1 operation resulting in a 20 byte output.

            if (IsRemoteProvider(_mKmProvider))
            {
                // The key phrase is fetched through the Kms or Pkcs11 helper on every call.
                var keyPhrase = GetRemoteKeyPhrase();
                var ivalue = _mIv.ToByte();
                var saltvalue = _mSaltValue.ToByte();
                var newdata = EncryptionTools.DecryptAes(data, keyPhrase, saltvalue, "SHA1", _passwordIterations,
                    ivalue, MKeySize, _pdev, true);
                // Keeps only the first keylength bytes of the decrypted output. If the output is
                // shorter than keylength, Array.Copy throws ArgumentException.
                var realdata = new byte[keylength];
                Array.Copy(newdata, realdata, keylength);
                return realdata;
            }
            else
            {
                throw new NotImplementedException(_mKmProvider.ToString());
            }
        }

        /// <summary>
        /// Fixed-size local decryption. It uses MLocalKey without checking the provider and keeps
        /// the first keylength bytes (20 by default), so the caller must know the plaintext size.
        /// </summary>
        public byte[] LocalDec(byte[] data, int keylength = 20)
        {
            var ivalue = _mIv.ToByte();
            var saltvalue = _mSaltValue.ToByte();
            var keyPhrase = MLocalKey.ToByte();

            var newdata = EncryptionTools.DecryptAes(data, keyPhrase, saltvalue, "SHA1", _passwordIterations, ivalue,
                MKeySize, _pdev, true);
            var realdata = new byte[keylength];
            Array.Copy(newdata, realdata, keylength);
            return realdata;
        }
    }
}
