/*
 * Builds NameID strings for SAML assertions. A persistent NameID is a SHA-256 hash of the partner
 * ID, the partner user ID, the SP entity ID and a configured salt, encoded as URL-safe Base64, so
 * the same inputs always give the same value. Transient NameIDs carry a _transient_ prefix and are
 * either random or derived from a session index. No state is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DalveVan.Configuration;

namespace DalveVan.Utility
{
    public static class SamlNameIdGenerator
    {
        public static string GeneratePersistentNameId(int partnerId, int partnerUserId, string spEntityId)
        {
            if (string.IsNullOrEmpty(spEntityId))
            {
                throw new ArgumentNullException(nameof(spEntityId), "SP Entity ID is required for persistent NameID generation");
            }

            // Salt lookup falls back from the NameID-specific secret to the system salt and then
            // to a fixed string. Changing whichever salt is in effect changes every persistent
            // NameID derived from it.
            var salt = SyleLioConfiguration.GetAppSecrets("Saml.PersistentNameIdSalt");
            if (string.IsNullOrEmpty(salt))
            {
                salt = SyleLioConfiguration.GetAppSecrets("System.Salt");
            }
            if (string.IsNullOrEmpty(salt))
            {
                salt = "PelreZa-Default-NameId-Salt-2025";
            }

            // For example, partner 3, user 42 and SP "sp1" give "3|42|sp1|" followed by the salt.
            var combined = $"{partnerId}|{partnerUserId}|{spEntityId}|{salt}";

            using (var sha256 = SHA256.Create())
            {
                var hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(combined));
                // The 32 hash bytes become 44 Base64 characters ending in one '=' pad, and the
                // trim leaves a 43-character value.
                return Convert.ToBase64String(hashBytes)
                    .Replace("+", "-")
                    .Replace("/", "_")
                    .TrimEnd('=');
            }
        }

        public static string GenerateTransientNameId()
        {
            // The N format gives 32 hex digits with no dashes, so the result is always 43
            // characters.
            return $"_transient_{Guid.NewGuid():N}";
        }

        public static string GenerateTransientNameIdFromSession(string sessionIndex)
        {
            if (string.IsNullOrEmpty(sessionIndex))
            {
                return GenerateTransientNameId();
            }

            // An index with the _session_ prefix maps directly, so _session_abc becomes
            // _transient_abc. Replace swaps every occurrence of the text, not only the prefix.
            if (sessionIndex.StartsWith("_session_"))
            {
                return sessionIndex.Replace("_session_", "_transient_");
            }

            using (var sha256 = SHA256.Create())
            {
                var hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(sessionIndex));
                // Only the first 16 of the 32 hash bytes are encoded. That gives 24 Base64
                // characters with two '=' pads, which the trim cuts to 22.
                var shortHash = Convert.ToBase64String(hashBytes, 0, 16)
                    .Replace("+", "-")
                    .Replace("/", "_")
                    .TrimEnd('=');
                return $"_transient_{shortHash}";
            }
        }
    }
}
