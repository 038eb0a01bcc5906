using DalveVan.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DalveVan.Crypto
{
    /// <summary>
    /// Provides RSA key generation, signing, and verification functionality using .NET Framework 4.8 built-in classes.
    /// </summary>
    public static class RsaLicenseSignature
    {
        private const int DefaultKeySize = 2048;
        private const string DefaultHashAlgorithm = "SHA256";

        /// <summary>
        /// Generates a new RSA key pair with the specified key size.
        /// </summary>
        /// <param name="keySize">Key size in bits. Default is 2048. Valid values: 2048, 4096</param>
        /// <returns>RSA parameters containing both public and private key components</returns>
        /// <exception cref="ArgumentException">Thrown when keySize is not 2048 or 4096</exception>
        public static RSAParameters GenerateKeyPair(int keySize = DefaultKeySize)
        {
            // Validate key size (following current standards)
            if (keySize != 2048 && keySize != 4096)
            {
                throw new ArgumentException("Key size must be 2048 or 4096 bits", nameof(keySize));
            }

            // RSA.Create(int) needs .NET Framework 4.7.2 or later.
            using (var rsa = RSA.Create(keySize))
            {
                // The result includes D, P, Q, DP, DQ and InverseQ. Whoever receives it holds the
                // private key and should pass only Modulus and Exponent to public-key consumers.
                return rsa.ExportParameters(includePrivateParameters: true);
            }
        }

        /// <summary>
        /// Exports the public key to PEM-formatted string (commonly used for distribution).
        /// NOTE: This method has ASN.1 encoding bugs and is kept for compatibility only. Use ExportPublicKeyBase64() instead.
        /// </summary>
        /// <param name="publicKey">RSA parameters containing the public key</param>
        /// <returns>PEM-formatted public key string</returns>
        [Obsolete("PEM format has ASN.1 encoding bugs. Use ExportPublicKeyBase64() instead.", false)]
        public static string ExportPublicKeyPem(RSAParameters publicKey)
        {
            if (publicKey.Modulus == null || publicKey.Exponent == null)
            {
                throw new ArgumentException("Invalid public key parameters", nameof(publicKey));
            }

            // Create RSA instance from parameters
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(publicKey);

                // Export using SubjectPublicKeyInfo format
                byte[] publicKeyInfo = EncodeSubjectPublicKeyInfo(publicKey);
                string base64 = Convert.ToBase64String(publicKeyInfo);

                // Format as PEM
                var sb = new StringBuilder();
                // Lines are 64 characters long, with a shorter final line: 392 characters give six
                // full lines plus one of 8.
                sb.AppendLine("-----BEGIN PUBLIC KEY-----");

                // Break into 64-character lines
                for (int i = 0; i < base64.Length; i += 64)
                {
                    int length = Math.Min(64, base64.Length - i);
                    sb.AppendLine(base64.Substring(i, length));
                }

                sb.AppendLine("-----END PUBLIC KEY-----");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Imports a public key from PEM format.
        /// NOTE: This method has ASN.1 encoding bugs and is kept for compatibility only. Use ImportPublicKeyBase64() instead.
        /// </summary>
        /// <param name="pem">PEM-formatted public key string</param>
        /// <returns>RSA parameters containing the public key</returns>
        [Obsolete("PEM format has ASN.1 encoding bugs. Use ImportPublicKeyBase64() instead.", false)]
        public static RSAParameters ImportPublicKeyPem(string pem)
        {
            if (pem.IsNullOrEmpty())
            {
                throw new ArgumentException("PEM string cannot be null or empty", nameof(pem));
            }

            // Remove PEM headers and whitespace
            string base64 = pem
                .Replace("-----BEGIN PUBLIC KEY-----", "")
                .Replace("-----END PUBLIC KEY-----", "")
                .Replace("\r", "")
                .Replace("\n", "")
                .Trim();

            byte[] publicKeyInfo = Convert.FromBase64String(base64);
            return DecodeSubjectPublicKeyInfo(publicKeyInfo);
        }

        /// <summary>
        /// Saves public key to file in Base64 format.
        /// </summary>
        /// <param name="publicKey">RSA parameters containing the public key</param>
        /// <param name="filePath">Full file path including filename (e.g., "C:\Keys\public.key" or "/home/user/keys/public.key")</param>
        [Obsolete("Use Base64 format for better reliability.", false)]
        public static void ExportPublicKeyToFile(RSAParameters publicKey, string filePath)
        {
            if (filePath.IsNullOrEmpty())
            {
                throw new ArgumentException("File path cannot be null or empty", nameof(filePath));
            }

            // The file holds the same text as ExportPublicKeyBase64, so ImportPublicKeyFromFile
            // and ImportPublicKeyBase64 accept it.
            string pemData = ExportPublicKeyBase64(publicKey);
            File.WriteAllText(filePath, pemData);
        }

        /// <summary>
        /// Loads public key from a file in Base64 format.
        /// </summary>
        /// <param name="filePath">Full file path including filename (e.g., "C:\Keys\public.key" or "/home/user/keys/public.key")</param>
        /// <returns>RSA parameters containing the public key</returns>
        [Obsolete("Now uses Base64 format. Update calling code accordingly.", false)]
        public static RSAParameters ImportPublicKeyFromFile(string filePath)
        {
            if (filePath.IsNullOrEmpty())
            {
                throw new ArgumentException("File path cannot be null or empty", nameof(filePath));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException($"Public key file not found: {filePath}");
            }

            // Trim drops surrounding whitespace such as a trailing newline added by an editor.
            // Base64 text itself never contains whitespace.
            string fileContent = File.ReadAllText(filePath).Trim();
            
            return ImportPublicKeyBase64(fileContent);
        }

        /// <summary>
        /// Exports the public key to Base64 format with simple binary encoding.
        /// This format avoids ASN.1 encoding issues and is more reliable.
        /// </summary>
        /// <param name="publicKey">RSA parameters containing the public key</param>
        /// <returns>Base64-encoded public key string</returns>
        public static string ExportPublicKeyBase64(RSAParameters publicKey)
        {
            if (publicKey.Modulus == null || publicKey.Exponent == null)
            {
                throw new ArgumentException("Invalid public key parameters", nameof(publicKey));
            }

            // Simple binary format: [Version][Modulus Length][Modulus][Exponent Length][Exponent]
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // Write version byte for future compatibility
                writer.Write((byte)0x01);
                
                // Write modulus with length prefix
                writer.Write(publicKey.Modulus.Length);
                writer.Write(publicKey.Modulus);
                
                // Write exponent with length prefix
                writer.Write(publicKey.Exponent.Length);
                writer.Write(publicKey.Exponent);
                
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Imports a public key from Base64 format.
        /// </summary>
        /// <param name="base64Key">Base64-encoded public key string</param>
        /// <returns>RSA parameters containing the public key</returns>
        public static RSAParameters ImportPublicKeyBase64(string base64Key)
        {
            if (string.IsNullOrEmpty(base64Key))
            {
                throw new ArgumentException("Base64 key cannot be null or empty", nameof(base64Key));
            }

            byte[] keyData = Convert.FromBase64String(base64Key);
            
            using (var stream = new MemoryStream(keyData))
            using (var reader = new BinaryReader(stream))
            {
                var rsaParams = new RSAParameters();
                
                // Read version byte
                byte version = reader.ReadByte();
                // The version byte must match ExportPublicKeyBase64; any other value is refused
                // rather than guessed at.
                if (version != 0x01)
                {
                    throw new InvalidOperationException($"Unsupported key format version: {version}");
                }
                
                // Read modulus
                int modulusLength = reader.ReadInt32();
                // Lengths are read exactly as BinaryWriter wrote them: little-endian Int32.
                rsaParams.Modulus = reader.ReadBytes(modulusLength);
                
                // Read exponent
                int exponentLength = reader.ReadInt32();
                rsaParams.Exponent = reader.ReadBytes(exponentLength);
                
                return rsaParams;
            }
        }

        /// <summary>
        /// Exports the private key to Base64 format with simple binary encoding and password protection.
        /// This format avoids ASN.1 encoding issues and is more reliable than PKCS#8.
        /// </summary>
        /// <param name="privateKey">RSA parameters containing the private key</param>
        /// <param name="password">Password to encrypt the private key (required for security)</param>
        /// <returns>Base64-encoded, password-protected private key string</returns>
        public static string ExportPrivateKeyBase64(RSAParameters privateKey, string password)
        {
            // Validate private key parameters
            if (privateKey.D == null || privateKey.P == null || privateKey.Q == null)
            {
                throw new ArgumentException("Invalid private key parameters - missing private components", nameof(privateKey));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Password cannot be null or empty", nameof(password));
            }

            // Simple binary format: [Version][Modulus][Exponent][D][P][Q][DP][DQ][InverseQ] length-prefixed
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // Write version byte for future compatibility
                writer.Write((byte)0x01);
                
                // Write public key components
                writer.Write(privateKey.Modulus.Length);
                writer.Write(privateKey.Modulus);
                writer.Write(privateKey.Exponent.Length);
                writer.Write(privateKey.Exponent);
                
                // Write private key components
                writer.Write(privateKey.D.Length);
                writer.Write(privateKey.D);
                writer.Write(privateKey.P.Length);
                writer.Write(privateKey.P);
                writer.Write(privateKey.Q.Length);
                writer.Write(privateKey.Q);
                writer.Write(privateKey.DP.Length);
                writer.Write(privateKey.DP);
                writer.Write(privateKey.DQ.Length);
                writer.Write(privateKey.DQ);
                writer.Write(privateKey.InverseQ.Length);
                writer.Write(privateKey.InverseQ);
                
                // The plain key layout exists only in memory; only the encrypted form is returned.
                byte[] keyData = stream.ToArray();
                
                // Encrypt the key data with password
                byte[] encryptedData = EncryptPrivateKeyData(keyData, password);
                return Convert.ToBase64String(encryptedData);
            }
        }

        /// <summary>
        /// Imports a private key from Base64 format with password decryption.
        /// </summary>
        /// <param name="base64Key">Base64-encoded, password-protected private key string</param>
        /// <param name="password">Password to decrypt the private key</param>
        /// <returns>RSA parameters containing the private key</returns>
        public static RSAParameters ImportPrivateKeyBase64(string base64Key, string password)
        {
            if (string.IsNullOrEmpty(base64Key))
            {
                throw new ArgumentException("Base64 key cannot be null or empty", nameof(base64Key));
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Password cannot be null or empty", nameof(password));
            }

            // Decrypt the key data first
            byte[] encryptedData = Convert.FromBase64String(base64Key);
            // Decryption comes first, so the version byte below is read from plaintext. A wrong
            // password therefore never reaches the field parsing as valid data unless the padding
            // happens to check out.
            byte[] keyData = DecryptPrivateKeyData(encryptedData, password);
            
            using (var stream = new MemoryStream(keyData))
            using (var reader = new BinaryReader(stream))
            {
                var rsaParams = new RSAParameters();
                
                // Read version byte
                byte version = reader.ReadByte();
                if (version != 0x01)
                {
                    throw new InvalidOperationException($"Unsupported key format version: {version}");
                }
                
                // Read public key components
                int modulusLength = reader.ReadInt32();
                rsaParams.Modulus = reader.ReadBytes(modulusLength);
                
                int exponentLength = reader.ReadInt32();
                rsaParams.Exponent = reader.ReadBytes(exponentLength);
                
                // Read private key components
                int dLength = reader.ReadInt32();
                rsaParams.D = reader.ReadBytes(dLength);
                
                int pLength = reader.ReadInt32();
                rsaParams.P = reader.ReadBytes(pLength);
                
                int qLength = reader.ReadInt32();
                rsaParams.Q = reader.ReadBytes(qLength);
                
                int dpLength = reader.ReadInt32();
                rsaParams.DP = reader.ReadBytes(dpLength);
                
                int dqLength = reader.ReadInt32();
                rsaParams.DQ = reader.ReadBytes(dqLength);
                
                int inverseQLength = reader.ReadInt32();
                rsaParams.InverseQ = reader.ReadBytes(inverseQLength);
                
                return rsaParams;
            }
        }

        /// <summary>
        /// Saves private key to file in Base64 format with password protection.
        /// This method replaces the PKCS#8 format and provides better reliability.
        /// </summary>
        /// <param name="privateKey">RSA parameters containing the private key</param>
        /// <param name="filePath">Full file path including filename (e.g., "C:\Keys\private.key" or "/home/user/keys/private.key")</param>
        /// <param name="password">Password to encrypt the private key file (required for security)</param>
        [Obsolete("Now uses Base64 format. Files are NOT backward compatible with PKCS#8 format.", false)]
        public static void ExportBase64PrivateKeyToFile(RSAParameters privateKey, string filePath, string password)
        {
            if (filePath.IsNullOrEmpty())
            {
                throw new ArgumentException("File path cannot be null or empty", nameof(filePath));
            }

            if (password.IsNullOrEmpty())
            {
                throw new ArgumentException("Password cannot be null or empty", nameof(password));
            }

            // Validate private key parameters before attempting export
            if (privateKey.D == null || privateKey.P == null || privateKey.Q == null)
            {
                throw new ArgumentException("Invalid private key parameters - missing private components", nameof(privateKey));
            }

            string base64Key = ExportPrivateKeyBase64(privateKey, password);
            // The file holds only the encrypted Base64 string. The password is needed again to
            // load it.
            File.WriteAllText(filePath, base64Key);
        }

        /// <summary>
        /// Loads private key from Base64 file with password decryption.
        /// This method replaces the PKCS#8 format and provides better reliability.
        /// Only supports the new Base64 format, not legacy PKCS#8.
        /// </summary>
        /// <param name="filePath">Full file path including filename (e.g., "C:\Keys\private.key" or "/home/user/keys/private.key")</param>
        /// <param name="password">Password to decrypt the private key file</param>
        /// <returns>RSA parameters containing the private key</returns>
        public static RSAParameters ImportBase64PrivateKeyFromFile(string filePath, string password)
        {
            if (filePath.IsNullOrEmpty())
            {
                throw new ArgumentException("File path cannot be null or empty", nameof(filePath));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException($"Private key file not found: {filePath}");
            }

            if (password.IsNullOrEmpty())
            {
                throw new ArgumentException("Password cannot be null or empty", nameof(password));
            }

            // Trim for the same reason as the public key file: stray surrounding whitespace would
            // make Convert.FromBase64String throw.
            string base64Key = File.ReadAllText(filePath).Trim();
            return ImportPrivateKeyBase64(base64Key, password);
        }

        /// <summary>
        /// Encrypts private key data using AES-256 with PBKDF2 key derivation.
        /// </summary>
        /// <param name="data">Data to encrypt</param>
        /// <param name="password">Password for encryption</param>
        /// <returns>Encrypted data with salt prepended</returns>
        private static byte[] EncryptPrivateKeyData(byte[] data, string password)
        {
            // Generate random salt
            byte[] salt = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }

            // Derive key and IV from password
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
            {
                // The key and the IV come from one PBKDF2 stream, so the order matters: the first
                // 32 bytes are the key and the next 16 the IV. DecryptPrivateKeyData must call
                // GetBytes in the same order and with the same salt, iteration count and hash, or
                // decryption fails.
                byte[] key = pbkdf2.GetBytes(32); // AES-256
                byte[] iv = pbkdf2.GetBytes(16);  // AES IV

                using (var aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    using (var encryptor = aes.CreateEncryptor())
                    using (var stream = new MemoryStream())
                    {
                        // Write salt first
                        stream.Write(salt, 0, salt.Length);
                        
                        // Write encrypted data
                        using (var cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(data, 0, data.Length);
                            // FlushFinalBlock writes the last padded block. Without it the
                            // ciphertext would be cut short and could not be decrypted.
                            cryptoStream.FlushFinalBlock();
                        }
                        
                        // The MemoryStream has already been disposed by the CryptoStream here.
                        // ToArray still returns its contents after disposal.
                        return stream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts private key data using AES-256 with PBKDF2 key derivation.
        /// </summary>
        /// <param name="encryptedData">Encrypted data with salt prepended</param>
        /// <param name="password">Password for decryption</param>
        /// <returns>Decrypted data</returns>
        private static byte[] DecryptPrivateKeyData(byte[] encryptedData, string password)
        {
            // Extract salt (first 32 bytes)
            if (encryptedData.Length < 32)
            {
                throw new ArgumentException("Invalid encrypted data - too short");
            }

            byte[] salt = new byte[32];
            Array.Copy(encryptedData, 0, salt, 0, 32);

            // Derive key and IV from password
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
            {
                byte[] key = pbkdf2.GetBytes(32); // AES-256
                byte[] iv = pbkdf2.GetBytes(16);  // AES IV

                using (var aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    using (var decryptor = aes.CreateDecryptor())
                    using (var stream = new MemoryStream(encryptedData, 32, encryptedData.Length - 32))
                    using (var cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                    using (var decryptedStream = new MemoryStream())
                    {
                        cryptoStream.CopyTo(decryptedStream);
                        return decryptedStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Signs data using RSA private key and returns base64-encoded signature.
        /// </summary>
        /// <param name="data">Data to sign</param>
        /// <param name="privateKey">RSA private key parameters</param>
        /// <returns>Base64-encoded signature</returns>
        public static string SignData(string data, RSAParameters privateKey)
        {
            if (data.IsNullOrEmpty())
            {
                throw new ArgumentException("Data cannot be null or empty", nameof(data));
            }

            if (privateKey.D == null)
            {
                throw new ArgumentException("Private key is required for signing", nameof(privateKey));
            }

            // The signature covers the UTF-8 bytes of the string. VerifySignature encodes the same
            // way, and SignDataBytes output verifies against the same string only if the caller
            // passed those same UTF-8 bytes.
            byte[] dataBytes = Encoding.UTF8.GetBytes(data);
            
            // Create RSA instance and import key parameters
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(privateKey);

                // Create signature using SHA-256 with PKCS#1 v1.5 padding
                byte[] signature = rsa.SignData(dataBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                return Convert.ToBase64String(signature);
            }
        }

        /// <summary>
        /// Signs data bytes using RSA private key and returns signature bytes.
        /// </summary>
        /// <param name="data">Data to sign</param>
        /// <param name="privateKey">RSA private key parameters</param>
        /// <returns>RSA signature bytes</returns>
        public static byte[] SignDataBytes(byte[] data, RSAParameters privateKey)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("Data cannot be null or empty", nameof(data));
            }

            if (privateKey.D == null)
            {
                throw new ArgumentException("Private key is required for signing", nameof(privateKey));
            }

            // Create RSA instance and import key parameters
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(privateKey);
                
                // Create signature using SHA-256 with PKCS#1 v1.5 padding
                byte[] signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

                return signature;
            }
        }

        /// <summary>
        /// Verifies a data signature using RSA public key.
        /// </summary>
        /// <param name="data">Original data that was signed</param>
        /// <param name="signature">Base64-encoded signature</param>
        /// <param name="publicKey">RSA public key parameters</param>
        /// <returns>True if signature is valid, false otherwise</returns>
        public static bool VerifySignature(string data, string signature, RSAParameters publicKey)
        {
            // Empty or null input and a missing public key throw. A signature that is malformed or
            // does not match returns false instead.
            if (data.IsNullOrEmpty())
            {
                throw new ArgumentException("Data cannot be null or empty", nameof(data));
            }

            if (signature.IsNullOrEmpty())
            {
                throw new ArgumentException("Signature cannot be null or empty", nameof(signature));
            }

            if (publicKey.Modulus == null || publicKey.Exponent == null)
            {
                throw new ArgumentException("Invalid public key parameters", nameof(publicKey));
            }

            try
            {
                // Convert data and signature
                byte[] dataBytes = Encoding.UTF8.GetBytes(data);
                byte[] signatureBytes = Convert.FromBase64String(signature);

                // Create RSA instance and import key parameters
                using (var rsa = RSA.Create())
                {
                    rsa.ImportParameters(publicKey);

                    // Verify signature using SHA-256 with PKCS#1 v1.5 padding
                    return rsa.VerifyData(dataBytes, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
            }
            catch (FormatException)
            {
                // Invalid Base64 signature
                return false;
            }
            catch (CryptographicException)
            {
                // Invalid signature format or cryptographic error
                return false;
            }
        }

        /// <summary>
        /// Verifies a data signature bytes using RSA public key.
        /// </summary>
        /// <param name="data">Original data that was signed</param>
        /// <param name="signature">Raw RSA signature bytes</param>
        /// <param name="publicKey">RSA public key parameters</param>
        /// <returns>True if signature is valid, false otherwise</returns>
        public static bool VerifySignatureBytes(byte[] data, byte[] signature, RSAParameters publicKey)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("Data cannot be null or empty", nameof(data));
            }

            if (signature == null || signature.Length == 0)
            {
                throw new ArgumentException("Signature cannot be null or empty", nameof(signature));
            }

            if (publicKey.Modulus == null || publicKey.Exponent == null)
            {
                throw new ArgumentException("Invalid public key parameters", nameof(publicKey));
            }

            try
            {
                // Create RSA instance and import key parameters
                using (var rsa = RSA.Create())
                {
                    rsa.ImportParameters(publicKey);

                    // Verify signature using SHA-256 with PKCS#1 v1.5 padding
                    return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
            }
            catch (CryptographicException)
            {
                // Invalid signature format or cryptographic error
                return false;
            }
        }

        /// <summary>
        /// Computes a fingerprint (SHA256 hash) of a public key for identification purposes.
        /// </summary>
        /// <param name="publicKey">RSA public key parameters</param>
        /// <returns>SHA256 fingerprint as "SHA256:" followed by uppercase hex</returns>
        public static string ComputeFingerprint(RSAParameters publicKey)
        {
            if (publicKey.Modulus == null || publicKey.Exponent == null)
            {
                throw new ArgumentException("Invalid public key parameters", nameof(publicKey));
            }

            // Create RSA instance from parameters to get public key in SubjectPublicKeyInfo format
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(publicKey);
                
                // Export public key in SubjectPublicKeyInfo format
                byte[] publicKeyInfo = EncodeSubjectPublicKeyInfo(publicKey);
                
                using (var sha256 = SHA256.Create())
                {
                    byte[] hash = sha256.ComputeHash(publicKeyInfo);
                    
                    // Format as SHA256: followed by the hex digest
                    string hexString = BitConverter.ToString(hash).Replace("-", "");
                    return "SHA256:" + hexString;
                }
            }
        }

        /// <summary>
        /// Gets RSA key information including size in bits.
        /// </summary>
        /// <param name="rsaParams">RSA parameters</param>
        /// <returns>Key size in bits</returns>
        public static int GetKeySize(RSAParameters rsaParams)
        {
            if (rsaParams.Modulus == null)
            {
                throw new ArgumentException("Invalid RSA parameters - missing modulus", nameof(rsaParams));
            }

            // Modulus length in bytes * 8 = key size in bits
            return rsaParams.Modulus.Length * 8;
        }

        /// <summary>
        /// Checks if RSA parameters represent a valid public key.
        /// </summary>
        /// <param name="rsaParams">RSA parameters to check</param>
        /// <returns>True if valid public key</returns>
        public static bool IsValidPublicKey(RSAParameters rsaParams)
        {
            // This checks only that the parts are present and non-empty. It does not check that
            // they form a usable key.
            return rsaParams.Modulus != null && 
                   rsaParams.Modulus.Length > 0 && 
                   rsaParams.Exponent != null && 
                   rsaParams.Exponent.Length > 0;
        }

        /// <summary>
        /// Checks if RSA parameters represent a valid private key.
        /// </summary>
        /// <param name="rsaParams">RSA parameters to check</param>
        /// <returns>True if valid private key</returns>
        public static bool IsValidPrivateKey(RSAParameters rsaParams)
        {
            // DP, DQ and InverseQ are not checked here, but ExportPrivateKeyBase64 reads their
            // lengths.
            return IsValidPublicKey(rsaParams) &&
                   rsaParams.D != null && rsaParams.D.Length > 0 &&
                   rsaParams.P != null && rsaParams.P.Length > 0 &&
                   rsaParams.Q != null && rsaParams.Q.Length > 0;
        }

        // ASN.1 encoding/decoding helpers

        private static byte[] EncodeSubjectPublicKeyInfo(RSAParameters publicKey)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // SEQUENCE { SEQUENCE { OID rsaEncryption, NULL }, BIT STRING { SEQUENCE { INTEGER n, INTEGER e } } }
                EncodeLength(writer, w1 =>
                {
                    EncodeLength(w1, w2 =>
                    {
                        // OID for rsaEncryption: 1.2.840.113549.1.1.1
                        EncodeOid(w2, new byte[] { 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01 });
                        w2.Write((byte)0x05); // NULL tag
                        w2.Write((byte)0x00); // NULL length
                    }, 0x30); // SEQUENCE

                    EncodeLength(w1, w2 =>
                    {
                        // The BIT STRING's first content byte counts the unused trailing bits. The
                        // key bytes are whole octets, so it is 0.
                        w2.Write((byte)0x00); // unused bits
                        EncodeLength(w2, w3 =>
                        {
                            EncodeInteger(w3, publicKey.Modulus);
                            EncodeInteger(w3, publicKey.Exponent);
                        }, 0x30); // SEQUENCE
                    }, 0x03); // BIT STRING
                }, 0x30); // SEQUENCE

                return stream.ToArray();
            }
        }

        private static RSAParameters DecodeSubjectPublicKeyInfo(byte[] spki)
        {
            using (var stream = new MemoryStream(spki))
            using (var reader = new BinaryReader(stream))
            {
                var rsaParams = new RSAParameters();

                // Skip outer SEQUENCE
                ExpectTag(reader, 0x30);
                ReadLength(reader);

                // Skip algorithm identifier SEQUENCE
                ExpectTag(reader, 0x30);
                ReadLength(reader);
                ExpectTag(reader, 0x06); // OID
                // The OID length is read as a single byte, matching EncodeOid.
                byte oidLength = reader.ReadByte();
                reader.ReadBytes(oidLength); // Skip OID data
                ExpectTag(reader, 0x05); // NULL
                reader.ReadByte(); // NULL length

                // BIT STRING containing the key
                ExpectTag(reader, 0x03);
                int bitStringLength = ReadLength(reader);
                reader.ReadByte(); // unused bits

                // SEQUENCE containing modulus and exponent
                ExpectTag(reader, 0x30);
                ReadLength(reader);

                rsaParams.Modulus = ReadInteger(reader);
                rsaParams.Exponent = ReadInteger(reader);

                return rsaParams;
            }
        }

        private static byte[] EncodePkcs8PrivateKey(RSAParameters privateKey)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // PrivateKeyInfo ::= SEQUENCE { version, privateKeyAlgorithm, privateKey }
                EncodeLength(writer, w1 =>
                {
                    EncodeInteger(w1, new byte[] { 0x00 }); // version

                    EncodeLength(w1, w2 =>
                    {
                        EncodeOid(w2, new byte[] { 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01 });
                        w2.Write((byte)0x05); // NULL
                        w2.Write((byte)0x00);
                    }, 0x30);

                    EncodeLength(w1, w2 =>
                    {
                        EncodeLength(w2, w3 =>
                        {
                            EncodeInteger(w3, new byte[] { 0x00 }); // version
                            EncodeInteger(w3, privateKey.Modulus);
                            EncodeInteger(w3, privateKey.Exponent);
                            EncodeInteger(w3, privateKey.D);
                            EncodeInteger(w3, privateKey.P);
                            EncodeInteger(w3, privateKey.Q);
                            EncodeInteger(w3, privateKey.DP);
                            EncodeInteger(w3, privateKey.DQ);
                            EncodeInteger(w3, privateKey.InverseQ);
                        }, 0x30);
                    }, 0x04); // OCTET STRING
                }, 0x30);

                return stream.ToArray();
            }
        }

        private static RSAParameters DecodePkcs8PrivateKey(byte[] pkcs8)
        {
            using (var stream = new MemoryStream(pkcs8))
            using (var reader = new BinaryReader(stream))
            {
                var rsaParams = new RSAParameters();

                // Skip outer SEQUENCE
                ExpectTag(reader, 0x30);
                ReadLength(reader);

                // Skip version
                ExpectTag(reader, 0x02);
                int versionLength = ReadLength(reader);
                reader.ReadByte(); // version value

                // Skip algorithm identifier SEQUENCE
                ExpectTag(reader, 0x30);
                ReadLength(reader);
                ExpectTag(reader, 0x06); // OID
                byte oidLength = reader.ReadByte();
                reader.ReadBytes(oidLength);
                ExpectTag(reader, 0x05); // NULL
                reader.ReadByte();

                // OCTET STRING containing private key
                ExpectTag(reader, 0x04);
                int octetStringLength = ReadLength(reader);

                // RSA private key SEQUENCE
                ExpectTag(reader, 0x30);
                ReadLength(reader);

                // The inner version INTEGER is read and dropped; only the key fields are kept.
                ReadInteger(reader); // version
                rsaParams.Modulus = ReadInteger(reader);
                rsaParams.Exponent = ReadInteger(reader);
                rsaParams.D = ReadInteger(reader);
                rsaParams.P = ReadInteger(reader);
                rsaParams.Q = ReadInteger(reader);
                rsaParams.DP = ReadInteger(reader);
                rsaParams.DQ = ReadInteger(reader);
                rsaParams.InverseQ = ReadInteger(reader);

                return rsaParams;
            }
        }

        private static void EncodeLength(BinaryWriter writer, Action<BinaryWriter> writeContent, byte tag)
        {
            using (var contentStream = new MemoryStream())
            using (var contentWriter = new BinaryWriter(contentStream))
            {
                // Content is built in full before anything reaches the outer writer, because the
                // length prefix depends on its final size.
                writeContent(contentWriter);
                byte[] content = contentStream.ToArray();

                writer.Write(tag);
                EncodeLength(writer, content.Length);
                writer.Write(content);
            }
        }

        private static void EncodeLength(BinaryWriter writer, int length)
        {
            // DER short form uses one byte for lengths 0 to 127. Longer lengths use 0x80 | n
            // followed by n big-endian length bytes.
            if (length < 128)
            {
                writer.Write((byte)length);
            }
            else
            {
                // Example: 270 gives the big-endian bytes 00 00 01 0E. With the zeros trimmed that
                // leaves 01 0E, so the output is 82 01 0E.
                byte[] lengthBytes = BitConverter.GetBytes(length);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(lengthBytes);
                }

                // Remove leading zeros
                byte[] trimmed = lengthBytes.SkipWhile(b => b == 0).ToArray();
                writer.Write((byte)(0x80 | trimmed.Length));
                writer.Write(trimmed);
            }
        }

        private static void EncodeInteger(BinaryWriter writer, byte[] value)
        {
            // Ensure positive number (add 0x00 prefix if MSB is set)
            byte[] padded = value.SkipWhile(b => b == 0).ToArray();
            // An all-zero or empty value is encoded as the single byte 0, since an INTEGER must
            // have at least one content byte.
            if (padded.Length == 0) padded = new byte[] { 0 };
            if ((padded[0] & 0x80) != 0)
            {
                byte[] longer = new byte[padded.Length + 1];
                longer[0] = 0;
                Array.Copy(padded, 0, longer, 1, padded.Length);
                padded = longer;
            }

            writer.Write((byte)0x02); // INTEGER tag
            EncodeLength(writer, padded.Length);
            writer.Write(padded);
        }

        private static void EncodeOid(BinaryWriter writer, byte[] oid)
        {
            writer.Write((byte)0x06); // OID tag
            // The length is written as one byte, which holds only OIDs shorter than 128 bytes. The
            // rsaEncryption OID used here is 9 bytes.
            writer.Write((byte)oid.Length);
            writer.Write(oid);
        }

        private static void ExpectTag(BinaryReader reader, byte expectedTag)
        {
            byte actualTag = reader.ReadByte();
            if (actualTag != expectedTag)
            {
                throw new CryptographicException($"Expected ASN.1 tag 0x{expectedTag:X2} but got 0x{actualTag:X2}");
            }
        }

        private static int ReadLength(BinaryReader reader)
        {
            byte first = reader.ReadByte();
            // With the top bit clear, the byte itself is the length. With it set, the low 7 bits
            // give the number of length bytes that follow.
            if ((first & 0x80) == 0)
            {
                return first;
            }

            int lengthBytes = first & 0x7F;
            byte[] lengthData = reader.ReadBytes(lengthBytes);
            
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(lengthData);
            }

            byte[] fullLength = new byte[4];
            Array.Copy(lengthData, 0, fullLength, 4 - lengthData.Length, lengthData.Length);
            return BitConverter.ToInt32(fullLength, 0);
        }

        private static byte[] ReadInteger(BinaryReader reader)
        {
            ExpectTag(reader, 0x02);
            int length = ReadLength(reader);
            byte[] value = reader.ReadBytes(length);
            
            // Remove leading zero if present (sign bit removal)
            if (value.Length > 1 && value[0] == 0 && (value[1] & 0x80) != 0)
            {
                byte[] trimmed = new byte[value.Length - 1];
                Array.Copy(value, 1, trimmed, 0, trimmed.Length);
                return trimmed;
            }
            
            return value;
        }
    }
}
