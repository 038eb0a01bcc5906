using System.Security.Cryptography;
using System.Text;

namespace DalveVan.Crypto
{
    /// <summary>
    /// 005's name for 001's EncryptionTools (AES with password derivation), plus CreateSignature.
    /// </summary>
    public class EncryptionTools : ConfigurationManagementLib.EncryptionTools
    {
        /// <summary>
        /// SHA-256 of the UTF-8 text as lower-case hex, safe to put in a URL or compare as text.
        /// </summary>
        public static string CreateSignature(string data)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(data));
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
