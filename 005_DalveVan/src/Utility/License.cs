/*
 * Defines the JSON shapes of license data, with a generic base that converts a type to and from
 * JSON text through Newtonsoft.Json. A root record groups product limits, customer details and
 * licensing terms, and a separate record holds the options used when new license codes are issued.
 * The product record also reports whether a named component or platform appears in its lists,
 * ignoring case.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalveVan.Utility
{
    /// <summary>
    /// T is meant to be the deriving type itself, so FromJson returns that type; ToJson passes
    /// `this`, so Newtonsoft serializes the runtime object, including every property of the derived
    /// class.
    /// </summary>
    public class JsonObject<T>
    {
        public static T FromJson(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Expects a JSON array at the top level; each element is deserialized as T.
        /// </summary>
        public static List<T> ListFromJson(string json)
        {
            return JsonConvert.DeserializeObject<List<T>>(json);
        }

        public string ToJson(Formatting formatting = Formatting.None)
        {
            return JsonConvert.SerializeObject(this, formatting: formatting);
        }
    }

    /// <summary>
    /// Any of the three sections is null after deserialization when the JSON omits it, so readers
    /// check each one before use.
    /// </summary>
    public class LicenseUserData : JsonObject<LicenseUserData>
    {
        public Product Product { get; set; }
        public Company Company { get; set; }
        public Licensing Licensing { get; set; }
    }

    public class Product
    {
        /// <summary>
        /// This is the only constructor, so Newtonsoft fills its four values from JSON members with
        /// matching parameter names. Name, Edition, Version, PlatformList and ValidHostnameList
        /// stay null until they are set.
        /// </summary>
        public Product(int maxTokens, int maxUsers, bool multiTenantInstall, string[] componentList)
        {
            MaxTokens = maxTokens;
            MaxUsers = maxUsers;
            MultiTenantInstall = multiTenantInstall;
            ComponentList = componentList;
        }

        public string Name { get; set; }
        public string Edition { get; set; }
        public string Version { get; set; }
        public int MaxTokens { get; set; }
        public int MaxUsers { get; set; }
        public bool MultiTenantInstall { get; set; }
        public string[] ComponentList { get; set; }
        public string[] PlatformList { get; set; }
        public string[] ValidHostnameList { get; set; }

        /// <summary>
        /// Returns false for a null or empty list or an empty name; otherwise it compares with
        /// ordinal case-insensitive rules, so "radius" matches "Radius".
        /// </summary>
        public bool HasComponent(string componentName)
        {
            if (ComponentList == null || ComponentList.Length == 0 || string.IsNullOrEmpty(componentName))
                return false;
            return Array.Exists(ComponentList, c => c.Equals(componentName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Follows the same rules as HasComponent, applied to PlatformList.
        /// </summary>
        public bool HasPlatform(string platformName)
        {
            if (PlatformList == null || PlatformList.Length == 0 || string.IsNullOrEmpty(platformName))
                return false;
            return Array.Exists(PlatformList, p => p.Equals(platformName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class Company
    {
        public string Name { get; set; }
        public string Contact { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zipcode { get; set; }
        public string SiteIdentifier { get; set; }
    }

    public class Licensing
    {
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// Null means the license never expires; the signed-package path then sets the expiry to
        /// DateTime.MaxValue.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        public string LicenseKey { get; set; }
        public bool BypassHostNameValidation { get; set; }
        public bool IsEvaluation { get; set; }
        public short MaxUsageDays { get; set; }
    }

    /// <summary>
    /// Read by the license generator; a null date or a zero count leaves the generator's own value
    /// in place.
    /// </summary>
    public class LicenseCreationSettings
    {
        public DateTime? DateExpires { get; set; }
        public int MaxUsers { get; set; }
        public short MaxUsageDays { get; set; }
        public bool BypassHostNameValidation { get; set; }
        public bool IsEvaluationLicense { get; set; }
    }
}
