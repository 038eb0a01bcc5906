using System;
using System.Text;

namespace DalveVan.Extensions
{
    /// <summary>
    /// byte extentions - changes byte to different types.
    /// </summary>
    public static class ByteExtensions
    {
        /// <summary>
        /// Reverses the specified byte array.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// byte array
        /// </returns>
        public static byte[] Reverse(this byte[] data)
        {
            // Returns a new array and leaves the input unchanged; a null input throws.
            int count = data.Length;
            byte[] reversed = new byte[count];
            for (int i = 0; i < count; ++i)
            {
                reversed[count - 1 - i] = data[i];
            }

            return reversed;
        }

        /// <summary>
        /// convert a byte array to a base64 URL encoded string.
        /// </summary>
        public static string ToBase64ForUrl(this byte[] input)
        {
            // Padding is stripped and '+' '/' become '-' '_', so the text is URL safe;
            // FromBase64ForUrl restores the padding.
            StringBuilder sb = new StringBuilder(Convert.ToBase64String(input).TrimEnd('='));
            return sb.Replace('+', '-').Replace('/', '_').ToString();
        }

        /// <summary>
        /// Returns a hex string
        /// </summary>
        /// <param name="data">The byte data to convert to hex</param>
        /// <returns>A hex string</returns>
        public static string ToHex(this byte[] data)
        {
            string sData = string.Empty;
            // An empty array gives an empty string; a null array throws.
            if (data.Length == 0)
            {
                return sData;
            }

            foreach (byte b in data)
            {
                // Each byte becomes two lower-case hex digits, e.g. 0x0A gives "0a", so the result
                // is twice the array length.
                sData += Convert.ToString(b, 16).PadLeft(2, '0');
            }

            return sData;
        }
    }
}
