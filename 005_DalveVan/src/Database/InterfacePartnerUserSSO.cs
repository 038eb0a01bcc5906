/*
 * Queries and maintains PartnerUserSSO, which assigns app policies to a partner's roles (Partner
 * Group Id) or to single users (Partner User Id). The app queries walk from a user through role
 * membership to policies, then to the apps those policies list, and return DataSets. The
 * single-row lookups return a loaded table object. UpdateAllPartnerPoliciesRoles replaces a
 * policy's role assignments inside one transaction. Failures yield null or false, with the message
 * in SLastError.
 */
using System;
using System.Collections;
using System.Data;
using static DalveVan.Enums.TransactionTypeEnum;

namespace DalveVan.Database;

public class InterfacePartnerUserSso : LastErrorBase
{
    public DataSet GetDistinctPartnerSsoUserAppsByPartnerIdByPartnerUserId(Connection conn,
        int partnerId,
        int partnerUserId)
    {
        PerformHouseKeeping();

        DataSet retDataTable;

        var table = new TablePartnerUserSSO();

        // The query goes from the user's PartnerSSORolesUsers rows to PartnerUserSSO rows for
        // those roles, then to policies, policy apps and PartnerSSOApps, all within partnerId.
        // Only role-based assignments are reached, since the PartnerUserSSO row must match through
        // Partner Group Id. DISTINCT collapses repeats, e.g. two roles both assigned a policy
        // listing app 12 still give one row.
        try
        {
            // This join links PartnerSSOAppsPoliciesApps to the matched policy,
            // so only apps listed under that policy can match.
            var strQuery =
                $@"SELECT DISTINCT PartnerSSOApps.[SSO App Id] AS PartnerSSOAppsSSOAppId
                                              , PartnerSSOApps.[Id] AS PartnerSSOAppsId 
                                              , PartnerSSOApps.[SSO App Name] AS PartnerSSOAppsSSOAppName
                                              , PartnerSSOApps.[SSO App Image URL] AS PartnerSSOAppsSSOAppImageURL 
                                FROM PartnerUserSSO
                                   , PartnerSSORolesUsers
                                   , PartnerSSOAppsPolicies
                                   , PartnerSSOAppsPoliciesApps
                                   , PartnerSSOApps 
                                WHERE PartnerUserSSO.[Partner Group Id] = PartnerSSORolesUsers.[Role Id] 
                                  AND PartnerUserSSO.[App Policy Id] = PartnerSSOAppsPolicies.Id 
                                  AND PartnerSSOAppsPolicies.[Id] = PartnerSSOAppsPoliciesApps.[SSO Apps Policies Id] 
                                  AND PartnerSSOApps.[SSO App Id] = PartnerSSOAppsPoliciesApps.[SSO App Id] 
                                  AND PartnerSSOAppsPoliciesApps.[Partner Id] = PartnerUserSSO.[Partner Id] 
                                  AND PartnerUserSSO.[Partner Id] = {partnerId}
                                  AND PartnerSSORolesUsers.[Partner User Id] = {partnerUserId}
                                  AND PartnerSSOApps.[PartnerId] = {partnerId}";

            retDataTable = table.GetDataSet(conn, strQuery);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerUserSSO.GetPartnerSSOUserAppsByPartnerIdByPartnerUserId()] {ex.Message}";
            
            // A failed query returns null, so callers must check for null before reading tables.
            retDataTable = null;
        }

        return retDataTable;
    }

    public TablePartnerUserSSO GetPartnerSsoPoliciesUsersByPartnerIdByPartnerUserId(Connection conn,
        int partnerId,
        int partnerSsoAppsPoliciesId,
        int ssoUserId)
    {
        PerformHouseKeeping();

        var table = new TablePartnerUserSSO();

        try
        {
            // Matches an assignment made directly to one user for this policy; Select returning
            // false (no such row) gives null.
            var strQuery =
                $@"SELECT * 
                                FROM  PartnerUserSSO 
                                WHERE PartnerUserSSO.[App Policy Id] = {partnerSsoAppsPoliciesId} 
                                  AND PartnerUserSSO.[Partner Id] = {partnerId} 
                                  AND PartnerUserSSO.[Partner User Id] = {ssoUserId}";

            if (table.Select(conn, strQuery) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerUserSSO.getPartnerSSOPoliciesUsersByPartnerIdByPartnerUserid()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public TablePartnerUserSSO GetPartnerSsoPoliciesUsersByPartnerIdByRoleId(Connection conn,
        int partnerId,
        int partnerSsoAppsPoliciesId,
        int ssoRoleId)
    {
        PerformHouseKeeping();

        var table = new TablePartnerUserSSO();

        try
        {
            // Same lookup as above but for a role assignment, matched on Partner Group Id instead
            // of Partner User Id.
            var strQuery =
                $@"SELECT * 
                                FROM  PartnerUserSSO 
                                WHERE PartnerUserSSO.[App Policy Id] = {partnerSsoAppsPoliciesId} 
                                  AND PartnerUserSSO.[Partner Id] = {partnerId} 
                                  AND PartnerUserSSO.[Partner Group Id] = {ssoRoleId}";

            if (table.Select(conn, strQuery) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerUserSSO.getPartnerSSOPoliciesUsersByPartnerIdByPartnerUserid()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public DataSet GetPartnerSsoUserAppsByPartnerIdByPartnerUseridByAppId(Connection conn,
        int partnerId,
        int partnerUserId,
        int appId)
    {
        PerformHouseKeeping();

        DataSet retDataTable;

        var table = new TablePartnerUserSSO();

        try
        {
            // Unlike the distinct query above, this one selects the policy id, so an app reachable
            // through two policies appears once per policy.
            var strQuery =
                $@"SELECT PartnerSSOAppsPolicies.[Id] AS PolicyId
                                     , PartnerSSOApps.[Id] AS PartnerSSOAppsId 
                                     , PartnerSSOApps.[SSO App Name] AS PartnerSSOAppsSSOAppName
                                     , PartnerSSOApps.[SSO App Id] AS PartnerSSOAppsSSOAppId
                                     , PartnerSSOApps.[SSO App Image URL] AS PartnerSSOAppsSSOAppImageURL 
                                FROM PartnerUserSSO
                                   , PartnerSSORolesUsers
                                   , PartnerSSOAppsPolicies
                                   , PartnerSSOAppsPoliciesApps
                                   , PartnerSSOApps 
                                WHERE PartnerUserSSO.[Partner Group Id] =  PartnerSSORolesUsers.[Role Id] 
                                  AND PartnerUserSSO.[App Policy Id] = PartnerSSOAppsPolicies.Id 
                                  AND PartnerSSOApps.[SSO App Id] = PartnerSSOAppsPoliciesApps.[SSO App Id] 
                                  AND PartnerSSOAppsPolicies.[Id] = PartnerSSOAppsPoliciesApps.[SSO Apps Policies Id] 
                                  AND PartnerSSOAppsPoliciesApps.[Partner Id] = PartnerUserSSO.[Partner Id] 
                                  AND PartnerUserSSO.[Partner Id] = {partnerId}
                                  AND PartnerSSORolesUsers.[Partner User Id] = {partnerUserId}
                                  AND PartnerUserSSO.[Partner Id] = {partnerId}
                                  AND PartnerSSOApps.[PartnerId] = {partnerId}";

            // The value -1 means all apps; any other value narrows the result to one app by its
            // SSO App Id, e.g. appId 12 appends " AND PartnerSSOApps.[SSO App Id] = 12".
            if (appId != -1)
            {
                strQuery += $" AND PartnerSSOApps.[SSO App Id] = {appId}";
            }

            retDataTable = table.GetDataSet(conn, strQuery);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerUserSSO.getPartnerSSOUserAppsByPartnerIdByPartnerUserid()] {ex.Message}";

            retDataTable = null;
        }

        return retDataTable;
    }

    public bool UpdateAllPartnerPoliciesRoles(Connection conn,
        int partnerId,
        int policyId,
        ArrayList ssoRoleIds)
    {
        PerformHouseKeeping();

        try
        {
            conn.SqlTransactionRequest(BeginTrans);

            var table = new TablePartnerUserSSO();
            // Only rows with a null Partner User Id are removed, so this policy's role assignments
            // are replaced while direct user assignments stay.
            var deletePartnerSsoUsers = $@"DELETE 
                             FROM PartnerUserSSO 
                             WHERE [Partner Id] = {partnerId} 
                               AND [App Policy Id] = {policyId} 
                               AND [Partner User Id] IS NULL";
            Util.ExecSql(conn, deletePartnerSsoUsers);

            // Each ArrayList element is cast to int here, and a non-int element throws, which
            // rolls back the delete. An empty list leaves the policy with no role assignments.
            foreach (int ssoRoleId in ssoRoleIds)
            {
                // The same table object is reused, and each Add inserts a row from its current
                // field values.
                table.PartnerId = partnerId;
                table.AppPolicyId = policyId;
                table.PartnerGroupId = ssoRoleId;
                
                table.Add(conn);
            }
        }
        catch (Exception ex)
        {
            // The rollback undoes both the delete and any role rows already inserted before
            // SLastError is set.
            conn.SqlTransactionRequest(RollbackTrans);

            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [interfacePartnerSSOAppsPoliciesApps.updatePartnerSSOAppsPolicies()] {ex.Message}";
            
                return false;
        }

        // The commit sits after the try, so it runs only when every insert succeeded; an exception
        // from the commit itself is not caught here.
        conn.SqlTransactionRequest(CommitTrans);

        return true;
    }
}
