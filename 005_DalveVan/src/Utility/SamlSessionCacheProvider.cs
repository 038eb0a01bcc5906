/*
 * Chooses the SAML session cache implementation once, from the SamlCache.Provider app setting, and
 * hands out that single instance. The value SqlServer, in any letter case, selects a SQL Server
 * cache built with the configured expirations. Any other value, or no setting at all, selects an
 * in-memory wrapper after the expirations are pushed into the static cache. Reset discards the
 * choice so the next access reads configuration again, and SetInstance replaces the choice
 * outright.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using DalveVan.Utility;

namespace DalveVan.Utility
{
    public static class SamlSessionCacheProvider
    {
        /// <summary>
        /// Written only under _lock. The _initialized flag, not a null check, marks the choice as
        /// made, so a null passed to SetInstance is returned as is and not rebuilt.
        /// </summary>
        private static ISamlSessionCache _instance;
        private static readonly object _lock = new object();
        private static bool _initialized;

        public const string ProviderConfigKey = "SamlCache.Provider";
        public const string RequestIdExpirationConfigKey = "SamlCache.RequestIdExpirationMinutes";
        public const string SessionExpirationConfigKey = "SamlCache.SessionExpirationHours";

        public const string InMemoryProvider = "InMemory";
        public const string SqlServerProvider = "SqlServer";

        /// <summary>
        /// The outer test skips the lock once set up, and the inner test stops two first callers
        /// from both building an instance.
        /// </summary>
        public static ISamlSessionCache Instance
        {
            get
            {
                if (!_initialized)
                {
                    lock (_lock)
                    {
                        if (!_initialized)
                        {
                            _instance = CreateCacheInstance();
                            _initialized = true;
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Reads the setting afresh on each call, so after a configuration change it can differ
        /// from the provider the cached Instance was built with.
        /// </summary>
        public static string CurrentProviderName
        {
            get
            {
                var provider = ConfigurationManager.AppSettings[ProviderConfigKey];
                if (string.IsNullOrEmpty(provider))
                {
                    return InMemoryProvider;
                }
                if (provider.Equals(SqlServerProvider, StringComparison.OrdinalIgnoreCase))
                {
                    return SqlServerProvider;
                }
                return InMemoryProvider;
            }
        }

        private static ISamlSessionCache CreateCacheInstance()
        {
            var providerConfig = ConfigurationManager.AppSettings[ProviderConfigKey];
            // Invalid, zero or negative settings fall back to 5 minutes and 8 hours, so "0" or
            // "abc" gives 5.
            int requestIdExpirationMinutes = GetConfigInt(RequestIdExpirationConfigKey, 5);
            int sessionExpirationHours = GetConfigInt(SessionExpirationConfigKey, 8);

            Log($"SamlSessionCacheProvider: Initializing cache. Provider={providerConfig ?? "(default)"}, " +
                $"RequestIdExpiration={requestIdExpirationMinutes}min, " +
                $"SessionExpiration={sessionExpirationHours}hrs");

            if (!string.IsNullOrEmpty(providerConfig) &&
                providerConfig.Equals(SqlServerProvider, StringComparison.OrdinalIgnoreCase))
            {
                Log("SamlSessionCacheProvider: Using SQL Server cache");
                var sqlCache = new SqlServerSamlSessionCache(
                    requestIdExpirationMinutes,
                    sessionExpirationHours);
                sqlCache.LogAction = Log;
                return sqlCache;
            }
            else
            {
                Log("SamlSessionCacheProvider: Using in-memory cache");
                // These settings go into the static cache's shared fields, so they apply to every
                // caller of SamlRequestIdCache, not just this wrapper.
                SamlRequestIdCache.CacheExpiration = TimeSpan.FromMinutes(requestIdExpirationMinutes);
                SamlRequestIdCache.SessionExpiration = TimeSpan.FromHours(sessionExpirationHours);
                return new InMemorySamlSessionCacheWrapper();
            }
        }

        /// <summary>
        /// Returns the setting only when it parses as an int above zero. Missing, empty,
        /// non-numeric or non-positive values give defaultValue.
        /// </summary>
        private static int GetConfigInt(string key, int defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            if (int.TryParse(value, out int result) && result > 0)
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// The next Instance access re-reads configuration. The in-memory request IDs, sessions and
        /// expiration settings are cleared as well, while a SQL Server cache receives no call here.
        /// </summary>
        public static void Reset()
        {
            lock (_lock)
            {
                _instance = null;
                _initialized = false;
                SamlRequestIdCache.Reset();
            }
        }

        /// <summary>
        /// Marks the choice as made, so Instance returns the given cache without reading
        /// configuration.
        /// </summary>
        public static void SetInstance(ISamlSessionCache cache)
        {
            lock (_lock)
            {
                _instance = cache;
                _initialized = true;
            }
        }

        private static void Log(string message)
        {
            try { }
            catch { }
        }
    }

    /// <summary>
    /// Forwards each call unchanged to the static SamlRequestIdCache, so every wrapper instance
    /// shares one set of data.
    /// </summary>
    internal class InMemorySamlSessionCacheWrapper : ISamlSessionCache
    {
        public bool TryAddRequestId(string requestId)
        {
            return SamlRequestIdCache.TryAddRequestId(requestId);
        }

        public bool ContainsRequestId(string requestId)
        {
            return SamlRequestIdCache.ContainsRequestId(requestId);
        }

        public bool AddSession(SamlSessionInfo sessionInfo)
        {
            return SamlRequestIdCache.AddSession(sessionInfo);
        }

        public SamlSessionInfo GetSession(string sessionIndex)
        {
            return SamlRequestIdCache.GetSession(sessionIndex);
        }

        public bool RemoveSession(string sessionIndex)
        {
            return SamlRequestIdCache.RemoveSession(sessionIndex);
        }

        public List<SamlSessionInfo> GetSessionsByUser(string userId)
        {
            return SamlRequestIdCache.GetSessionsByUser(userId);
        }

        public int RemoveSessionsByUser(string userId)
        {
            return SamlRequestIdCache.RemoveSessionsByUser(userId);
        }

        public int ForceCleanup()
        {
            return SamlRequestIdCache.ForceCleanup();
        }
    }
}
