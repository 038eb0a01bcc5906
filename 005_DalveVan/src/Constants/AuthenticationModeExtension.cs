/*
 * Maps each AuthenticationMode to a one-letter code and back, using one two-entry dictionary as
 * the table for both directions.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalveVan.Constants
{
    public static class AuthenticationModeExtension
    {
        private static readonly Dictionary<AuthenticationMode, string> modes = new Dictionary<AuthenticationMode, string>
        {
            {AuthenticationMode.Primary, "P"},
            {AuthenticationMode.SecondFactorOnly, "S"}
        };

        /// <summary>
        /// Reverse lookup: "S" gives SecondFactorOnly. An unmatched code such as "X", or null,
        /// yields the Key of a default KeyValuePair, which is the enum's zero value.
        /// </summary>
        public static AuthenticationMode Find(string code)
        {
            return modes.DefaultIfEmpty(modes.First()).SingleOrDefault(mode => mode.Value == code).Key;
        }

        /// <summary>
        /// Returns "P" or "S", or null for a mode not in the table.
        /// </summary>
        public static string Code(this AuthenticationMode authenticationMode)
        {
            return modes.DefaultIfEmpty(modes.First()).SingleOrDefault(mode => mode.Key == authenticationMode).Value;
        }
    }
}
