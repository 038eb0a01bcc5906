/*
 * Records access tokens as revoked by their jti, together with partner, client, subject, reason
 * and expiry, through TableOidcRevokedAccessToken. It also answers whether a given jti has been
 * revoked. Both methods call PerformHouseKeeping first, and both handle a blank jti before any
 * database access.
 */
using System;

namespace DalveVan.Database
{
    public class InterfaceOidcRevokedAccessToken : LastErrorBase
    {
        public bool RevokeAccessToken(Connection conn, int partnerId, string clientId, string subject,
            string jti, DateTime expiresAt, string reason)
        {
            PerformHouseKeeping();

            // A blank jti is rejected before any row is built. This message has only the bracketed
            // method name, with no GEN_DATABASE_ERROR prefix.
            if ( string.IsNullOrWhiteSpace( jti ) )
            {
                SLastError = "[InterfaceOidcRevokedAccessToken.RevokeAccessToken()] jti is required.";
                return false;
            }

            try
            {
                var tableRevoked = new TableOidcRevokedAccessToken
                {
                    Jti = jti,
                    PartnerId = partnerId,
                    ClientId = clientId,
                    Subject = subject,
                    Reason = reason,
                    ExpiresAt = expiresAt
                };

                tableRevoked.Add( conn );
            }
            catch ( Exception ex )
            {
                SLastError =
                    $"{GetSystemMessage( "GEN_DATABASE_ERROR" )} [InterfaceOidcRevokedAccessToken.RevokeAccessToken()] {ex.Message}";
                return false;
            }

            return true;
        }

        public bool IsAccessTokenRevoked(Connection conn, string jti)
        {
            PerformHouseKeeping();

            // A blank jti is reported as not revoked without a query, so a token without a jti
            // never appears revoked.
            if ( string.IsNullOrWhiteSpace( jti ) )
                return false;

            try
            {
                var tableRevoked = new TableOidcRevokedAccessToken();
                return tableRevoked.ExistsByJti( conn, jti );
            }
            catch ( Exception ex )
            {
                SLastError =
                    $"{GetSystemMessage( "GEN_DATABASE_ERROR" )} [InterfaceOidcRevokedAccessToken.IsAccessTokenRevoked()] {ex.Message}";
                // When the lookup throws, the token is reported as revoked, so a database error
                // makes callers refuse the token instead of accepting it.
                return true;
            }
        }
    }
}
