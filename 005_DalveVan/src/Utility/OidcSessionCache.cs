using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DalveVan.Utility
{
    /// <summary>
    /// Represents a participant in an OIDC session (a client application that is logged in).
    /// Tracks information needed for back-channel logout.
    /// </summary>
    public class OidcSessionParticipant
    {
        /// <summary>
        /// The SID (Session ID) from the ID token.
        /// This is the primary session identifier.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// The user's subject identifier.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The client ID (audience) of the participating application.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// The partner ID for multi-tenant isolation.
        /// </summary>
        public int? PartnerId { get; set; }

        /// <summary>
        /// The issuer (STS URL) of the session.
        /// </summary>
        public string Issuer { get; set; }

        /// <summary>
        /// The client's backchannel logout URI for receiving logout notifications.
        /// </summary>
        public string BackchannelLogoutUri { get; set; }

        /// <summary>
        /// The client's frontchannel logout URI (optional, for browser-based logout).
        /// </summary>
        public string FrontchannelLogoutUri { get; set; }

        /// <summary>
        /// When this participant was added to the session.
        /// </summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// When this participant's access token expires (used for cleanup).
        /// </summary>
        public DateTime ExpiresAt { get; set; }

        /// <summary>
        /// Returns true if this participant has expired.
        /// </summary>
        public bool IsExpired => DateTime.UtcNow > ExpiresAt;
    }

    /// <summary>
    /// Server-wide cache for tracking OIDC sessions and their participants.
    /// Supports back-channel logout by tracking which clients are logged in for a session.
    /// Thread-safe and automatically cleans up expired sessions.
    /// </summary>
    public static class OidcSessionCache
    {
        // Primary index: SessionId (sid) -> Dictionary of (ClientId -> Participant)
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, OidcSessionParticipant>> _sessions
            = new ConcurrentDictionary<string, ConcurrentDictionary<string, OidcSessionParticipant>>();

        // Secondary index: Subject -> SessionIds (for revoking all sessions of a user)
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, byte>> _userSessions
            = new ConcurrentDictionary<string, ConcurrentDictionary<string, byte>>();

        // Client index: ClientId -> SessionIds (for cleanup when client logs out)
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, byte>> _clientSessions
            = new ConcurrentDictionary<string, ConcurrentDictionary<string, byte>>();

        private static TimeSpan _sessionExpiration = TimeSpan.FromHours(8); // Default 8 hours
        private static readonly TimeSpan _cleanupInterval = TimeSpan.FromMinutes(1);
        private static DateTime _lastCleanup = DateTime.UtcNow;
        private static readonly object _cleanupLock = new object();

        /// <summary>
        /// Optional log action that can be set by the consuming project.
        /// </summary>
        public static Action<string> LogAction { get; set; }

        /// <summary>
        /// Gets or sets the session expiration duration.
        /// </summary>
        public static TimeSpan SessionExpiration
        {
            get => _sessionExpiration;
            set => _sessionExpiration = value;
        }

        /// <summary>
        /// Adds or updates a participant in an OIDC session.
        /// </summary>
        public static bool AddParticipant( OidcSessionParticipant participant )
        {
            if ( participant == null )
            {
                Log( "OidcSessionCache: Cannot add participant - participant is null" );
                return false;
            }

            if ( string.IsNullOrEmpty( participant.SessionId ) || string.IsNullOrEmpty( participant.ClientId ) )
            {
                Log( "OidcSessionCache: Cannot add participant - missing SessionId or ClientId" );
                return false;
            }

            CleanupIfNeeded();

            if (participant.CreatedAt == default)
                participant.CreatedAt = DateTime.UtcNow;

            if (participant.ExpiresAt == default)
                    participant.ExpiresAt = DateTime.UtcNow.Add(_sessionExpiration);

            // Add to the session participants
            var sessionParticipants = _sessions.GetOrAdd( participant.SessionId,
                _ => new ConcurrentDictionary<string, OidcSessionParticipant>() );
            sessionParticipants[ participant.ClientId ] = participant;

            // Add to the user's sessions index
            if ( !string.IsNullOrEmpty( participant.Subject ) )
            {
                var userSessions = _userSessions.GetOrAdd( participant.Subject,
                    _ => new ConcurrentDictionary<string, byte>() );
                userSessions[ participant.SessionId ] = 0;
            }

            // Add to the client's sessions index
            var clientSessions = _clientSessions.GetOrAdd( participant.ClientId,
                _ => new ConcurrentDictionary<string, byte>() );
            clientSessions[ participant.SessionId ] = 0;

            Log( $"OidcSessionCache: Participant added - sid={participant.SessionId}, clientId={participant.ClientId}, sub={participant.Subject}" );
            return true;
        }

        /// <summary>
        /// Gets all participants for a given session ID (sid).
        /// </summary>
        public static List<OidcSessionParticipant> GetParticipants( string sessionId )
        {
            var result = new List<OidcSessionParticipant>();

            if ( string.IsNullOrEmpty( sessionId ) )
                return result;

            if ( _sessions.TryGetValue( sessionId, out var participants ) )
            {
                foreach ( var participant in participants.Values )
                {
                    if ( !participant.IsExpired )
                    {
                        result.Add( participant );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets all session IDs for a specific user (subject).
        /// </summary>
        public static List<string> GetSessionIdsByUser( string subject )
        {
            var result = new List<string>();

            if ( string.IsNullOrEmpty( subject ) )
                return result;

            if ( _userSessions.TryGetValue( subject, out var sessions ) )
            {
                result.AddRange( sessions.Keys );
            }

            return result;
        }

        /// <summary>
        /// Removes a specific session and all its participants.
        /// </summary>
        public static bool RemoveSession( string sessionId )
        {
            if ( string.IsNullOrEmpty( sessionId ) )
                return false;

            if ( _sessions.TryRemove( sessionId, out var participants ) )
            {
                // Remove from user's session index
                foreach ( var participant in participants.Values )
                {
                    if ( !string.IsNullOrEmpty( participant.Subject ) &&
                         _userSessions.TryGetValue( participant.Subject, out var userSessions ) )
                    {
                        userSessions.TryRemove( sessionId, out _ );
                    }

                    if ( !string.IsNullOrEmpty( participant.ClientId ) &&
                         _clientSessions.TryGetValue( participant.ClientId, out var clientSessions ) )
                    {
                        clientSessions.TryRemove( sessionId, out _ );
                    }
                }

                Log( $"OidcSessionCache: Session removed - sid={sessionId}" );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes all sessions for a specific user (subject).
        /// Supports "revoke all sessions" requirement.
        /// </summary>
        public static int RemoveSessionsByUser( string subject )
        {
            int removedCount = 0;

            if ( string.IsNullOrEmpty( subject ) )
                return removedCount;

            if ( _userSessions.TryGetValue( subject, out var sessions ) )
            {
                foreach ( var sessionId in sessions.Keys.ToList() )
                {
                    if ( RemoveSession( sessionId ) )
                    {
                        removedCount++;
                    }
                }
            }

            Log( $"OidcSessionCache: Removed {removedCount} sessions for user {subject}" );
            return removedCount;
        }

        /// <summary>
        /// Gets the total number of active sessions.
        /// </summary>
        public static int SessionCount => _sessions.Count;

        /// <summary>
        /// Cleans up expired sessions if the cleanup interval has passed.
        /// </summary>
        private static void CleanupIfNeeded()
        {
            var now = DateTime.UtcNow;

            if ( ( now - _lastCleanup ) < _cleanupInterval )
                return;

            if ( !System.Threading.Monitor.TryEnter( _cleanupLock ) )
                return;

            try
            {
                if ( ( now - _lastCleanup ) < _cleanupInterval )
                    return;

                var expiredCount = CleanupExpired();
                if ( expiredCount > 0 )
                {
                    Log( $"OidcSessionCache: Cleanup - removed {expiredCount} expired participants" );
                }

                _lastCleanup = now;
            }
            finally
            {
                System.Threading.Monitor.Exit( _cleanupLock );
            }
        }

        /// <summary>
        /// Removes expired participants and empty sessions.
        /// </summary>
        private static int CleanupExpired()
        {
            int removedCount = 0;

            foreach ( var sessionEntry in _sessions.ToList() )
            {
                var participants = sessionEntry.Value;

                // Remove expired participants
                foreach ( var participantEntry in participants.ToList() )
                {
                    if ( participantEntry.Value.IsExpired )
                    {
                        if ( participants.TryRemove( participantEntry.Key, out var removed ) )
                        {
                            removedCount++;

                            // Remove from user index once none of the user's participants remains
                            if ( !string.IsNullOrEmpty( removed.Subject ) &&
                                 !participants.Values.Any( p => p.Subject == removed.Subject ) &&
                                 _userSessions.TryGetValue( removed.Subject, out var userSessions ) )
                            {
                                userSessions.TryRemove( sessionEntry.Key, out _ );
                            }

                            // Remove from client index
                            if ( !string.IsNullOrEmpty( removed.ClientId ) &&
                                 _clientSessions.TryGetValue( removed.ClientId, out var clientSessions ) )
                            {
                                clientSessions.TryRemove( sessionEntry.Key, out _ );
                            }
                        }
                    }
                }

                // Remove the session entirely if no participants remain
                if ( participants.IsEmpty )
                {
                    RemoveSession( sessionEntry.Key );
                }
            }

            return removedCount;
        }

        /// <summary>
        /// Forces cleanup of all expired sessions.
        /// </summary>
        public static int ForceCleanup()
        {
            lock ( _cleanupLock )
            {
                var removedCount = CleanupExpired();
                _lastCleanup = DateTime.UtcNow;
                return removedCount;
            }
        }

        /// <summary>
        /// Clears all sessions.
        /// </summary>
        public static void Clear()
        {
            _sessions.Clear();
            _userSessions.Clear();
            _clientSessions.Clear();
            _lastCleanup = DateTime.UtcNow;
            Log( "OidcSessionCache: All sessions cleared" );
        }

        /// <summary>
        /// Safely logs a message using the configured log action.
        /// </summary>
        private static void Log( string message )
        {
            try
            {
                LogAction?.Invoke( message );
            }
            catch
            {
                // Silently ignore logging errors to prevent cache operations from failing
            }
        }
    }
}
