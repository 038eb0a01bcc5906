/*
 * Maintains the FIDO facet rows kept per partner and app id: deleting them, adding one, checking
 * whether an origin is listed under the U2F type, and replacing an app's whole U2F list. Each
 * method runs PerformHouseKeeping first and reports failure by returning false and writing a
 * message into SLastError instead of throwing. UpdateAllFidoFacetListApps opens its own
 * transaction and calls DeleteFidoFacetListByAppId with useTransaction false, so the delete and
 * the following inserts commit or roll back together.
 */
using System;
using System.Collections.Generic;
using DalveVan.Enums;

namespace DalveVan.Database
{
    /// <summary>
    /// Summary description for InterfaceFidoFacetList.
    /// </summary>
    public class InterfaceFidoFacetList : LastErrorBase
    {
        /// <summary>
        /// Delete the Fidofacet by appId
        /// </summary>
        public bool DeleteFidoFacetListByAppId(Connection conn, int partnerId, string appId, short fidoType, bool useTransaction = true)
        {
            // do housekeeping
            PerformHouseKeeping();

            bool rVal = true;

            // start the overall transaction
            if (useTransaction)
            {
                // Callers that already hold an open transaction pass useTransaction false; then
                // this method neither begins, rolls back nor commits, and a failure shows only in
                // the false return and SLastError.
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
            }

            try
            {
                TableFIDOFacetList fidoFacets = new TableFIDOFacetList();

                fidoFacets.DeleteByAppId(conn, partnerId, appId, fidoType);
            }
            catch (Exception e)
            {
                this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoFacetList.DeleteFidoFacetListByAppId()] " + e.Message;

                if (useTransaction)
                {
                    conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                }
                rVal = false;
            }

            // commit the overall transaction
            if (useTransaction && rVal)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }

            return rVal;
        }

        /// <summary>
        /// Insert the Fidofacet
        /// </summary>
        public bool InsertFidoFacetList(Connection conn, TableFIDOFacetList fidoFacets)
        {
            // do housekeeping
            PerformHouseKeeping();

            try
            {
                // No transaction is opened here, so the insert runs under whatever transaction, if
                // any, the caller already has on conn.
                fidoFacets.Add(conn);
            }
            catch (Exception e)
            {
                this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoFacetList.InsertFidoFacetList()] " + e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// checking whether the given origin is valid for fido facet list
        /// </summary>
        public bool IsOriginValidU2FFacet(Connection conn, int partnerId, string appId, string facetOrigin)
        {
            // do housekeeping
            PerformHouseKeeping();
            try
            {
                TableFIDOFacetList TFFCList = new TableFIDOFacetList();

                // The final argument U2F is the same FidoType that UpdateAllFidoFacetListApps writes
                // for every row.
                return TFFCList.SelectByPartnerIdByAppIdByFacetApp(conn, partnerId, appId, facetOrigin, (short)FacetListTypeEnum.U2F);
            }
            catch (Exception e)
            {
                this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoFacetList.IsOriginValidU2FFacet()] " + e.Message;
            }
            // Reached only after an exception, so a false result means either no matching row or a
            // database error; only the second case sets SLastError here.
            return false;
        }

        /// <summary>
        /// Updating the facet app list for the given appId
        /// </summary>
        public bool UpdateAllFidoFacetListApps(Connection conn, int partnerId, string appId, List<string> apps)
        {
            // do housekeeping
            PerformHouseKeeping();

            // Deleting the old rows and adding the new ones share this one transaction, which is
            // why the delete below passes useTransaction false.
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
            try
            {
                // Deleting the appid entries
                if (!this.DeleteFidoFacetListByAppId(conn, partnerId, appId, (short)FacetListTypeEnum.U2F, false))
                {
                    conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                    return false;
                }

                // One row carrying just the app id is written before the list; for apps ["x", "y"]
                // the old U2F rows for this partner and app id are deleted and three rows are
                // added, this one plus one per entry, and an empty list leaves only this row.
                TableFIDOFacetList fidoFacets = new TableFIDOFacetList()
                {
                    FidoType = (short)FacetListTypeEnum.U2F,
                    AppId = appId,
                    PartnerId = partnerId
                };

                // By default adding the same apId
                fidoFacets.Add(conn);

                foreach (string app in apps)
                {
                    // The same object is reused for every Add, so all four fields are set again on
                    // each pass before it is written.
                    fidoFacets.FidoType = (short)FacetListTypeEnum.U2F;
                    fidoFacets.AppId = appId;
                    fidoFacets.FacetApp = app;
                    fidoFacets.PartnerId = partnerId;
                    fidoFacets.Add(conn);
                }
            }
            catch (Exception e)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);

                this.SLastError = this.GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceFidoFacetList.UpdateAllFidoFacetListApps()] " + e.Message;
                return false;
            }
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            return true;
        }
    }
}
