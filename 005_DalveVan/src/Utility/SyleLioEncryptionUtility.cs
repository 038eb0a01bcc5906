/*
 * Computes SHA-1/256/384/512 digests and HMAC-SHA1/256/512 codes, with string overloads that
 * encode the text and then call the byte-array versions. The fips flag, which defaults to true,
 * picks the CryptoServiceProvider classes or the ShaHmac256/ShaHmac512 subclasses; false picks
 * SHA*.Create() or the built-in HMAC classes. Both paths give the same digest for the same input.
 * The salted variants append the salt after the UTF-8 text before hashing. Each call creates and
 * disposes its own hash object, so calls share no state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DalveVan.Utility
{
    public static class SyleLioEncryptionUtility
    {

        /// <summary>
        /// Computes HMAC-SHA1 of text under keyBytes and returns a 20-byte result.
        /// </summary>
        public static byte[] CreateHmacsha1Hash(byte[] keyBytes, byte[] text)
        {
            // initialize the keyed hash object
            using (HMACSHA1 myhmacsha1 = new HMACSHA1(keyBytes))
            {
                return myhmacsha1.ComputeHash(text);
            }
        }

        /// <summary>
        /// ASCIIEncoding turns each non-ASCII character into '?', so "é" and "è" give the same
        /// HMAC; the SHA-256/384/512 string overloads use UTF-8 instead.
        /// </summary>
        public static byte[] CreateHmacsha1Hash(byte[] key, string text)
        {
            // encoding the text
            byte[] enText = new ASCIIEncoding().GetBytes(text);

            return CreateHmacsha1Hash(key, enText);
        }

        /// <summary>
        /// fips=true uses ShaHmac256, which is built on SHA256CryptoServiceProvider; false uses
        /// HMACSHA256. Both use a 64-byte block, so for equal key and input the 32-byte results are
        /// identical.
        /// </summary>
        public static byte[] CreateHmacsha256Hash(byte[] keyBytes, byte[] text, bool fips = true)
        {
            if (fips)
            {
                using (ShaHmac256 hmac = new ShaHmac256(keyBytes))
                {
                    return hmac.ComputeHash(text);
                }
            }

            // initialize the keyed hash object
            using (HMACSHA256 hmacsha256 = new HMACSHA256(keyBytes))
            {
                return hmacsha256.ComputeHash(text);
            }
        }

        /// <summary>
        /// Encodes the text as ASCII, like the HMAC-SHA1 string overload, and passes fips through
        /// unchanged.
        /// </summary>
        public static byte[] CreateHmacsha256Hash(byte[] keyBytes, string text, bool fips = true)
        {
            // encoding the text
            byte[] enText = new ASCIIEncoding().GetBytes(text);

            return CreateHmacsha256Hash(keyBytes, enText, fips);
        }

        /// <summary>
        /// Works like the SHA-256 variant, using ShaHmac512 or HMACSHA512, and returns 64 bytes.
        /// </summary>
        public static byte[] CreateHmacsha512Hash(byte[] keyBytes, byte[] text, bool fips = true)
        {
            if (fips)
            {
                using (ShaHmac512 hmac = new ShaHmac512(keyBytes))
                {
                    return hmac.ComputeHash(text);
                }
            }

            // initialize the keyed hash object
            using (HMACSHA512 hmacsha512 = new HMACSHA512(keyBytes))
            {
                return hmacsha512.ComputeHash(text);
            }
        }

        public static byte[] CreateHmacsha512Hash(byte[] keyBytes, string text, bool fips = true)
        {
            // encoding the text
            byte[] enText = new ASCIIEncoding().GetBytes(text);

            return CreateHmacsha512Hash(keyBytes, enText, fips);
        }

        /// <summary>
        /// Encodes the text as ASCII, not UTF-8, and forwards it to the private byte-array
        /// overload, so callers hash with SHA-1 only through this string form.
        /// </summary>
        public static byte[] CreateSha1Hash(string text, bool fips = true)
        {
            // this is one implementation of the abstract class SHA1
            return CreateSha1Hash(new ASCIIEncoding().GetBytes(text), fips);
        }

        /// <summary>
        /// The fips flag only chooses the implementation class; the 32-byte digest is the same
        /// either way.
        /// </summary>
        public static byte[] CreateSha256Hash(byte[] ba, bool fips = true)
        {
            if (fips)
            {
                using (System.Security.Cryptography.SHA256CryptoServiceProvider hashSha256 = new System.Security.Cryptography.SHA256CryptoServiceProvider())
                {
                    return hashSha256.ComputeHash(ba);
                }
            }

            // this is one implementation of the abstract class SHA256
            using (SHA256 sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(ba);
            }
        }

        /// <summary>
        /// Declared as an extension, so "abc".CreateSha256Hash() works; the text is UTF-8 encoded,
        /// and a null text throws from GetBytes.
        /// </summary>
        public static byte[] CreateSha256Hash(this string text, bool fips = true)
        {
            // this is one implementation of the abstract class SHA256
            return CreateSha256Hash(Encoding.UTF8.GetBytes(text), fips);
        }

        public static byte[] CreateSha384Hash(byte[] ba, bool fips = true)
        {
            if (fips)
            {
                using (SHA384CryptoServiceProvider hashSha384 = new SHA384CryptoServiceProvider())
                {
                    return hashSha384.ComputeHash(ba);
                }
            }

            // this is one implementation of the abstract class SHA384
            using (SHA384 sha384 = SHA384.Create())
            {
                return sha384.ComputeHash(ba);
            }
        }

        public static byte[] CreateSha384Hash(this string text, bool fips = true)
        {
            // this is one implementation of the abstract class SHA384
            return CreateSha384Hash(Encoding.UTF8.GetBytes(text), fips);
        }

        public static byte[] CreateSha512Hash(this string text, bool fips = true)
        {
            // this is one implementation of the abstract class SHA512
            return CreateSha512Hash(Encoding.UTF8.GetBytes(text), fips);
        }

        public static byte[] CreateSha512Hash(byte[] ba, bool fips = true)
        {
            if (fips)
            {
                using (SHA512CryptoServiceProvider hashSha512 = new SHA512CryptoServiceProvider())
                {
                    return hashSha512.ComputeHash(ba);
                }
            }

            // this is one implementation of the abstract class SHA512
            using (SHA512 sha512 = SHA512.Create())
            {
                return sha512.ComputeHash(ba);
            }
        }

        /// <summary>
        /// Hashes the UTF-8 text followed by the salt, so the same text with different salts gives
        /// unrelated digests.
        /// </summary>
        public static byte[] CreateSsha256Hash(this string text, byte[] hashSalt, bool fips = true)
        {
            byte[] sourceBytes = Encoding.UTF8.GetBytes(text);
            byte[] plainTextWithSaltBytes =
                new byte[sourceBytes.Length + hashSalt.Length];
            Buffer.BlockCopy(sourceBytes, 0, plainTextWithSaltBytes, 0, sourceBytes.Length);
            // The salt goes after the text. For "ab" and a 16-byte salt, the buffer is 18 bytes,
            // with the text at 0-1 and the salt at 2-17. A null salt throws when its Length is
            // read, and an empty salt gives the plain CreateSha256Hash result.
            Buffer.BlockCopy(hashSalt, 0, plainTextWithSaltBytes, sourceBytes.Length, hashSalt.Length);

            return CreateSha256Hash(plainTextWithSaltBytes, fips);
        }

        /// <summary>
        /// Uses the same text-then-salt layout as CreateSsha256Hash, with a 48-byte SHA-384 digest.
        /// </summary>
        public static byte[] CreateSsha384Hash(this string text, byte[] hashSalt, bool fips = true)
        {
            byte[] sourceBytes = Encoding.UTF8.GetBytes(text);
            byte[] plainTextWithSaltBytes =
                new byte[sourceBytes.Length + hashSalt.Length];
            Buffer.BlockCopy(sourceBytes, 0, plainTextWithSaltBytes, 0, sourceBytes.Length);
            Buffer.BlockCopy(hashSalt, 0, plainTextWithSaltBytes, sourceBytes.Length, hashSalt.Length);

            return CreateSha384Hash(plainTextWithSaltBytes, fips);
        }

        /// <summary>
        /// Uses the same text-then-salt layout, with a 64-byte SHA-512 digest.
        /// </summary>
        public static byte[] CreateSsha512Hash(this string text, byte[] hashSalt, bool fips = true)
        {
            byte[] sourceBytes = Encoding.UTF8.GetBytes(text);
            byte[] plainTextWithSaltBytes =
                new byte[sourceBytes.Length + hashSalt.Length];
            Buffer.BlockCopy(sourceBytes, 0, plainTextWithSaltBytes, 0, sourceBytes.Length);
            Buffer.BlockCopy(hashSalt, 0, plainTextWithSaltBytes, sourceBytes.Length, hashSalt.Length);

            return CreateSha512Hash(plainTextWithSaltBytes, fips);
        }

        /// <summary>
        /// Being private, this is reached only through the string overload; the flag picks
        /// SHA1CryptoServiceProvider or SHA1.Create().
        /// </summary>
        private static byte[] CreateSha1Hash(byte[] ba, bool fips = true)
        {
            if (fips)
            {
                using (System.Security.Cryptography.SHA1CryptoServiceProvider hashSha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider())
                {
                    return hashSha1.ComputeHash(ba);
                }
            }

            // this is one implementation of the abstract class SHA1
            using (SHA1 sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(ba);
            }
        }

    }

    /// <summary>
    /// HMAC using the SHA-256 crypto service provider.
    /// </summary>
    public class ShaHmac256 : HMAC
    {
        /// <summary>
        /// HashName makes the HMAC base build its inner hash from the named provider.
        /// BlockSizeValue must be set before Key, because the Key setter pads the key to that block
        /// and first hashes any key longer than 64 bytes. Key receives a clone, so later changes to
        /// the caller's array don't alter it.
        /// </summary>
        public ShaHmac256(byte[] key)
        {
            HashName = "System.Security.Cryptography.SHA256CryptoServiceProvider";
            HashSizeValue = 256; //Size in bits.
            BlockSizeValue = 64; //Block size in bytes
            Initialize();

            // Key is always byte stream.
            Key = (byte[])key.Clone();
        }
    }
    /// <summary>
    /// HMAC using the SHA-512 crypto service provider.
    /// </summary>
    public class ShaHmac512 : HMAC
    {
        /// <summary>
        /// Uses the same setup with SHA-512's 128-byte block, so keys longer than 128 bytes are
        /// hashed before use.
        /// </summary>
        public ShaHmac512(byte[] key)
        {
            HashName = "System.Security.Cryptography.SHA512CryptoServiceProvider";
            HashSizeValue = 512; //Size in bits.
            BlockSizeValue = 128; //Block size in bytes
            Initialize();

            // Key is always byte stream.
            Key = (byte[])key.Clone();
        }
    }

}
