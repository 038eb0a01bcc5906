using System;
using System.Security.Cryptography;
using DalveVan.Extensions;

namespace DalveVan.Crypto
{
    /// <summary>
    /// This class generates random numbers using the superior cryptograph RNG
    /// </summary>
    public class RandomNumbers
    {
        /// <summary>
        /// Generate a random value of szRandom bytes and return a string that is 2*szRandom characters long
        /// </summary>
        /// <param name="szRandom">Random number size in bytes.</param>
        /// <returns>Random value as a string</returns>
        public static String GenRandomValue(int szRandom)
        {
            byte[] mRandom = new byte[szRandom];
            RandomNumberGenerator.Create().GetBytes(mRandom);
            // Each byte gives two hex characters, so Substring keeps the whole value; the result
            // is upper case.
            return mRandom.ToHex().Substring(0, szRandom * 2).ToUpper();
        }

        /// <summary>
        /// Generate a random value of szRandom bytes
        /// </summary>
        /// <param name="szRandom">Random number size in bytes.</param>
        /// <returns>Random value as a binary string "raw data"</returns>
        public static byte[] GenRandomValueBinary(int szRandom)
        {
            var mRandom = new byte[szRandom];
            RandomNumberGenerator.Create().GetBytes(mRandom);
            return mRandom;
        }


        /// <summary>
        /// Generate a random value of szRandom bytes, with only printable characters - 
        /// characters between A0-F9 * 2
        /// </summary>
        /// <param name="szRandom">Random number size in bytes.</param>
        /// <returns>Random value as a string</returns>
        public static String GenPrintableRandomValue(int szRandom)
        {

            byte[] mRandom = new byte[szRandom];
            // The buffer holds printable ASCII bytes from 32 to 126, but the returned string is
            // their hex, not the characters themselves.
            if (MyCryptGenRandom((uint)szRandom, ref mRandom))
            {
                return mRandom.ToHex().Substring(0, szRandom * 2).ToUpper();
            }
            return String.Empty;
        }

        /// <summary>
        /// Generate a random value of szRandom bytes, with only letter and digits
        /// characters between 0-9, A-Z and a-z
        /// </summary>
        /// <param name="szRandom">Random number size in bytes.</param>
        /// <returns>Random value as a string</returns>
        public static String GenLettersAndDigitsRandomValue(int szRandom)
        {
            var mRandom = new byte[szRandom];
            // As above, the returned string is the hex of letter-and-digit bytes, twice szRandom
            // characters long.
            return MyCryptGenRandomLetterAndDigits((uint)szRandom, ref mRandom) ? mRandom.ToHex().Substring(0, szRandom * 2).ToUpper() : String.Empty;
        }


        /// <summary>
        /// Use random byte and ignore all non-printable characters
        /// </summary>
        /// <param name="nbBytes">Size of random number in byte</param>
        /// <param name="pbBuffer">Buffer where the number will be stored</param>
        /// <returns>True</returns>
        private static Boolean MyCryptGenRandom(uint nbBytes, ref byte[] pbBuffer)
        {
            int counter = 0;
            var tmpBuffer = new byte[1];
            // This rejection sampling keeps the accepted bytes uniform over the allowed set, at
            // the cost of an unbounded number of draws.
            while (counter < nbBytes)
            {
                var rng = new RNGCryptoServiceProvider();
                rng.GetBytes(tmpBuffer);
                if (tmpBuffer[0] >= 32 && tmpBuffer[0] <= 126)
                {
                    pbBuffer[counter] = tmpBuffer[0];
                    counter++;
                }
            }

            return true;
        }

        /// <summary>
        /// Use random byte and ignore all characters that aren't letters or digits
        /// </summary>
        /// <param name="nbBytes">Size of random number in byte</param>
        /// <param name="pbBuffer">Buffer where the number will be stored</param>
        /// <returns>True</returns>
        private static Boolean MyCryptGenRandomLetterAndDigits(uint nbBytes, ref byte[] pbBuffer)
        {
            int counter = 0;
            var tmpBuffer = new byte[1];
            while (counter < nbBytes)
            {
                var rng = new RNGCryptoServiceProvider();
                rng.GetBytes(tmpBuffer);
                var val = (char)tmpBuffer[0];
                // Casting a byte to char also lets Latin-1 letters from 192 up through, and the
                // range check below then limits the result to bytes 48 to 122.
                if (!Char.IsLetterOrDigit(val))
                {
                    continue;
                }

                // Bytes 48 to 122 that pass IsLetterOrDigit are exactly 0-9, A-Z and a-z.
                if (tmpBuffer[0] >= 48 && tmpBuffer[0] <= 122)
                {
                    pbBuffer[counter] = tmpBuffer[0];
                    counter++;
                }
            }

            return true;
        }
    }
}
