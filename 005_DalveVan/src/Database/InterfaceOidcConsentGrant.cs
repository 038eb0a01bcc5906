/*
 * Manages OIDC consent grants, keyed by partner id, client identifier and subject, through
 * TableOidcConsentGrant. Callers can fetch the active grant, create or overwrite its granted
 * scopes, or revoke every grant a subject holds under a partner. Each method calls
 * PerformHouseKeeping first. A caught exception sets SLastError and returns null, false or -1,
 * depending on the method's return type.
 */
using System;

namespace DalveVan.Database
{
    public class InterfaceOidcConsentGrant : LastErrorBase
    {
        public TableOidcConsentGrant GetActiveGrant(Connection conn, int partnerId, string clientId, string subject)
        {
            PerformHouseKeeping();
            var tableGrant = new TableOidcConsentGrant();

            try
            {
                // Null means no active grant matched the three keys, or that the query threw; only
                // the latter sets SLastError.
                if (!tableGrant.SelectActiveByPartnerClientSubject(conn, partnerId, clientId, subject))
                    tableGrant = null;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcConsentGrant.GetActiveGrant()] {ex.Message}";
                tableGrant = null;
            }

            return tableGrant;
        }

        /// <summary>
        /// Inserts a new grant or updates the granted scopes on an existing active grant.
        /// </summary>
        public bool SaveGrant(Connection conn, int partnerId, string clientId, string subject, string grantedScopes)
        {
            PerformHouseKeeping();

            try
            {
                var tableGrant = new TableOidcConsentGrant();

                // This select both tests whether an active grant exists and loads it into
                // tableGrant, so Update writes to that loaded row. The new scope string replaces
                // the stored one; it is not merged with it.
                if (tableGrant.SelectActiveByPartnerClientSubject(conn, partnerId, clientId, subject))
                {
                    tableGrant.GrantedScopes = grantedScopes;
                    tableGrant.Update(conn);
                }
                else
                {
                    // When no active grant exists, a new row is built from the four arguments
                    // only, and all other columns are left at their defaults.
                    var newGrant = new TableOidcConsentGrant
                    {
                        PartnerId = partnerId,
                        ClientId = clientId,
                        Subject = subject,
                        GrantedScopes = grantedScopes
                    };

                    newGrant.Add(conn);
                }
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcConsentGrant.SaveGrant()] {ex.Message}";
                return false;
            }

            return true;
        }

        public int RevokeAllForSubject(Connection conn, int partnerId, string subject)
        {
            PerformHouseKeeping();

            try
            {
                // The count from the static call is passed through unchanged. -1 is used only for
                // a caught exception, so zero revoked grants stays distinguishable from a failure.
                return TableOidcConsentGrant.RevokeAllForSubject(conn, partnerId, subject);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcConsentGrant.RevokeAllForSubject()] {ex.Message}";
                return -1;
            }
        }
    }
}
