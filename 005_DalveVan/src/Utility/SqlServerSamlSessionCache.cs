using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DalveVan.Utility
{
    /// <summary>
    /// SQL Server implementation of SAML session cache for enterprise clustered deployments.
    /// Provides persistent storage for SAML sessions and request ID tracking, shared across all web servers.
    /// 
    /// Benefits:
    /// - Session survives web server restarts
    /// - Session shared across all web servers in cluster
    /// - Request ID tracking prevents replay attacks across cluster
    /// </summary>
    public class SqlServerSamlSessionCache : ISamlSessionCache
    {
        private readonly int _requestIdExpirationMinutes;
        private readonly int _sessionExpirationHours;
        private string _lastError;

        /// <summary>
        /// Optional logging action to receive diagnostic messages.
        /// </summary>
        public Action<string> LogAction { get; set; }

        /// <summary>
        /// Constructs the SQL Server session cache with specified expiration times.
        /// </summary>
        /// <param name="requestIdExpirationMinutes">How long to remember request IDs for replay prevention (default 5 minutes)</param>
        /// <param name="sessionExpirationHours">How long sessions remain valid (default 8 hours)</param>
        public SqlServerSamlSessionCache(int requestIdExpirationMinutes = 5, int sessionExpirationHours = 8)
        {
            _requestIdExpirationMinutes = requestIdExpirationMinutes;
            _sessionExpirationHours = sessionExpirationHours;
        }

        /// <summary>
        /// Returns the last error message from database operations.
        /// </summary>
        public string GetLastError()
        {
            return _lastError;
        }

        #region Request ID Tracking

        /// <summary>
        /// Atomically checks if a request ID has been used and stores it if new.
        /// Uses a stored procedure for atomic operation to prevent race conditions.
        /// </summary>
        /// <param name="requestId">The RequestID from a SAML AuthnRequest</param>
        /// <returns>True if the request ID was successfully stored (new request), false if duplicate (replay attack detected)</returns>
        public bool TryAddRequestId(string requestId)
        {
            if (string.IsNullOrEmpty(requestId))
            {
                // No request ID to track - allow the request (less secure but handles edge cases)
                Log("SqlServerSamlSessionCache: WARNING - Request has no ID, cannot track for replay");
                return true;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    Log("SqlServerSamlSessionCache: Database connection failed - " + _lastError);
                    // Fail open - allow the request but log the issue
                    return true;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("TryAddSamlRequestId", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@RequestId", requestId);
                    cmd.Parameters.AddWithValue("@ExpirationMinutes", _requestIdExpirationMinutes);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            bool wasAdded = reader.GetBoolean(0);
                            if (wasAdded)
                            {
                                Log("SqlServerSamlSessionCache: New request ID tracked: " + requestId);
                            }
                            else
                            {
                                Log("SqlServerSamlSessionCache: REPLAY ATTACK DETECTED! Request ID already used: " + requestId);
                            }
                            return wasAdded;
                        }
                    }
                }

                // Unexpected result - fail open
                Log("SqlServerSamlSessionCache: Unexpected result from TryAddSamlRequestId for " + requestId);
                return true;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in TryAddRequestId - " + ex.Message);
                // Fail open
                return true;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Checks if a request ID exists in the database (for diagnostic purposes).
        /// </summary>
        /// <param name="requestId">The request ID to check</param>
        /// <returns>True if the request ID exists and hasn't expired</returns>
        public bool ContainsRequestId(string requestId)
        {
            if (string.IsNullOrEmpty(requestId))
            {
                return false;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    return false;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand(
                    "SELECT 1 FROM SamlRequestIds WHERE RequestId = @RequestId AND ExpiresAt > GETUTCDATE()",
                    conn.SqlConn))
                {
                    cmd.Parameters.AddWithValue("@RequestId", requestId);
                    return cmd.ExecuteScalar() != null;
                }
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in ContainsRequestId - " + ex.Message);
                return false;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        #endregion

        #region Session Management

        /// <summary>
        /// Adds or updates a SAML session in the database.
        /// Called after successful SAML Response processing.
        /// </summary>
        /// <param name="sessionInfo">Session information including SessionIndex, UserId, PartnerUserId</param>
        /// <returns>True if session was successfully stored</returns>
        public bool AddSession(SamlSessionInfo sessionInfo)
        {
            if (sessionInfo == null || string.IsNullOrEmpty(sessionInfo.SessionIndex))
            {
                Log("SqlServerSamlSessionCache: Cannot add session - missing SessionIndex");
                return false;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    Log("SqlServerSamlSessionCache: Database connection failed - " + _lastError);
                    return false;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("AddOrUpdateSamlSession", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@SessionIndex", sessionInfo.SessionIndex);
                    cmd.Parameters.AddWithValue("@UserId", (object)sessionInfo.UserId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@PartnerUserId", (object)sessionInfo.PartnerUserId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@PartnerId", (object)sessionInfo.PartnerId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@SpEntityId", (object)sessionInfo.SpEntityId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@NameId", (object)sessionInfo.NameId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@NameIdFormat", (object)sessionInfo.NameIdFormat ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@SpLogoutUrl", (object)sessionInfo.SpLogoutUrl ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@AuthnRequestId", (object)sessionInfo.AuthnRequestId ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@ExpirationHours", _sessionExpirationHours);

                    cmd.ExecuteNonQuery();
                }

                Log($"SqlServerSamlSessionCache: Session added - SessionIndex={sessionInfo.SessionIndex}, " +
                    $"UserId={sessionInfo.UserId}, PartnerUserId={sessionInfo.PartnerUserId}, SP={sessionInfo.SpEntityId}");
                return true;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in AddSession - " + ex.Message);
                return false;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Gets a SAML session by SessionIndex.
        /// </summary>
        /// <param name="sessionIndex">The session identifier</param>
        /// <returns>Session information if found and not expired, null otherwise</returns>
        public SamlSessionInfo GetSession(string sessionIndex)
        {
            if (string.IsNullOrEmpty(sessionIndex))
            {
                return null;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    return null;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("GetSamlSession", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@SessionIndex", sessionIndex);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return MapSessionFromReader(reader);
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in GetSession - " + ex.Message);
                return null;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Removes a SAML session by SessionIndex.
        /// Called during Single Logout.
        /// </summary>
        /// <param name="sessionIndex">The session to remove</param>
        /// <returns>True if a session was removed</returns>
        public bool RemoveSession(string sessionIndex)
        {
            if (string.IsNullOrEmpty(sessionIndex))
            {
                return false;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    return false;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("RemoveSamlSession", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@SessionIndex", sessionIndex);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read() && reader.GetInt32(0) > 0)
                        {
                            Log($"SqlServerSamlSessionCache: Session removed - SessionIndex={sessionIndex}");
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in RemoveSession - " + ex.Message);
                return false;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Gets all active SAML sessions for a specific user.
        /// Called during Single Logout to invalidate all service provider sessions.
        /// </summary>
        /// <param name="userId">The OIDC UserID</param>
        /// <returns>List of active sessions for the user</returns>
        public List<SamlSessionInfo> GetSessionsByUser(string userId)
        {
            List<SamlSessionInfo> sessions = new List<SamlSessionInfo>();

            if (string.IsNullOrEmpty(userId))
            {
                return sessions;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    return sessions;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("GetSamlSessionsByUser", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserId", userId);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sessions.Add(MapSessionFromReader(reader));
                        }
                    }
                }

                return sessions;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in GetSessionsByUser - " + ex.Message);
                return sessions;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Removes all SAML sessions for a specific user.
        /// Called during Single Logout if no SessionIndex was provided.
        /// </summary>
        /// <param name="userId">The OIDC UserID</param>
        /// <returns>Number of sessions removed</returns>
        public int RemoveSessionsByUser(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return 0;
            }

            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    return 0;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("RemoveSamlSessionsByUser", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserId", userId);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            int removed = reader.GetInt32(0);
                            Log($"SqlServerSamlSessionCache: Removed {removed} sessions for user {userId}");
                            return removed;
                        }
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in RemoveSessionsByUser - " + ex.Message);
                return 0;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Forces immediate cleanup of expired request IDs and sessions.
        /// </summary>
        /// <returns>Total number of expired records removed</returns>
        public int ForceCleanup()
        {
            var conn = new DalveVan.Database.Connection();
            try
            {
                if (!conn.Connect(false))
                {
                    _lastError = conn.GetLastError();
                    return 0;
                }

                conn.OpenConnection();
                using (SqlCommand cmd = new SqlCommand("CleanupExpiredSamlData", conn.SqlConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 300; // 5 minute timeout for large cleanups

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            int requestIdsRemoved = reader.GetInt32(0);
                            int sessionsRemoved = reader.GetInt32(1);
                            int total = requestIdsRemoved + sessionsRemoved;

                            if (total > 0)
                            {
                                Log($"SqlServerSamlSessionCache: Cleanup completed - {requestIdsRemoved} request IDs, {sessionsRemoved} sessions removed");
                            }

                            return total;
                        }
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                _lastError = ex.Message;
                Log("SqlServerSamlSessionCache: Error in ForceCleanup - " + ex.Message);
                return 0;
            }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Maps a SqlDataReader row to a SamlSessionInfo object.
        /// </summary>
        private SamlSessionInfo MapSessionFromReader(SqlDataReader reader)
        {
            return new SamlSessionInfo
            {
                SessionIndex = reader.GetString(reader.GetOrdinal("SessionIndex")),
                UserId = reader.IsDBNull(reader.GetOrdinal("UserId")) ? null : reader.GetString(reader.GetOrdinal("UserId")),
                PartnerUserId = reader.IsDBNull(reader.GetOrdinal("PartnerUserId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("PartnerUserId")),
                PartnerId = reader.IsDBNull(reader.GetOrdinal("PartnerId")) ? (int?)null : reader.GetInt32(reader.GetOrdinal("PartnerId")),
                SpEntityId = reader.IsDBNull(reader.GetOrdinal("SpEntityId")) ? null : reader.GetString(reader.GetOrdinal("SpEntityId")),
                NameId = reader.IsDBNull(reader.GetOrdinal("NameId")) ? null : reader.GetString(reader.GetOrdinal("NameId")),
                NameIdFormat = reader.IsDBNull(reader.GetOrdinal("NameIdFormat")) ? null : reader.GetString(reader.GetOrdinal("NameIdFormat")),
                SpLogoutUrl = reader.IsDBNull(reader.GetOrdinal("SpLogoutUrl")) ? null : reader.GetString(reader.GetOrdinal("SpLogoutUrl")),
                AuthnRequestId = reader.IsDBNull(reader.GetOrdinal("AuthnRequestId")) ? null : reader.GetString(reader.GetOrdinal("AuthnRequestId")),
                CreatedAt = reader.GetDateTime(reader.GetOrdinal("CreatedAt")),
                ExpiresAt = reader.GetDateTime(reader.GetOrdinal("ExpiresAt"))
            };
        }

        /// <summary>
        /// Logs a message if LogAction is configured.
        /// </summary>
        private void Log(string message)
        {
            try
            {
                LogAction?.Invoke(message);
            }
            catch
            {
                // Ignore logging errors
            }
        }

        #endregion
    }
}
