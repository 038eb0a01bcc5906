/*
 * Persists OIDC refresh tokens through TableOidcRefreshToken. Tokens are stored, looked up by
 * hash, and marked rotated when used, and every token a subject holds under a partner can be
 * revoked at once. Each method calls PerformHouseKeeping first. A caught exception is written to
 * SLastError and reported as null, false or -1.
 */
using System;

namespace DalveVan.Database
{
    public class InterfaceOidcRefreshToken : LastErrorBase
    {
        public bool AddRefreshToken(Connection conn, TableOidcRefreshToken token)
        {
            PerformHouseKeeping();

            try
            {
                token.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcRefreshToken.AddRefreshToken()] {ex.Message}";
                return false;
            }

            return true;
        }

        public TableOidcRefreshToken GetRefreshTokenByHash(Connection conn, string tokenHash)
        {
            PerformHouseKeeping();
            var tableToken = new TableOidcRefreshToken();

            try
            {
                // Null covers both an unmatched hash and a thrown lookup; SLastError is written
                // only for the latter.
                if (!tableToken.SelectByTokenHash(conn, tokenHash))
                    tableToken = null;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcRefreshToken.GetRefreshTokenByHash()] {ex.Message}";
                tableToken = null;
            }

            return tableToken;
        }

        /// <summary>
        /// Atomically marks a refresh token as rotated. Returns false if it was already rotated,
        /// indicating a replay attempt.
        /// </summary>
        public bool RotateRefreshToken(Connection conn, TableOidcRefreshToken token)
        {
            PerformHouseKeeping();

            try
            {
                // MarkRotated returns an affected-row count. Above zero means this call did the
                // rotation. Zero, which the summary treats as a replay, and a caught exception
                // both give false; only the exception sets SLastError.
                long affected = token.MarkRotated(conn);
                return affected > 0;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcRefreshToken.RotateRefreshToken()] {ex.Message}";
                return false;
            }
        }

        public int RevokeAllForSubject(Connection conn, int partnerId, string subject)
        {
            PerformHouseKeeping();

            try
            {
                // The static call's count is returned as is, and -1 is reserved for the catch
                // block so a failure is not mistaken for zero revocations.
                return TableOidcRefreshToken.RevokeAllForSubject(conn, partnerId, subject);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcRefreshToken.RevokeAllForSubject()] {ex.Message}";
                return -1;
            }
        }
    }
}
