/*
 * Provides byte-level AES encryption and decryption, file encryption with an RSA signature
 * appended, hex and Base64 helpers, random hex values, and key wrapping through a KeyManagement
 * object. EncryptAes and DecryptAes check the key length against keySize. The fips flag then
 * selects either a zero-padded AesCryptoServiceProvider path or a PKCS7 RijndaelManaged path, so
 * both ends must use the same flag. EncryptAndSignFile writes AES ciphertext followed by an RSA
 * signature over its SHA-256 hash, and DecryptAndVerifyFile splits, verifies and then decrypts
 * that layout. OathAuthenticationApi decodes hex keys with ToByte, passes them to KeyManagement's
 * local or remote encrypt or decrypt calls, and returns hex via ToHex, recording status on the
 * KeyManagement argument.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

//
// This is the set of cryptographic(Crypto) functions
//

namespace ConfigurationManagementLib
{
    /// <summary>
    /// Groups static AES helpers and the signed-file routines; it holds no instance state, and its
    /// only field is static.
    /// </summary>
    public class EncryptionTools
    {

#region Constants

        public enum PasswordDerivation
        {
            None = 0,
            Pbkdf1Sha1 = 1,
            Pbkdf2Hmacsha1 = 2
        }

#endregion

        //
        // Declare global variables
        //
        static byte[] _mPbeDerivedPassword;

        public static byte[] PbeDerivedPassword
        {
            get { return _mPbeDerivedPassword; }
        }//PbeDerivedPassword()

        public static byte[] EncryptAes(byte[] plainTextBytes, byte[] keyBytes, byte[] saltValueBytes,
                       string hashAlgorithm, int passwordIterations,
                       byte[] initVectorBytes, int keySize, PasswordDerivation pdev, bool fips = true)
        {

            //
            // first validate key size
            //
            if (pdev == PasswordDerivation.None || pdev == PasswordDerivation.Pbkdf1Sha1 || pdev == PasswordDerivation.Pbkdf2Hmacsha1)
            {
                // keySize is in bits and integer division gives the expected key length: 256
                // expects 32 key bytes and 128 expects 16. Any other length makes the method
                // return null rather than throw.
                if (keyBytes.Length != (keySize / 8))
                    return null;
            }

            // The fips flag picks the padding. The default path pads with zeros and adds nothing
            // when the input is already a multiple of 16 bytes, while the RijndaelManaged path
            // uses its default PKCS7 padding. So a 16-byte input gives 16 bytes here and 32 there,
            // and ciphertext must be decrypted with the same flag.
            if (fips)
            {
                return EncryptFipsStringToBytes_Aes(plainTextBytes,keyBytes,initVectorBytes);
            }

            // RijndaelManaged keeps its default 128-bit block, so with CBC it behaves as AES and
            // the IV must be 16 bytes.
            var symmetricKey = new RijndaelManaged {Mode = CipherMode.CBC};
            var encryptor2 = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor2, CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock pads and writes the last block; reading the MemoryStream before it
            // would drop that block.
            cryptoStream.FlushFinalBlock();
            var cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return cipherTextBytes;
        }


        /// <summary>
        /// Mirrors EncryptAes with the same key-length check returning null on mismatch and the
        /// same fips switch. The fips value, key and IV must match those used to encrypt.
        /// </summary>
        public static byte[] DecryptAes(byte[] cipherTextBytes, byte[] keyBytes, byte[] saltValueBytes,
                       string hashAlgorithm, int passwordIterations,
                       byte[] initVectorBytes, int keySize, PasswordDerivation pdev, bool fips = true)
        {

            // first validate key size

            if (keyBytes.Length != (keySize / 8))
                return null;

            if (fips)
            {
                return DecryptFipsStringFromBytes_Aes(cipherTextBytes, keyBytes, initVectorBytes);
            }

            // PKCS7 is set explicitly to match the default padding of the non-fips branch of
            // EncryptAes. Data padded another way raises a CryptographicException while the last
            // block is read.
            var symmetricKey = new RijndaelManaged {Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7};
            var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // Plaintext with PKCS7 padding removed is never longer than the ciphertext, so a
            // buffer of the ciphertext length is always large enough.
            var plainTextBytes = new byte[cipherTextBytes.Length];

            int decryptedByteCount = 0, n;
            // Read may return fewer bytes than asked for, so the loop keeps reading until the
            // buffer is full or Read returns 0 at the end of the decrypted stream.
            while (decryptedByteCount < plainTextBytes.Length && (n = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                decryptedByteCount += n;
            memoryStream.Close();
            cryptoStream.Close();
            // Copies just the bytes actually read, which leaves out the space the stripped padding
            // would have used; a 32-byte ciphertext of a 16-byte plaintext yields a 16-byte
            // result.
            var plainTextBytes2 = new byte[decryptedByteCount];
            Array.Copy(plainTextBytes,plainTextBytes2,decryptedByteCount);
            return plainTextBytes2;
        }

        /// <summary>
        /// Encrypts with AES-CBC and zero padding. A null or empty plaintext, key or IV throws
        /// ArgumentNullException. The AES provider rejects keys that are not 16, 24 or 32 bytes and
        /// IVs that are not 16 bytes.
        /// </summary>
        public static byte[] EncryptFipsStringToBytes_Aes(byte[] plainTextBytes, byte[] key, byte[] iv)
        {
            // Check arguments.
            if (plainTextBytes == null || plainTextBytes.Length == 0)
                throw new ArgumentNullException("plainText");

            if (key == null || key.Length == 0)
                throw new ArgumentNullException(nameof(key));

            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException(nameof(iv));

            // Create an AesCryptoServiceProvider object
            // with the specified key and IV.
            using(AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Mode = CipherMode.CBC;
                // Zero padding fills the last block with 0x00 bytes, so 20 bytes of input become
                // 32 bytes of output. Decryption cannot tell these zeros from real trailing zeros.
                aesAlg.Padding = PaddingMode.Zeros;
                aesAlg.Key = key;
                aesAlg.IV = iv;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using(var memoryStream = new MemoryStream())
                {
                    using(var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        // ToArray is taken after FlushFinalBlock and before the streams are
                        // disposed, so the final block is included.
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Private counterpart of EncryptFipsStringToBytes_Aes with the same argument checks. Zero
        /// padding is not removed, so the result keeps the full ciphertext length, for example 32
        /// bytes for a 20-byte original, with the padding zeros at the end.
        /// </summary>
        static byte[] DecryptFipsStringFromBytes_Aes(byte[] cipherTextBytes, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherTextBytes == null || cipherTextBytes.Length == 0)
                throw new ArgumentNullException("cipherText");

            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException(nameof(Key));

            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException(nameof(IV));

            // Create an AesCryptoServiceProvider object
            // with the specified key and IV.
            using(var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Mode = CipherMode.CBC;
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                aesAlg.Padding = PaddingMode.Zeros;
                // Create a decrytor to perform the stream transform.
                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using(MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                {
                    // Create a decrypt stream using the memoryStream and decryptor
                    using(var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        var cbOut = new byte[cipherTextBytes.Length];
                        int total = 0, n;
                        // Same partial-read loop as DecryptAes; with zero padding every ciphertext
                        // byte maps to an output byte, so the buffer ends up filled.
                        while (total < cbOut.Length && (n = cryptoStream.Read(cbOut, total, cbOut.Length - total)) > 0)
                            total += n;
                        return cbOut;
                    }
                }
            }

        }
        public static void DecryptAndVerifyFile(string inputFilePath, string outputFilePath, string pfxFilePath, string pfxPassword, byte[] aesKey, byte[] aesIV)
        {
            // Only the certificate's public key is needed here, to verify the signature that
            // EncryptAndSignFile made with the matching private key.
            using (var cert = new X509Certificate2(pfxFilePath, pfxPassword, X509KeyStorageFlags.Exportable))
            using (RSA rsa = cert.GetRSAPublicKey())
            {
                if (rsa == null)
                    throw new InvalidOperationException("Certificate does not contain an RSA public key.");

                // Read the signed file and split it into cipher text and signature
                byte[] fileContents = File.ReadAllBytes(inputFilePath);
                // The signature length equals the RSA modulus size in bytes, for example 256 for a
                // 2048-bit key. It sits at the end of the file, as EncryptAndSignFile writes it.
                int byteLength = rsa.KeySize / 8;

                // Everything before the trailing signature is ciphertext. A file shorter than the
                // signature gives a negative length, and the allocation throws.
                byte[] cipherTextBytes = new byte[fileContents.Length - byteLength];
                byte[] encrptedSignature = new byte[byteLength];
                Array.Copy(fileContents, 0, cipherTextBytes, 0, cipherTextBytes.Length);
                Array.Copy(fileContents, cipherTextBytes.Length, encrptedSignature, 0, encrptedSignature.Length);

                byte[] decryptedData;
                using (SHA256 sha256 = SHA256.Create())
                {
                    byte[] cipherTextHash = sha256.ComputeHash(cipherTextBytes);
                    // Verification runs over the hash of the ciphertext before any decryption, so
                    // a modified file throws here and no output file is written.
                    if (!rsa.VerifyHash(cipherTextHash,encrptedSignature,HashAlgorithmName.SHA256,RSASignaturePadding.Pkcs1))
                    {
                        throw new CryptographicException("Signature verification failed.");
                    }
                }

                // Decipher file contents with supplied logic
                using (Aes aes = Aes.Create())
                {
                    // Aes.Create defaults to CBC with PKCS7 padding, matching EncryptAndSignFile;
                    // the key and IV must be the ones used there.
                    aes.Key = aesKey;
                    aes.IV = aesIV;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                    {
                        // TransformFinalBlock decrypts the whole buffer in one call and strips the
                        // PKCS7 padding. A wrong key or IV usually surfaces as a padding
                        // CryptographicException.
                        decryptedData = decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length);
                    }
                }
                // Save to unencrypted result file
                File.WriteAllBytes(outputFilePath, decryptedData);
            }
        }


        /// <summary>
        /// Writes the AES ciphertext of the input followed directly by an RSA PKCS#1 v1.5 signature
        /// over its SHA-256 hash, with no length field. DecryptAndVerifyFile relies on the key size
        /// to find the split point.
        /// </summary>
        public static void EncryptAndSignFile(string inputFilePath, string outputFilePath, string pfxFilePath, string pfxPassword, byte[] aesKey, byte[] aesIV)
        {
            using (var cert = new X509Certificate2(pfxFilePath, pfxPassword, X509KeyStorageFlags.Exportable))
            using (RSA rsa = cert.GetRSAPrivateKey())
            {
                // GetRSAPrivateKey gives null when the certificate has no RSA private key, so this
                // check stops before any file is read.
                if (rsa == null)
                    throw new InvalidOperationException("Certificate does not contain an RSA private key.");

                // The file to encrypt is the 'final' data section that is being encrypted
                byte[] fileContents = File.ReadAllBytes(inputFilePath);

                byte[] encryptedFileContents;
                using (Aes aes = Aes.Create())
                {
                    aes.Key = aesKey;
                    aes.IV = aesIV;

                    using (ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                    {
                        // Encrypts the whole file in memory in one call, so memory use grows with
                        // the file size.
                        encryptedFileContents = encryptor.TransformFinalBlock(fileContents, 0, fileContents.Length);
                    }
                }

                using (SHA256 sha256 = SHA256.Create())
                {
                    // Signs the ciphertext rather than the plaintext, so the signature can be
                    // checked before anything is decrypted.
                    byte[] hashBytes = sha256.ComputeHash(encryptedFileContents);
                    byte[] signature = rsa.SignHash(hashBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    using (FileStream outputStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
                    {
                        outputStream.Write(encryptedFileContents, 0, encryptedFileContents.Length);
                        // The signature is appended after the ciphertext, and its length is the
                        // key size in bytes.
                        outputStream.Write(signature, 0, signature.Length);
                    }
                }
            }
        }

    }//public class EncryptionTools


    public static class ByteExtensions
    {
        /// <summary>
        /// Returns a new array in reverse order, so {1, 2, 3} gives {3, 2, 1}; the input is left
        /// unchanged.
        /// </summary>
        public static byte[] Reverse(this byte[] data)
        {
            int size = data.Length;
            byte[] reverseArray = new byte[size];
            for (int i = 0; i < size; i++)
            {
                reverseArray[size - 1 - i] = data[i];
            }

            return reverseArray;
        }//Reverse()

        /// <summary>
        /// Produces standard Base64 with the '=' padding trimmed and '+' and '/' replaced by '-'
        /// and '_'. For example, bytes FB FF give "+/8=" and then "-_8".
        /// </summary>
        public static string ToBase64ForUrl(this byte[] input)
        {
            StringBuilder sb = new StringBuilder(Convert.ToBase64String(input).TrimEnd('='));
            return sb.Replace('+', '-').Replace('/', '_').ToString();
        }

        /// <summary>
        /// Emits two lowercase hex digits per byte, with PadLeft supplying the leading zero, so
        /// {0x0A, 0xFF} gives "0aff". An empty array gives an empty string.
        /// </summary>
        public static string ToHex(this byte[] data)
        {
            string ret = string.Empty;
            if (data.Length == 0)
                return ret;
            foreach (byte b in data)
                ret += Convert.ToString(b, 16).PadLeft(2, '0');
            return ret;
        }
    }//public static class ByteExtensions



    public static class StringExtensions
    {

        //
        //some extended functions for strings
        //

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Parses pairs of hex characters into bytes, so "0aFF" gives {0x0A, 0xFF}. Null returns
        /// null, an odd trailing character is ignored, and a non-hex pair makes Convert.ToByte
        /// throw FormatException.
        /// </summary>
        public static byte[] ToByte(this string value)
        {
            if (value == null)
                return null;
            byte[] data = new byte[value.Length / 2];
            for (int i = 0; i < (value.Length / 2); i++)
            {
                data[i] = Convert.ToByte(value.Substring(2 * i, 2), 16);
            }
            return data;
        }

        /// <summary>
        /// Null or empty gives 0; other text goes to Convert.ToInt32, which throws FormatException
        /// for non-numeric input.
        /// </summary>
        public static int ToInt32(this string value)
        {
            if (value.IsNullOrEmpty())
                return 0;
            return Convert.ToInt32(value);
        }//ToInt32()

        /// <summary>
        /// Masks all but the last charToShow characters, e.g. "123456789" with 4 shown gives
        /// "*****6789"; a string no longer than charToShow is returned as it is, an empty one as null.
        /// </summary>
        public static string Mask(this string value, int charToShow, char maskChar)
        {
            if (value.IsNullOrEmpty())
                return null;
            int masked = value.Length - charToShow;
            if (masked <= 0)
                return value;
            return new string(maskChar, masked) + value.Substring(masked);
        }
    }

    public class RandomNumbers 
    {
        /// <summary>
        /// Draws szRandom bytes from the cryptographic generator and returns them as uppercase hex
        /// of twice that length, so 20 gives 40 characters.
        /// </summary>
        public static string GenRandomValue(int szRandom)  
        {
            byte[] rndVal = new byte[szRandom];
            RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();
            RNG.GetBytes(rndVal);

            // ToHex already yields exactly szRandom*2 characters, so the Substring keeps the whole
            // string before it is uppercased.
            return rndVal.ToHex().Substring(0, szRandom*2).ToUpper();
        }
    }

    /// <summary>
    /// Static helpers that turn hex keys into bytes, pass them through the KeyManagement argument's
    /// local or remote encrypt and decrypt calls, and return the result. Each one sets ResultCode
    /// and ErrorMsg on that argument first.
    /// </summary>
    public class OathAuthenticationApi
    {

        /// <summary>
        /// Generates a 20-byte random key as hex. With provider None it is returned as 40 uppercase
        /// characters. Otherwise it is encrypted through the provider and returned as lowercase hex
        /// of whatever length the provider returns.
        /// </summary>
        public static string CreateMasterKey(KeyManagement km)
        {
            string mk = RandomNumbers.GenRandomValue(20);   //20 bytes of information

            // Status is reset at the start so an earlier call's result does not carry over to this
            // one.
            km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = string.Empty;
            byte[] keyBytes;

            switch (km.KeyProvider)
            {
                case KeyManagement.KeyManagementProviderEnum.None:
                    break;

                case KeyManagement.KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagement.KeyManagementProviderEnum.SyleLio:
                case KeyManagement.KeyManagementProviderEnum.SafeNet:
                case KeyManagement.KeyManagementProviderEnum.FutureEx:
                case KeyManagement.KeyManagementProviderEnum.nCipher:
                case KeyManagement.KeyManagementProviderEnum.Townsend:
                case KeyManagement.KeyManagementProviderEnum.CloudHsm:
                case KeyManagement.KeyManagementProviderEnum.Kms:
                    keyBytes = mk.ToByte();
                    // Only the local provider value uses LocalEnc; every other listed provider
                    // goes through RemoteEnc.
                    keyBytes = km.KeyProvider == KeyManagement.KeyManagementProviderEnum.SyleLioLocal
                        ? km.LocalEnc(keyBytes)
                        : km.RemoteEnc(keyBytes);
                    mk = keyBytes.ToHex();
                    break;

                default:
                    // Provider values not listed in the switch throw ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }

            return mk;
        }//CreateMasterKey()

        /// <summary>
        /// Reverses CreateMasterKey or SetData. A null hexKey sets NoKeySpecified and returns null,
        /// and None returns the input unchanged. Other providers decode the hex, decrypt with a
        /// length argument of 20 and return lowercase hex.
        /// </summary>
        public static string GetData(KeyManagement km, string hexKey)
        {
            km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = string.Empty;
            if (hexKey == null)
            {
                km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No input key";
                return null;
            }

            string deckey;

            switch (km.KeyProvider)
            {
                case KeyManagement.KeyManagementProviderEnum.None:
                    deckey = hexKey;
                    break;

                case KeyManagement.KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagement.KeyManagementProviderEnum.SyleLio:
                case KeyManagement.KeyManagementProviderEnum.SafeNet:
                case KeyManagement.KeyManagementProviderEnum.FutureEx:
                case KeyManagement.KeyManagementProviderEnum.nCipher:
                case KeyManagement.KeyManagementProviderEnum.Townsend:
                case KeyManagement.KeyManagementProviderEnum.CloudHsm:
                case KeyManagement.KeyManagementProviderEnum.Kms:
                    byte[] dec_key = hexKey.ToByte();
                    // The same local-versus-remote split as CreateMasterKey, so a key must be read
                    // back with the provider value it was stored with.
                    dec_key = km.KeyProvider == KeyManagement.KeyManagementProviderEnum.SyleLioLocal
                        ? km.LocalDec(dec_key, 20)
                        : km.RemoteDec(dec_key, 20);
                    deckey = dec_key.ToHex();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }


            return deckey;
        }//GetData()

        /// <summary>
        /// Like GetData but returns bytes. The hex is decoded before the switch, so provider None
        /// returns the decoded bytes directly.
        /// </summary>
        public static byte[] GetByteData(KeyManagement km, string hexKey)
        {
            km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = string.Empty;
            if (hexKey == null)
            {
                km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No input key";
                return null;
            }

            byte[] dec_key = hexKey.ToByte();

            switch (km.KeyProvider)
            {
                case KeyManagement.KeyManagementProviderEnum.SyleLioLocal:
                    dec_key = km.LocalDec(dec_key, 20);
                    break;

                case KeyManagement.KeyManagementProviderEnum.SyleLio:
                case KeyManagement.KeyManagementProviderEnum.SafeNet:
                case KeyManagement.KeyManagementProviderEnum.FutureEx:
                case KeyManagement.KeyManagementProviderEnum.nCipher:
                case KeyManagement.KeyManagementProviderEnum.Townsend:
                case KeyManagement.KeyManagementProviderEnum.CloudHsm:
                case KeyManagement.KeyManagementProviderEnum.Kms:
                    dec_key = km.RemoteDec(dec_key, 20);
                    break;

                // The default label sits before the None case, which changes nothing, since case
                // order does not affect matching in C#.
                default:
                    throw new ArgumentOutOfRangeException();

                case KeyManagement.KeyManagementProviderEnum.None:
                    break;
            }

            return dec_key;
        }//GetByteData()

        /// <summary>
        /// Encrypts an existing hex key for storage the same way CreateMasterKey treats its random
        /// one. None returns the input string unchanged, including its letter case.
        /// </summary>
        public static string SetData(KeyManagement km, string hexKey)
        {

            km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.Success;
            km.ErrorMsg = string.Empty;
            if (hexKey == null)
            {
                km.ResultCode = KeyManagement.KeyManagementResultCodeEnum.NoKeySpecified;
                km.ErrorMsg = "No input key";
                return null;
            }

            string newkey;

            switch (km.KeyProvider)
            {
                case KeyManagement.KeyManagementProviderEnum.None:
                    newkey = hexKey;
                    break;

                case KeyManagement.KeyManagementProviderEnum.SyleLioLocal:
                case KeyManagement.KeyManagementProviderEnum.SyleLio:
                case KeyManagement.KeyManagementProviderEnum.SafeNet:
                case KeyManagement.KeyManagementProviderEnum.FutureEx:
                case KeyManagement.KeyManagementProviderEnum.nCipher:
                case KeyManagement.KeyManagementProviderEnum.Townsend:
                case KeyManagement.KeyManagementProviderEnum.CloudHsm:
                case KeyManagement.KeyManagementProviderEnum.Kms:
                    byte[] key_bytes = hexKey.ToByte();
                    key_bytes = km.KeyProvider == KeyManagement.KeyManagementProviderEnum.SyleLioLocal
                       ? km.LocalEnc(key_bytes)
                       : km.RemoteEnc(key_bytes);
                    newkey = key_bytes.ToHex();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return newkey;
        }
    }
}
