/*
 * Wraps reads and writes of a partner's FIDO UAF policy row in TableFIDOPolicyJson. Each method
 * catches database exceptions and reports them through SLastError, with a method tag appended,
 * instead of rethrowing. Callers then see only a null table or a false result.
 */
using System;

namespace DalveVan.Database
{
    public class InterfaceFidoUAFPolicy : LastErrorBase
    {
        public TableFIDOPolicyJson GetUafPolicyByPartnerId(Connection conn, int partnerId)
        {
            TableFIDOPolicyJson table = new TableFIDOPolicyJson();

            try
            {
                // Null therefore means either that the partner has no row or that the query
                // failed; only the failure sets SLastError.
                if (!table.SelectByPartnerId(conn, partnerId))
                {
                    table = null;
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoUafPolicy.GetUafPolicyByPartnerId()] " + ex.Message;
                table = null;
            }

            return table;
        }

        public bool InsertFidoUafPolicy(Connection conn, TableFIDOPolicyJson fidoPolicyJson)
        {
            // Both write methods run PerformHouseKeeping before touching the table, while the read
            // method does not.
            PerformHouseKeeping();
            try
            {
                fidoPolicyJson.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoUafPolicy.InsertFidoUafPolicy()] " + ex.Message;
                return false;
            }

            return true;
        }

        public bool UpdateFidoUafPolicy(Connection conn, TableFIDOPolicyJson fidoPolicyJson)
        {
            PerformHouseKeeping();
            try
            {
                fidoPolicyJson.Update(conn);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoUafPolicy.UpdateFidoUafPolicy()] " + ex.Message;
                return false;
            }
            return true;
        }
    }
}
