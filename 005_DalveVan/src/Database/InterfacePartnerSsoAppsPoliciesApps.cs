/*
 * Keeps the links between a partner's SSO app policy and the SSO apps it covers, stored in
 * PartnerSSOAppsPoliciesApps. One method reads a single link by policy, partner and app. The other
 * replaces a policy's whole app set by deleting its links and inserting one row per id, inside
 * transaction slot 1 of the Connection, which TablePartnerSSOAppsPoliciesApps.Add joins.
 */
using System;
using DalveVan.Enums;

namespace DalveVan.Database
{
    public class InterfacePartnerSsoAppsPoliciesApps : LastErrorBase
    {
        /// <summary>
        /// Returns the link row, or null when there is no match or an error; only an error sets
        /// SLastError. The ids are placed into the SQL in the order policy, partner, app, which
        /// differs from the parameter order.
        /// </summary>
        public TablePartnerSSOAppsPoliciesApps GetPartnerSsoAppsPoliciesAppsByPartnerIdByAppid(Connection conn,
            int partnerId, int partnerSsoAppsPoliciesId, int ssoAppId)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOAppsPoliciesApps();

            try
            {
                var sqlStatement = string.Format(
                    @"SELECT * 
                                FROM PartnerSSOAppsPoliciesApps 
                                WHERE PartnerSSOAppsPoliciesApps.[SSO Apps Policies Id] = {0}
                                  AND PartnerSSOAppsPoliciesApps.[Partner Id] = {1}  
                                  AND PartnerSSOAppsPoliciesApps.[SSO App Id] = {2}",
                    partnerSsoAppsPoliciesId, partnerId, ssoAppId);

                if (!app.Select(conn, sqlStatement))
                    app = null;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoAppsPoliciesApps.GetPartnerSsoAppsPoliciesAppsByPartnerIdByAppid()] " +
                             ex.Message;
                app = null;
            }

            return app;
        }

        /// <summary>
        /// Replaces the policy's apps, so an empty ssoAppIds leaves the policy with none. Each item
        /// is unboxed with (int) and must be a boxed int; anything else throws and rolls back the
        /// delete as well.
        /// </summary>
        public bool
            UpdateAllPartnerSsoAppsPolicies(Connection conn, int partnerId, int policyId, System.Collections.ArrayList ssoAppIds)
        {
            PerformHouseKeeping();
            try
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

                // First delete all existing records for partner id at the policies apps table
                var app = new TablePartnerSSOAppsPoliciesApps();
                var sqlStatement = string.Format(
                    @"DELETE FROM PartnerSSOAppsPoliciesApps WHERE [Partner Id] = {0} AND [SSO Apps Policies Id] = {1}",
                    partnerId, policyId);
                Util.ExecSql(conn, sqlStatement);

                // One TablePartnerSSOAppsPoliciesApps instance is reused. All three fields are set
                // again on every pass, and each Add inserts a new row and overwrites the
                // instance's Id.
                foreach (var item in ssoAppIds)
                {
                    // update PartnerSSOAppsPoliciesApps by adding all checked items
                    app.PartnerId = partnerId;
                    app.SSOAppsPoliciesId = policyId;
                    app.SSOAppId = (int) item;
                    app.Add(conn);
                }
            }
            catch (Exception ex)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoAppsPoliciesApps.UpdateAllPartnerSsoAppsPolicies()] " +
                             ex.Message;
                return false;
            }
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            return true;
        }
    }
}
