/*
 * Turns client registration metadata JSON in the shape of RFC 7591 into an OidcClientMetadata
 * object. Parse rejects blank input, JSON that will not parse, and any top-level value other than
 * an object. It then reads a fixed set of property names through three helpers. These map missing,
 * null and blank values to null or an empty list, trim strings and drop duplicate list entries.
 * Properties outside that set are never read, so unknown fields are ignored without error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalveVan.Utility
{
    /// <summary>
    /// Parsed OIDC Dynamic Client Registration metadata (RFC 7591) used to import OIDC clients.
    /// </summary>
    public class OidcClientMetadata
    {
        public string ClientId { get; set; }

        public string ClientName { get; set; }

        /// <summary>
        /// List properties start as empty lists, and Parse replaces them with helper results that
        /// are never null either, so callers can enumerate them without null checks.
        /// </summary>
        public IList<string> RedirectUris { get; set; } = new List<string>();

        public IList<string> PostLogoutRedirectUris { get; set; } = new List<string>();

        public string BackchannelLogoutUri { get; set; }

        public string FrontchannelLogoutUri { get; set; }

        /// <summary>
        /// The OAuth <c>token_endpoint_auth_method</c> from the incoming metadata.
        /// </summary>
        public string TokenEndpointAuthMethod { get; set; }

        /// <summary>
        /// True when the metadata declares this client as a public client (RFC 7591 §2,
        /// <c>token_endpoint_auth_method = "none"</c>).
        /// </summary>
        public bool IsPublicClient =>
            !string.IsNullOrWhiteSpace(TokenEndpointAuthMethod) &&
            TokenEndpointAuthMethod.Trim().Equals("none", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Filled from grant_types with the same rules as the URI lists: array or single string,
        /// trimmed, blanks and duplicates dropped.
        /// </summary>
        public IList<string> GrantTypes { get; set; } = new List<string>();

        /// <summary>
        /// Scopes from the metadata, normalized to a list.
        /// </summary>
        public IList<string> Scopes { get; set; } = new List<string>();
    }

    /// <summary>
    /// Parses OIDC Dynamic Client Registration metadata (RFC 7591) into an
    /// <see cref="OidcClientMetadata"/>. Tolerate unknown fields.
    /// </summary>
    public static class OidcClientMetadataImporter
    {
        /// <summary>
        /// Scope strings are split on these characters. The space used by OAuth is accepted, and so
        /// are commas, tabs and line breaks, so "openid,profile" and "openid profile" give the same
        /// two scopes.
        /// </summary>
        private static readonly char[] ScopeSeparators = new[] { ' ', ',', '\t', '\r', '\n' };

        public static OidcClientMetadata Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException("Client metadata JSON is empty.", nameof(json));
            }

            JToken token;
            try
            {
                // JToken.Parse accepts any JSON value, so arrays and scalars get through here and
                // are rejected by the object check below.
                token = JToken.Parse(json);
            }
            catch (JsonException ex)
            {
                // Json.NET parse errors derive from JsonException. They are rethrown as
                // FormatException with the original kept as the inner exception, so callers can
                // separate bad syntax from the ArgumentException cases.
                throw new FormatException("Client metadata is not valid JSON.", ex);
            }

            var obj = token as JObject;
            if (obj == null)
            {
                throw new ArgumentException("Client metadata JSON must be a JSON object.", nameof(json));
            }

            return new OidcClientMetadata
            {
                ClientId = GetString(obj, "client_id"),
                ClientName = GetString(obj, "client_name"),
                TokenEndpointAuthMethod = GetString(obj, "token_endpoint_auth_method"),
                RedirectUris = GetStringList(obj, "redirect_uris"),
                PostLogoutRedirectUris = GetStringList(obj, "post_logout_redirect_uris"),
                BackchannelLogoutUri = GetString(obj, "backchannel_logout_uri"),
                FrontchannelLogoutUri = GetString(obj, "frontchannel_logout_uri"),
                GrantTypes = GetStringList(obj, "grant_types"),
                Scopes = GetScopes(obj, "scope")
            };
        }

        private static string GetString(JObject obj, string propertyName)
        {
            var prop = obj[propertyName];
            if (prop == null || prop.Type == JTokenType.Null)
            {
                return null;
            }

            // Non-string values are kept as their JSON text, so a numeric client_id of 42 becomes
            // "42" instead of being dropped.
            var value = prop.Type == JTokenType.String ? prop.Value<string>() : prop.ToString();
            // Blank text becomes null rather than an empty string, so callers check for null only;
            // "  app  " becomes "app".
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        private static IList<string> GetStringList(JObject obj, string propertyName)
        {
            var result = new List<string>();
            var prop = obj[propertyName];
            if (prop == null || prop.Type == JTokenType.Null)
            {
                return result;
            }

            // Arrays give one entry per non-blank item. A bare string is accepted as a one-item
            // list, and any other type, such as a number or object, gives an empty list.
            if (prop is JArray arr)
            {
                foreach (var item in arr)
                {
                    if (item == null || item.Type == JTokenType.Null)
                    {
                        continue;
                    }

                    var value = item.Value<string>();
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        result.Add(value.Trim());
                    }
                }
            }
            else if (prop.Type == JTokenType.String)
            {
                var value = prop.Value<string>();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    result.Add(value.Trim());
                }
            }

            return result.Distinct(StringComparer.Ordinal).ToList();
        }

        private static IList<string> GetScopes(JObject obj, string propertyName)
        {
            var prop = obj[propertyName];
            if (prop == null || prop.Type == JTokenType.Null)
            {
                return new List<string>();
            }

            // An array-valued scope goes through the list helper, which trims each item whole and
            // does not split it on separators.
            if (prop is JArray)
            {
                return GetStringList(obj, propertyName);
            }

            var value = prop.Value<string>();
            if (string.IsNullOrWhiteSpace(value))
            {
                return new List<string>();
            }

            // Entries are split but not trimmed again. Since the separators include the common
            // whitespace, "openid  profile,openid" still gives ["openid", "profile"], and
            // RemoveEmptyEntries drops the gaps.
            return value.Split(ScopeSeparators, StringSplitOptions.RemoveEmptyEntries)
                        .Distinct(StringComparer.Ordinal)
                        .ToList();
        }
    }
}
