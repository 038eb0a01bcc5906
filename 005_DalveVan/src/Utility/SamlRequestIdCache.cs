/*
 * Keeps two in-process stores that all callers share through static fields. One maps each seen
 * request ID to the time it was accepted and refuses a repeat within the expiration window. The
 * other maps SAML sessions by session index and has two secondary indexes, from user ID and from
 * SP entity ID, to sets of session indexes; adding and removing a session keep all three maps in
 * step. Expired entries go lazily: reads drop expired sessions they meet, and writes trigger a
 * sweep at most once per cleanup interval. Messages go to an optional callback whose exceptions
 * are swallowed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DalveVan.Utility
{
    /// <summary>
    /// Session record held by the cache. AddSession fills in ExpiresAt and CreatedAt when they are
    /// left at their default values.
    /// </summary>
    public class SamlSessionInfo
    {
        public string SessionIndex { get; set; }
        public string UserId { get; set; }
        public int? PartnerUserId { get; set; }
        public int? PartnerId { get; set; }
        public string SpEntityId { get; set; }
        public string NameId { get; set; }
        public string NameIdFormat { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime ExpiresAt { get; set; }
        public string SpLogoutUrl { get; set; }
        public string AuthnRequestId { get; set; }
        /// <summary>
        /// Compares raw ticks against DateTime.UtcNow, so ExpiresAt is expected to be in UTC.
        /// </summary>
        public bool IsExpired => DateTime.UtcNow > ExpiresAt;
    }

    public static class SamlRequestIdCache
    {
        /// <summary>
        /// Optional sink for diagnostic messages. Log ignores a null value and any exception the
        /// sink throws.
        /// </summary>
        public static Action<string> LogAction { get; set; }

        /// <summary>
        /// Maps a request ID to the UTC time it was first accepted, or re-accepted after expiring.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> _requestIds = new ConcurrentDictionary<string, DateTime>();
        private static TimeSpan _requestIdExpiration = TimeSpan.FromMinutes(5);
        private static readonly ConcurrentDictionary<string, SamlSessionInfo> _sessions = new ConcurrentDictionary<string, SamlSessionInfo>();
        /// <summary>
        /// Maps a user ID to the set of its session indexes. The keys form the set, and each value
        /// is always 0.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, byte>> _userSessions = new ConcurrentDictionary<string, ConcurrentDictionary<string, byte>>();
        /// <summary>
        /// Maps an SP entity ID to the set of its session indexes, stored the same way as the user
        /// sets.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, byte>> _spSessions = new ConcurrentDictionary<string, ConcurrentDictionary<string, byte>>();
        private static TimeSpan _sessionExpiration = TimeSpan.FromHours(8);
        private static readonly TimeSpan _cleanupInterval = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Starts at type load, so the first sweep runs no earlier than one cleanup interval after
        /// the class is first used.
        /// </summary>
        private static DateTime _lastCleanup = DateTime.UtcNow;
        private static readonly object _cleanupLock = new object();

        public static TimeSpan CacheExpiration
        {
            get { return _requestIdExpiration; }
            set { _requestIdExpiration = value; }
        }

        /// <summary>
        /// Returns true when the ID may be accepted, meaning it is new or its earlier use is older
        /// than the expiration. Returns false when the same ID was seen within the window. With the
        /// 5-minute default, an ID seen at 10:00 is refused at 10:03 and accepted again at 10:06.
        /// </summary>
        public static bool TryAddRequestId(string requestId)
        {
            if (string.IsNullOrEmpty(requestId))
            {
                Log("SamlRequestIdCache: WARNING - Request has no ID, cannot track for replay");
                // A missing ID cannot be tracked, so null or empty input always returns true.
                return true;
            }

            CleanupIfNeeded();

            var now = DateTime.UtcNow;
            // TryAdd is atomic, so when two calls race with the same new ID only one of them
            // returns true here.
            if (_requestIds.TryAdd(requestId, now))
            {
                Log($"SamlRequestIdCache: New request ID tracked: {requestId}");
                return true;
            }

            if (_requestIds.TryGetValue(requestId, out var existingTime))
            {
                if (now - existingTime > _requestIdExpiration)
                {
                    // Restarts the window from now, so the reused ID is refused again for the next
                    // full expiration period.
                    _requestIds[requestId] = now;
                    Log($"SamlRequestIdCache: Request ID was expired, allowing: {requestId}");
                    return true;
                }
            }

            Log($"SamlRequestIdCache: REPLAY ATTACK DETECTED! Request ID already used: {requestId}");
            return false;
        }

        /// <summary>
        /// Checks without recording the ID. An entry older than the expiration counts as absent
        /// even before a sweep removes it.
        /// </summary>
        public static bool ContainsRequestId(string requestId)
        {
            if (string.IsNullOrEmpty(requestId)) return false;

            if (_requestIds.TryGetValue(requestId, out var timestamp))
            {
                return DateTime.UtcNow - timestamp <= _requestIdExpiration;
            }
            return false;
        }

        /// <summary>
        /// Counts only entries still inside the window, while TotalCount also includes expired
        /// entries not yet swept.
        /// </summary>
        public static int ActiveCount
        {
            get
            {
                var now = DateTime.UtcNow;
                int count = 0;

                foreach (var kvp in _requestIds)
                {
                    if (now - kvp.Value <= _requestIdExpiration)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public static int TotalCount => _requestIds.Count;

        /// <summary>
        /// Stores the session under its index, replacing any session with the same index. It also
        /// registers the index under the session's user and SP when those are set. Returns false
        /// only for a null session or a missing index.
        /// </summary>
        public static bool AddSession(SamlSessionInfo sessionInfo)
        {
            if (sessionInfo == null || string.IsNullOrEmpty(sessionInfo.SessionIndex))
            {
                Log("SamlRequestIdCache: Cannot add session - missing SessionIndex");
                return false;
            }

            CleanupIfNeeded();

            // Defaults are written back into the caller's object. A session added at 09:00 UTC
            // with no ExpiresAt expires at 17:00 under the 8-hour default.
            if (sessionInfo.ExpiresAt == default(DateTime))
            {
                sessionInfo.ExpiresAt = DateTime.UtcNow.Add(_sessionExpiration);
            }
            if (sessionInfo.CreatedAt == default(DateTime))
            {
                sessionInfo.CreatedAt = DateTime.UtcNow;
            }

            SamlSessionInfo previous = null;
            _sessions.AddOrUpdate(sessionInfo.SessionIndex, sessionInfo, (_, old) => { previous = old; return sessionInfo; });

            if (previous != null)
            {
                if (!string.IsNullOrEmpty(previous.UserId) && previous.UserId != sessionInfo.UserId
                    && _userSessions.TryGetValue(previous.UserId, out var oldUserDict))
                {
                    oldUserDict.TryRemove(sessionInfo.SessionIndex, out _);
                }

                if (!string.IsNullOrEmpty(previous.SpEntityId) && previous.SpEntityId != sessionInfo.SpEntityId
                    && _spSessions.TryGetValue(previous.SpEntityId, out var oldSpDict))
                {
                    oldSpDict.TryRemove(sessionInfo.SessionIndex, out _);
                }
            }

            if (!string.IsNullOrEmpty(sessionInfo.UserId))
            {
                var userDict = _userSessions.GetOrAdd(sessionInfo.UserId, _ => new ConcurrentDictionary<string, byte>());
                userDict[sessionInfo.SessionIndex] = 0;
            }

            if (!string.IsNullOrEmpty(sessionInfo.SpEntityId))
            {
                var spDict = _spSessions.GetOrAdd(sessionInfo.SpEntityId, _ => new ConcurrentDictionary<string, byte>());
                spDict[sessionInfo.SessionIndex] = 0;
            }

            Log($"SamlRequestIdCache: Session added - SessionIndex={sessionInfo.SessionIndex}, UserId={sessionInfo.UserId}, SP={sessionInfo.SpEntityId}");
            return true;
        }

        /// <summary>
        /// Returns null for a missing or expired session. An expired session is also removed,
        /// together with its index entries.
        /// </summary>
        public static SamlSessionInfo GetSession(string sessionIndex)
        {
            if (string.IsNullOrEmpty(sessionIndex)) return null;

            if (_sessions.TryGetValue(sessionIndex, out var session))
            {
                if (session.IsExpired)
                {
                    RemoveSession(sessionIndex);
                    return null;
                }
                return session;
            }

            return null;
        }

        public static bool RemoveSession(string sessionIndex)
        {
            if (string.IsNullOrEmpty(sessionIndex)) return false;

            // Removal from the main map decides the result, so only one of several concurrent
            // removals returns true. The user and SP sets themselves stay in place even when they
            // become empty.
            if (_sessions.TryRemove(sessionIndex, out var session))
            {
                if (!string.IsNullOrEmpty(session.UserId))
                {
                    if (_userSessions.TryGetValue(session.UserId, out var userDict))
                    {
                        userDict.TryRemove(sessionIndex, out _);
                    }
                }

                if (!string.IsNullOrEmpty(session.SpEntityId))
                {
                    if (_spSessions.TryGetValue(session.SpEntityId, out var spDict))
                    {
                        spDict.TryRemove(sessionIndex, out _);
                    }
                }

                Log($"SamlRequestIdCache: Session removed - SessionIndex={sessionIndex}");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads each session through GetSession, so any expired sessions met here are removed as a
        /// side effect. Always returns a list, which is empty for a null or unknown user.
        /// </summary>
        public static List<SamlSessionInfo> GetSessionsByUser(string userId)
        {
            var result = new List<SamlSessionInfo>();
            if (string.IsNullOrEmpty(userId)) return result;

            if (_userSessions.TryGetValue(userId, out var sessionIndices))
            {
                foreach (var sessionIndex in sessionIndices.Keys)
                {
                    var session = GetSession(sessionIndex);
                    if (session != null)
                    {
                        result.Add(session);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Works like GetSessionsByUser but reads through the SP index, including the removal of
        /// expired sessions.
        /// </summary>
        public static List<SamlSessionInfo> GetSessionsBySp(string spEntityId)
        {
            var result = new List<SamlSessionInfo>();
            if (string.IsNullOrEmpty(spEntityId)) return result;

            if (_spSessions.TryGetValue(spEntityId, out var sessionIndices))
            {
                foreach (var sessionIndex in sessionIndices.Keys)
                {
                    var session = GetSession(sessionIndex);
                    if (session != null)
                    {
                        result.Add(session);
                    }
                }
            }

            return result;
        }

        public static int RemoveSessionsByUser(string userId)
        {
            int count = 0;
            if (string.IsNullOrEmpty(userId)) return count;

            if (_userSessions.TryGetValue(userId, out var sessionIndices))
            {
                // Works from a snapshot of the keys taken here, so sessions added for the user
                // after this line are not removed.
                var indicesCopy = new List<string>(sessionIndices.Keys);
                foreach (var sessionIndex in indicesCopy)
                {
                    // Counts only sessions this call actually removed. If another thread removes
                    // one of three indexes first, the result is 2.
                    if (RemoveSession(sessionIndex))
                    {
                        count++;
                    }
                }
            }

            Log($"SamlRequestIdCache: Removed {count} sessions for user {userId}");
            return count;
        }

        /// <summary>
        /// Counts by ExpiresAt alone and removes nothing. TotalSessionCount also includes expired
        /// sessions not yet swept.
        /// </summary>
        public static int ActiveSessionCount
        {
            get
            {
                var now = DateTime.UtcNow;
                int count = 0;

                foreach (var kvp in _sessions)
                {
                    if (kvp.Value.ExpiresAt > now)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public static int TotalSessionCount => _sessions.Count;

        /// <summary>
        /// Sweeps expired request IDs and sessions at most once per interval. The first time check
        /// avoids the lock on most calls. TryEnter makes a concurrent caller skip the sweep instead
        /// of waiting. The second check stops a thread that passed the first test just as another
        /// sweep finished.
        /// </summary>
        private static void CleanupIfNeeded()
        {
            var now = DateTime.UtcNow;

            if (now - _lastCleanup < _cleanupInterval) return;

            if (!System.Threading.Monitor.TryEnter(_cleanupLock)) return;
            try
            {
                if (now - _lastCleanup < _cleanupInterval) return;

                var expiredRequestIds = new List<string>();
                foreach (var kvp in _requestIds)
                {
                    if (now - kvp.Value > _requestIdExpiration)
                    {
                        expiredRequestIds.Add(kvp.Key);
                    }
                }

                foreach (var requestId in expiredRequestIds)
                {
                    _requestIds.TryRemove(requestId, out _);
                }

                var expiredSessionIndices = new List<string>();
                foreach (var kvp in _sessions)
                {
                    if (kvp.Value.IsExpired)
                    {
                        expiredSessionIndices.Add(kvp.Key);
                    }
                }

                foreach (var sessionIndex in expiredSessionIndices)
                {
                    // RemoveSession also clears each expired session's entries in the user and SP
                    // indexes.
                    RemoveSession(sessionIndex);
                }

                if (expiredRequestIds.Count > 0 || expiredSessionIndices.Count > 0)
                {
                    Log($"SamlRequestIdCache: Cleanup - removed {expiredRequestIds.Count} request IDs, " +
                        $"{expiredSessionIndices.Count} sessions");
                }

                // Updated only after a full sweep. If the sweep throws, the time stays old and the
                // next call tries again.
                _lastCleanup = now;
            }
            finally
            {
                System.Threading.Monitor.Exit(_cleanupLock);
            }
        }

        /// <summary>
        /// Runs the same sweep unconditionally, waiting for the lock instead of skipping. Returns
        /// the number of request IDs plus sessions found expired, so 4 stale IDs and 2 expired
        /// sessions give 6.
        /// </summary>
        public static int ForceCleanup()
        {
            lock (_cleanupLock)
            {
                var now = DateTime.UtcNow;
                int removed = 0;

                var expiredRequestIds = new List<string>();
                foreach (var kvp in _requestIds)
                {
                    if (now - kvp.Value > _requestIdExpiration)
                    {
                        expiredRequestIds.Add(kvp.Key);
                    }
                }

                foreach (var requestId in expiredRequestIds)
                {
                    _requestIds.TryRemove(requestId, out _);
                    removed++;
                }

                var expiredSessionIndices = new List<string>();
                foreach (var kvp in _sessions)
                {
                    if (kvp.Value.IsExpired)
                    {
                        expiredSessionIndices.Add(kvp.Key);
                    }
                }

                foreach (var sessionIndex in expiredSessionIndices)
                {
                    RemoveSession(sessionIndex);
                    removed++;
                }

                _lastCleanup = now;
                return removed;
            }
        }

        /// <summary>
        /// Empties all four maps but keeps the current expiration settings.
        /// </summary>
        public static void Clear()
        {
            _requestIds.Clear();
            _sessions.Clear();
            _userSessions.Clear();
            _spSessions.Clear();
            _lastCleanup = DateTime.UtcNow;
            Log("SamlRequestIdCache: All caches cleared");
        }

        /// <summary>
        /// Also restores the 5-minute request window and the 8-hour session lifetime.
        /// </summary>
        public static void Reset()
        {
            Clear();
            _requestIdExpiration = TimeSpan.FromMinutes(5);
            _sessionExpiration = TimeSpan.FromHours(8);
        }

        public static TimeSpan SessionExpiration
        {
            get { return _sessionExpiration; }
            set { _sessionExpiration = value; }
        }

        /// <summary>
        /// Any exception from the callback is swallowed, so a failing sink never breaks a cache
        /// operation.
        /// </summary>
        private static void Log(string message)
        {
            try
            {
                LogAction?.Invoke(message);
            }
            catch
            {
            }
        }
    }
}
