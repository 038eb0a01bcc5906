/*
 * Reads, inserts, updates and deletes a partner's EAM configuration row through TableEamConfig.
 * Each method calls PerformHouseKeeping, then makes one table call inside a try. An exception from
 * that call is not rethrown: it becomes a message in SLastError, and the method returns null or
 * false, so callers check the return value and read SLastError.
 */
using System;

namespace DalveVan.Database
{
    public class InterfaceEamConfig : LastErrorBase
    {
        public TableEamConfig GetEamConfigByPartnerId(Connection conn, int partnerId)
        {
            PerformHouseKeeping();
            var tableEamConfig = new TableEamConfig();

            try
            {
                // Null covers both an unmatched partner id and a caught exception, and only the
                // exception path writes SLastError here.
                if (!tableEamConfig.SelectByPartnerId(conn, partnerId))
                    tableEamConfig = null;
            }
            catch (Exception ex)
            {
                // The message joins the GEN_DATABASE_ERROR system message, the method name in
                // brackets and the exception text, which makes the failing call easy to find in
                // logs.
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceEamConfig.GetEamConfigByPartnerId()] {ex.Message}";
                tableEamConfig = null;
            }

            return tableEamConfig;
        }

        public bool AddEamConfig(Connection conn, TableEamConfig eamConfig)
        {
            PerformHouseKeeping();

            try
            {
                // Add returns nothing here, so true means only that no exception was thrown, not
                // that a row was written; Update and Delete below work the same way.
                eamConfig.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceEamConfig.AddEamConfig()] {ex.Message}";
                return false;
            }

            return true;
        }

        public bool UpdateEamConfig(Connection conn, TableEamConfig eamConfig)
        {
            PerformHouseKeeping();

            try
            {
                eamConfig.Update(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceEamConfig.UpdateEamConfig()] {ex.Message}";
                return false;
            }

            return true;
        }

        public bool DeleteEamConfig(Connection conn, TableEamConfig eamConfig)
        {
            PerformHouseKeeping();

            try
            {
                eamConfig.Delete(conn);
            }
            catch (Exception ex)
            {
                SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceEamConfig.DeleteEamConfig()] {ex.Message}";
                return false;
            }

            return true;
        }
    }
}
