/*
 * Manages a partner's SSO app policies through single-row lookups, a plain insert and update, and
 * a cascading delete. Every operation runs on the passed connection. Lookups return null and
 * writes return false on failure, with the message stored in SLastError.
 */
using System;
using DalveVan.Enums;

namespace DalveVan.Database;

public class InterfacePartnerSsoAppsPolicies : LastErrorBase
{
    public bool DeletePartnerSsoAppsPolicies(Connection conn, int partnerId, params int[] partnerSsoAppsPoliciesIds)
    {
        PerformHouseKeeping();

        // The ids become a comma list for the IN clauses, e.g. {3, 7} gives "3, 7". An empty array
        // gives "IN ()"; if the database rejects that, the catch rolls back and returns false.
        var strPartnerSsoAppIds = string.Join(", ", partnerSsoAppsPoliciesIds);

        try
        {
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

            // Rows that refer to the policies go first (assignments in PartnerUserSSO, then
            // policy-to-app links), and the policies go last. Each delete is limited to partnerId,
            // so another partner's rows with the same ids stay untouched. All three statements
            // share one transaction.
            Util.ExecSql(conn, $"DELETE FROM [PartnerUserSSO] WHERE [Partner Id] = {partnerId} AND [App Policy Id] IN ({strPartnerSsoAppIds})");
            Util.ExecSql(conn, $"DELETE FROM [PartnerSSOAppsPoliciesApps] WHERE [Partner Id] = {partnerId} AND [SSO Apps Policies Id] IN ({strPartnerSsoAppIds})");
            Util.ExecSql(conn, $"DELETE FROM [PartnerSSOAppsPolicies] WHERE [Partner Id] = {partnerId} AND [Id] IN ({strPartnerSsoAppIds})");

            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
        }
        catch (Exception ex)
        {
            SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerSSOAppsPolicies.deletePartnerSSOAppsPolicies()] {ex.Message}";

            conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);

            return false;
        }

        return true;
    }

    public TablePartnerSSOAppsPolicies GetPartnerSsoAppsPolicies(Connection conn,
        int partnerSsoAppsPoliciesId)
    {
        PerformHouseKeeping();

        var table = new TablePartnerSSOAppsPolicies();

        try
        {
            // Select returning false (no row with this Id) becomes null, as does an exception.
            if (table.Select(conn, $"SELECT * FROM PartnerSSOAppsPolicies WHERE [Id] = {partnerSsoAppsPoliciesId}") ==
                false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerSSOAppsPolicies.getPartnerSsoAppsPolicies()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public TablePartnerSSOAppsPolicies GetPartnerSsoAppPoliciesByPartnerIdByPolicyName(Connection conn,
        int partnerId,
        string appName)
    {
        PerformHouseKeeping();

        var table = new TablePartnerSSOAppsPolicies();

        try
        {
            // The matching itself happens in the table class; here a false result or an exception
            // both become null.
            if (table.GetPartnerSsoAppPoliciesByPartnerIdByPolicyName(conn, partnerId, appName) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfacePartnerSsoAppsPolicies.GetPartnerSsoAppPoliciesByPartnerIdByPolicyName()] {ex.Message}";
            table = null;
        }

        return table;
    }

    public bool InsertPartnerSsoAppsPolicies(Connection conn, TablePartnerSSOAppsPolicies partnerSsoAppsPolicies)
    {
        PerformHouseKeeping();

        try
        {
            // Runs without a transaction of its own, unlike the delete; any exception from Add is
            // turned into false.
            partnerSsoAppsPolicies.Add(conn);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerSSOAppsPolicies.insertPartnerSSOAppsPolicies()] {ex.Message}";

            return false;
        }

        return true;
    }

    public bool UpdatePartnerSsoAppsPolicies(Connection conn, TablePartnerSSOAppsPolicies partnerSsoAppsPolicies)
    {
        PerformHouseKeeping();

        try
        {
            partnerSsoAppsPolicies.Update(conn);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerSSOAppsPolicies.updatePartnerSSOAppsPolicies()] {ex.Message}";

            return false;
        }

        return true;
    }
}
