using System.Text;

namespace DalveVan.Utility
{
    /// <summary>
    /// Base32 text of binary data (RFC 4648 alphabet A-Z, 2-7), as authenticator apps take secret
    /// keys; with padding the text is filled with '=' to a multiple of 8 characters. Encoding gives
    /// upper-case text either way; case only matters when reading such text back.
    /// </summary>
    public class Base32Url
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
        private readonly bool _usePadding;

        public Base32Url(bool usePadding, bool caseSensitive)
        {
            _usePadding = usePadding;
        }

        public string Encode(byte[] data)
        {
            var result = new StringBuilder((data.Length + 4) / 5 * 8);
            int buffer = 0, bits = 0;
            foreach (var b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    result.Append(Alphabet[(buffer >> bits) & 31]);
                }
            }

            if (bits > 0)
                result.Append(Alphabet[(buffer << (5 - bits)) & 31]);

            while (_usePadding && result.Length % 8 != 0)
                result.Append('=');

            return result.ToString();
        }
    }
}
