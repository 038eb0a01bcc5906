/*
 * Persists OIDC authorization codes through TableOidcAuthorizationCode. Codes are stored, found
 * again by hash rather than by raw value, marked consumed once, and then linked to the jti of the
 * access token issued for them. Each method calls PerformHouseKeeping first. Exceptions from the
 * row object become an SLastError message and a false or null result.
 */
using System;

namespace DalveVan.Database
{
    public class InterfaceOidcAuthorizationCode : LastErrorBase
    {
        public bool AddAuthorizationCode(Connection conn, TableOidcAuthorizationCode code)
        {
            PerformHouseKeeping();

            try
            {
                code.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcAuthorizationCode.AddAuthorizationCode()] {ex.Message}";
                return false;
            }

            return true;
        }

        public TableOidcAuthorizationCode GetAuthorizationCodeByHash(Connection conn, string codeHash)
        {
            PerformHouseKeeping();

            var tableCode = new TableOidcAuthorizationCode();

            try
            {
                // Null means either that no row matched the hash or that the lookup threw; only
                // the second case sets SLastError.
                if (!tableCode.SelectByCodeHash(conn, codeHash))
                    tableCode = null;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcAuthorizationCode.GetAuthorizationCodeByHash()] {ex.Message}";
                tableCode = null;
            }

            return tableCode;
        }

        /// <summary>
        /// Atomically consumes a code. Returns false if the code was already consumed,
        /// indicating a replay attempt.
        /// </summary>
        public bool ConsumeAuthorizationCode(Connection conn, TableOidcAuthorizationCode code)
        {
            PerformHouseKeeping();

            try
            {
                // MarkConsumed returns an affected-row count, and any count above zero counts as
                // success. A count of zero and a caught exception both give false, but only the
                // exception sets SLastError, so a caller can tell a replay from a database error.
                long affected = code.MarkConsumed(conn);
                return affected > 0;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcAuthorizationCode.ConsumeAuthorizationCode()] {ex.Message}";
                return false;
            }
        }

        public bool RecordAccessTokenJti(Connection conn, TableOidcAuthorizationCode code, string accessTokenJti)
        {
            PerformHouseKeeping();

            try
            {
                // True only means the update did not throw; the affected-row count is not checked
                // here, unlike in the consume step.
                code.UpdateAccessTokenJti(conn, accessTokenJti);
                return true;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcAuthorizationCode.RecordAccessTokenJti()] {ex.Message}";
                return false;
            }
        }
    }
}
