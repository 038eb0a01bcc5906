/*
 * Looks up and maintains OIDC client registrations through TableOidcClient. A client can be found
 * by its numeric Id, by a partner id paired with a client identifier string, or as the full list
 * for a partner. Each method calls PerformHouseKeeping first. Failures are reported the same way
 * in every method: exceptions from the row object are caught, SLastError gets the
 * GEN_DATABASE_ERROR message, the method name and the exception text, and the method returns null
 * or false.
 */
using System;
using System.Collections.Generic;

namespace DalveVan.Database
{
    public class InterfaceOidcClient : LastErrorBase
    {
        public TableOidcClient GetOidcClient(Connection conn, int id)
        {
            PerformHouseKeeping();
            // Select takes its key from the Id set on the object here, while the other lookups
            // pass their keys as arguments.
            var tableOidcClient = new TableOidcClient { Id = id };

            try
            {
                if (!tableOidcClient.Select(conn))
                    tableOidcClient = null;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcClient.GetOidcClient()] {ex.Message}";
                tableOidcClient = null;
            }

            return tableOidcClient;
        }

        public TableOidcClient GetOidcClientByClientId(Connection conn, int partnerId, string clientId)
        {
            PerformHouseKeeping();
            var tableOidcClient = new TableOidcClient();

            try
            {
                // The key is the pair of partner id and client identifier. Null means no match or
                // a caught exception; only the exception writes SLastError.
                if (!tableOidcClient.SelectByPartnerIdAndClientId(conn, partnerId, clientId))
                    tableOidcClient = null;
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcClient.GetOidcClientByClientId()] {ex.Message}";
                tableOidcClient = null;
            }

            return tableOidcClient;
        }

        public List<TableOidcClient> GetOidcClientsByPartnerId(Connection conn, int partnerId)
        {
            PerformHouseKeeping();

            try
            {
                // The list is returned exactly as SelectListByPartnerId builds it. Null is
                // produced here only in the catch block, so callers should treat null as an error
                // and not as a partner with no clients.
                return TableOidcClient.SelectListByPartnerId(conn, partnerId);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcClient.GetOidcClientsByPartnerId()] {ex.Message}";
                return null;
            }
        }

        /// <summary>
        /// Add, Update and Delete share one contract: true when the row call does not throw, false
        /// with SLastError set when it does. No affected-row count is checked.
        /// </summary>
        public bool AddOidcClient(Connection conn, TableOidcClient client)
        {
            PerformHouseKeeping();

            try
            {
                client.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcClient.AddOidcClient()] {ex.Message}";
                return false;
            }

            return true;
        }

        public bool UpdateOidcClient(Connection conn, TableOidcClient client)
        {
            PerformHouseKeeping();

            try
            {
                client.Update(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcClient.UpdateOidcClient()] {ex.Message}";
                return false;
            }

            return true;
        }

        public bool DeleteOidcClient(Connection conn, TableOidcClient client)
        {
            PerformHouseKeeping();

            try
            {
                client.Delete(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceOidcClient.DeleteOidcClient()] {ex.Message}";
                return false;
            }

            return true;
        }
    }
}
