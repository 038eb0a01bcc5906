/*
 * Reads and maintains the SSOApps catalogue, where a null Partner Id marks an app open to every
 * partner and a set Partner Id marks one partner's own app. List methods return DataSets and give
 * null on failure. Single lookups return a loaded table object or null. Writes return false on
 * failure, and the message is kept in SLastError.
 */
using System;
using System.Data;

namespace DalveVan.Database;

public class InterfaceSsoApps : LastErrorBase
{
    public DataSet GetPublicSsoAppsList(Connection conn)
    {
        PerformHouseKeeping();

        var table = new TableSSOApps();
        // Starts null so a failed query returns null, because the catch does not assign it.
        DataSet dsSsoApps = null;

        try
        {
            // Only apps without an owning partner are listed, sorted by name.
            dsSsoApps = table.GetDataSet(conn,
                $"SELECT * FROM SSOApps WHERE [Partner Id] IS NULL ORDER BY [SSO App Name]");
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.GetPublicSsoAppsList()] {ex.Message}";
        }

        return dsSsoApps;
    }

    public TableSSOApps GetSsoApps(Connection conn, int ssoAppsId)
    {
        PerformHouseKeeping();

        var table = new TableSSOApps();

        try
        {
            // A false Select (no app with this Id) yields null.
            if (table.Select(conn, $"SELECT * FROM SSOApps WHERE [Id] = {ssoAppsId}") == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.GetSsoApps()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public DataSet GetSsoAppsList(Connection conn,
        string filter)
    {
        PerformHouseKeeping();

        var table = new TableSSOApps();
        DataSet dsSsoApps = null;

        try
        {
            // The filter argument is handed to GetDataSet as the entire query text, so callers
            // pass a full SELECT, not just a condition.
            dsSsoApps = table.GetDataSet(conn, filter);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.GetSsoAppsList()] {ex.Message}";
        }

        return dsSsoApps;
    }

    public DataSet GetSsoAppsListWithPolicyCount(Connection conn,
        int partnerId)
    {
        PerformHouseKeeping();

        var table = new TableSSOApps();
        DataSet dsSsoApps = null;

        try
        {
            // Lists public apps plus this partner's own, and a correlated subquery makes TOTAL
            // count this partner's policy links per app. For example, with partnerId 5, an app
            // listed in three of partner 5's policies gets TOTAL 3 and an unused one gets 0.
            dsSsoApps = table.GetDataSet(conn,
                $"SELECT *, (SELECT COUNT(*) from PartnerSSOAppsPoliciesApps WHERE [Partner Id] = " +
                partnerId + " AND [SSO App Id] = SSOApps.[Id]) AS TOTAL FROM SSOApps WHERE (SSOApps.[Partner Id] = " +
                partnerId + " OR SSOApps.[Partner Id] IS NULL) ORDER BY [SSO App Name]");
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.GetSsoAppsListWithPolicyCount()] {ex.Message}";
        }

        return dsSsoApps;
    }

    public bool DeleteSsoApps(Connection conn,
        params int[] ssoAppIds)
    {
        PerformHouseKeeping();

        var retVal = true;

        // The ids become one IN list, e.g. {4, 9} gives "IN (4, 9)"; the single delete still runs
        // in a transaction so a failure rolls back.
        var ssoAppIdsToDelete = string.Join(", ", ssoAppIds);

        try
        {
            conn.SqlTransactionRequest(Enums.TransactionTypeEnum.BeginTrans);

            Util.ExecSql(conn, $"DELETE FROM [SSOApps] WHERE [Id] IN ({ssoAppIdsToDelete})");

            conn.SqlTransactionRequest(Enums.TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.DeleteSsoApps()] {ex.Message}";

            conn.SqlTransactionRequest(Enums.TransactionTypeEnum.RollbackTrans);

            retVal = false;
        }

        return retVal;
    }

    public bool InsertSsoApp(Connection conn, TableSSOApps ssoApps)
    {
        PerformHouseKeeping();

        try
        {
            // Insert and update run without their own transaction; an exception becomes false.
            ssoApps.Add(conn);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.InsertSsoApp()] {ex.Message}";

            return false;
        }

        return true;
    }

    public TableSSOApps GetSsoAppByAppName(Connection conn,
        string appName)
    {
        PerformHouseKeeping();

        var table = new TableSSOApps();

        try
        {
            // The name match is done by the table class; no row or an exception gives null.
            if (table.GetSsoAppByAppName(conn, appName) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.GetSsoAppByPartnerIdByAppName()] {ex.Message}";
            
            table = null;
        }

        return table;
    }

    public bool UpdateSsoApp(Connection conn, TableSSOApps ssoApps)
    {
        PerformHouseKeeping();

        try
        {
            ssoApps.Update(conn);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfaceSsoApps.UpdateSsoApp()] {ex.Message}";

            return false;
        }

        return true;
    }
}
