/*
 * Manages a partner's SSO app rows across the PartnerSSOApps, SSOApps and
 * PartnerSSOAppsPoliciesApps tables, using the table classes and direct SQL through Util.ExecSql.
 * The write methods open transaction slot 1 on the shared Connection and run several statements.
 * They then commit, or roll back and return false when an exception is caught. The table classes
 * join that transaction because they attach conn.GetSqlTransaction(1) whenever it is set. Lookups
 * return a filled table object, or null when no row matches or the query throws, and only the
 * throwing case writes SLastError. A custom app needs its SSOApps row created before the partner
 * row that points to it, while stock apps are copied from their SSOApps defaults with the
 * partner's domain worked into the URLs.
 */
using System;
using System.Collections;
using System.Data;
using Org.BouncyCastle.X509;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Saml2Util;

namespace DalveVan.Database
{
    /// <summary>
    /// Public methods report caught database failures through SLastError plus a false or null
    /// result, and the message carries the method name in brackets.
    /// </summary>
    public class InterfacePartnerSsoApps : LastErrorBase
    {
        /// <summary>
        /// The SSOApps row is inserted first because its Id becomes the partner row's SSOAppId.
        /// Both inserts run inside transaction 1, so an exception from either rolls back both and
        /// returns false. The passed object is changed in place: its image URL, SSOAppId and
        /// StockAppId are overwritten.
        /// </summary>
        public bool AddPartnerSsoCustomApp(Connection conn, TablePartnerSSOApps partnerSsoApps)
        {
            PerformHouseKeeping();
            try
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

                // The new SSOApps row takes the partner's values as its defaults. StockAppId -1
                // and the fixed cloud image are set by this method for every custom app, on both
                // rows.
                var ssoApp = new TableSSOApps
                {
                    PartnerId = partnerSsoApps.PartnerId,
                    SSOAppImageURL = "~/images/custom_cloud_32x32.png",
                    StockAppId = -1,
                    SSOAppName = partnerSsoApps.SSOAppName,
                    SSODefaultAllowableInitiation = partnerSsoApps.SSOAllowableInitiation,
                    SSODefaultAssertionConsumerServiceURL = partnerSsoApps.SSOAssertionConsumerServiceURL,
                    SSOAppType = (int?)partnerSsoApps.SSOAppType,
                    SSODefaultAssertionTimeSpanHHMMSS = partnerSsoApps.SSOAssertionTimeSpanHHMMSS,
                    SSODefaultAttributeListValuePairs = partnerSsoApps.SSOAttributeListValuePairs,
                    SSODefaultAudienceURI = partnerSsoApps.SSOAudienceURI,
                    SSODefaultRelayState = partnerSsoApps.SSORelayState,
                    SSODefaultSPIssuer = partnerSsoApps.SSOSPIssuer,
                    SSOIdPIssuer = partnerSsoApps.SSOIdPIssuer,
                    SSODefaultSPLoginURL = partnerSsoApps.SSOSPLoginURL,
                    SSODefaultSPLogoutURL = partnerSsoApps.SSOSPLogoutURL,
                    SSODefaultSubjectSource = partnerSsoApps.SSOSubjectSource,
                    SSODefaultSubjectType = partnerSsoApps.SSOSubjectType
                };
                ssoApp.Add(conn);

                partnerSsoApps.SSOAppImageURL = "~/images/custom_cloud_32x32.png";
                // This is the link to the new SSOApps row, so this line must stay after
                // ssoApp.Add, whose result it reads through ssoApp.Id.
                partnerSsoApps.SSOAppId = ssoApp.Id;
                partnerSsoApps.StockAppId = -1;

                partnerSsoApps.Add(conn);
            }
            catch (Exception ex)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.AddPartnerSsoCustomApp()] " +
                             ex.Message;
                return false;
            }
            // The commit is reached only after both inserts succeeded, because the catch returns
            // before this point.
            conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            return true;
        }

        /// <summary>
        /// Looks up one row by its primary key, with the id formatted into the SQL text that is
        /// passed to Select as the whole query. It returns null both for no match and for an error,
        /// so callers check SLastError to tell the two apart.
        /// </summary>
        public TablePartnerSSOApps GetPartnerSsoAppById(Connection conn, int id)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOApps();

            try
            {
                var sqlStatement = string.Format(
                    @"SELECT * FROM PartnerSSOApps WHERE [Id] = {0}",
                    id);

                if (!app.Select(conn, sqlStatement))
                    app = null;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.GetPartnerSsoAppById()] " +
                             ex.Message;
                app = null;
            }

            return app;
        }

        /// <summary>
        /// Works like GetPartnerSsoAppById but also requires the row to belong to partnerId, so an
        /// id belonging to another partner gives null.
        /// </summary>
        public TablePartnerSSOApps GetPartnerSsoAppByIdByPartnerId(Connection conn, int id, int partnerId)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOApps();

            try
            {
                var sqlStatement = string.Format(
                    @"SELECT * FROM PartnerSSOApps WHERE [PartnerId] = {0} AND [Id] = {1}",
                    partnerId, id);

                if (!app.Select(conn, sqlStatement))
                    app = null;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.GetPartnerSsoAppByIdByPartnerId()] " +
                             ex.Message;
                app = null;
            }

            return app;
        }

        /// <summary>
        /// Finds the partner's row that links to a given SSOApps id in the [SSO App Id] column, not
        /// by the row's own Id. DeletePartnerSsoApp uses this lookup to confirm the link before
        /// removing rows.
        /// </summary>
        public TablePartnerSSOApps GetPartnerSsoAppByPartnerIdByAppId(Connection conn, int partnerId, int appId)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOApps();

            try
            {
                var sqlStatement = string.Format(
                    @"SELECT * FROM PartnerSSOApps WHERE [PartnerId] = {0} AND [SSO App Id] = {1}",
                    partnerId, appId);

                if (!app.Select(conn, sqlStatement))
                    app = null;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.GetPartnerSsoAppByPartnerIdByAppId()] " +
                             ex.Message;
                app = null;
            }

            return app;
        }

        /// <summary>
        /// Returns all of the partner's rows as a DataSet. On an exception ds stays null, so
        /// callers get null, while an empty set means the partner has no apps.
        /// </summary>
        public DataSet GetPartnerSsoAppListByPartnerId(Connection conn, int partnerId)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOApps();

            DataSet ds = null;
            try
            {
                var sqlStatement = string.Format(
                    @"SELECT * FROM PartnerSSOApps WHERE [PartnerId] = {0}",
                    partnerId);

                ds = app.GetDataSet(conn, sqlStatement);

            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.GetPartnerSsoAppListByPartnerId()] " +
                             ex.Message;
            }

            return ds;
        }

        /// <summary>
        /// Delegates the query to the table class; partnerId is nullable here and is passed through
        /// unchanged.
        /// </summary>
        public TablePartnerSSOApps GetPartnerSsoAppByPartnerIdBySpIssuer(Connection conn, int? partnerId, string spIssuer)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOApps();

            try
            {
                if (!app.GetPartnerSsoAppByPartnerIdBySpIssuer(conn, partnerId, spIssuer))
                    app = null;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.GetPartnerSsoAppByPartnerIdBySpIssuer()] " +
                             ex.Message;
                app = null;
            }

            return app;
        }

        /// <summary>
        /// Same wrapper shape as the SP issuer lookup, keyed on the app name instead.
        /// </summary>
        public TablePartnerSSOApps GetPartnerSsoAppByPartnerIdByAppName(Connection conn, int partnerId, string appName)
        {
            PerformHouseKeeping();

            var app = new TablePartnerSSOApps();

            try
            {
                if (!app.GetPartnerSsoAppByPartnerIdByAppName(conn, partnerId, appName))
                    app = null;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.GetPartnerSsoAppByPartnerIdBySpIssuer()] " +
                             ex.Message;
                app = null;
            }

            return app;
        }

        public string RemovePlaceHolder(string inbound, string placeHolder, string text)
        {
          return inbound.Replace(placeHolder, text);
        }

        /// <summary>
        /// Applies a batch of changes in one transaction. Each id in ssoAppAddIds gets a new
        /// partner row copied from the stock app, and each id in ssoAppDeleteIds loses its policy
        /// links and its partner row. Add ids may be any object whose ToString parses as an int.
        /// Delete ids are unboxed with (int), so they must be boxed ints, or the cast throws and
        /// the whole batch rolls back.
        /// </summary>
        public bool UpdateAllPartnerSsoApps(Connection conn, int partnerId, ArrayList ssoAppAddIds, ArrayList ssoAppDeleteIds, string domainName)
        {
            PerformHouseKeeping();

            try
            {
                // start transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

                // A fresh object is created for every add, so no fields from an earlier app
                // carry over when a lookup returns null.
                var partnerApp = new TablePartnerSSOApps();
                var app = new InterfaceSsoApps();

                // A failure on one add is caught by the inner catch, so the loop goes on to the
                // next id and the method can still return true.
                foreach (var item in ssoAppAddIds)
                {
                    try
                    {
                        var appId = StringExtensions.ToInt32(item.ToString());
                        partnerApp = new TablePartnerSSOApps();
                        partnerApp.PartnerId = partnerId;
                        partnerApp.SSOAppId = appId;

                        // When the stock app is not found, the partner row is still added with
                        // only PartnerId and SSOAppId set.
                        var stockApp = app.GetSsoApps(conn, appId);
                        if (stockApp != null)
                        {
                            partnerApp.SSOAppName = stockApp.SSOAppName;
                            partnerApp.SSOAttributeListValuePairs = stockApp.SSODefaultAttributeListValuePairs;
                            partnerApp.SSOSPIssuer = stockApp.SSODefaultSPIssuer;
                            // Use new issuer
                            partnerApp.SSOIdPIssuer = Helper.GetIdpIssuerName(partnerId);

                            partnerApp.SSOSPLoginURL = stockApp.SSODefaultSPLoginURL;
                            partnerApp.SSOSPLogoutURL = stockApp.SSODefaultSPLogoutURL;

                            partnerApp.SSOSubjectSource = stockApp.SSODefaultSubjectSource;
                            partnerApp.SSOSubjectType = stockApp.SSODefaultSubjectType;
                            partnerApp.SSOAppImageURL = stockApp.SSOAppImageURL;
                            partnerApp.SSOAudienceURI = stockApp.SSODefaultAudienceURI;
                            partnerApp.SSOAssertionConsumerServiceURL = stockApp.SSODefaultAssertionConsumerServiceURL;
                            partnerApp.SSORelayState = stockApp.SSODefaultRelayState;

                            partnerApp.StockAppId = stockApp.StockAppId;
                            partnerApp.SSOAllowableInitiation = (short?)stockApp.SSODefaultAllowableInitiation;
                            partnerApp.SSOAssertionTimeSpanHHMMSS = stockApp.SSODefaultAssertionTimeSpanHHMMSS;
                            partnerApp.SSOAppType = (short?)stockApp.SSOAppType;

                            if (stockApp.StockAppId == (int) SSOStockAppsEnum.Slack ||
                                stockApp.StockAppId == (int) SSOStockAppsEnum.WordPress ||
                                stockApp.StockAppId == (int) SSOStockAppsEnum.Trello ||
                                stockApp.StockAppId == (int) SSOStockAppsEnum.Discourse)
                            {
                                partnerApp.SSOAssertionConsumerServiceURL = partnerApp.SSOAssertionConsumerServiceURL + domainName + "/acs";
                                partnerApp.SSOAudienceURI = partnerApp.SSOAudienceURI + domainName + "/acs";
                                partnerApp.SSOSPIssuer = partnerApp.SSOSPIssuer + domainName + "/acs";
                                partnerApp.SSOIdPIssuer = partnerApp.SSOIdPIssuer + "/acs";
                            }
                            else if (stockApp.StockAppId == (int)SSOStockAppsEnum.ZenDesk)
                            {
                                // ZenDesk keeps its URLs unchanged and instead rewrites the
                                // attribute list, replacing that exact dns value element with the
                                // partner's HTML-encoded domain.
                                partnerApp.SSOAttributeListValuePairs =
                                    partnerApp.SSOAttributeListValuePairs.Replace("<value>https://sso.idvendor.example/a/dns</value>", "https://sso.idvendor.example/a/" + domainName.HtmlEncode());
                            }
                            else
                            {
                                // Other apps carry a {domain} token. In each non-empty field it is
                                // replaced with domainName.RemoveExtension(), and null or empty
                                // fields are left as they are.
                                if (!partnerApp.SSOAssertionConsumerServiceURL.IsNullOrEmpty())
                                    partnerApp.SSOAssertionConsumerServiceURL = RemovePlaceHolder(partnerApp.SSOAssertionConsumerServiceURL, "{domain}", domainName.RemoveExtension());
                                if (!partnerApp.SSOAudienceURI.IsNullOrEmpty())
                                    partnerApp.SSOAudienceURI = RemovePlaceHolder(partnerApp.SSOAudienceURI, "{domain}", domainName.RemoveExtension());
                                if (!partnerApp.SSOSPIssuer.IsNullOrEmpty())
                                    partnerApp.SSOSPIssuer = RemovePlaceHolder(partnerApp.SSOSPIssuer, "{domain}", domainName.RemoveExtension());
                                if (!partnerApp.SSOIdPIssuer.IsNullOrEmpty())
                                    partnerApp.SSOIdPIssuer = RemovePlaceHolder(partnerApp.SSOIdPIssuer, "{domain}", domainName.RemoveExtension());
                            }
                        }

                        partnerApp.Add(conn);
                    }
                    catch
                    {
                        // skip apps that fail to add
                    }
                }

                foreach (var item in ssoAppDeleteIds)
                {
                    // Policy links for the same partner and app id are removed before the partner
                    // row, so no link is left pointing at a removed app.
                    string sqlStatement = string.Format("DELETE FROM PartnerSSOAppsPoliciesApps WHERE [Partner Id] = {0} AND [SSO App Id] = {1}", partnerId, (int)item);
                    Util.ExecSql(conn, sqlStatement);

                    sqlStatement = string.Format("DELETE FROM PartnerSSOApps WHERE [PartnerId] = {0} AND [SSO App Id] = {1}", partnerId, (int)item);
                    Util.ExecSql(conn, sqlStatement);
                }

                // finish transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception ex)
            {
                // Reached when a step outside the inner catch throws, such as a delete id that is
                // not a boxed int, or the commit itself. Everything done in transaction 1 is
                // undone.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.UpdateAllPartnerSsoApps()] " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the partner row first. If the linked SSOApps row has a PartnerId, meaning a
        /// partner's custom app, the new name is copied onto it so both rows show the same name. An
        /// SSOApps row with a null PartnerId keeps its own name.
        /// </summary>
        public bool UpdatePartnerSsoApp(Connection conn, TablePartnerSSOApps partnerSsoApps)
        {
            PerformHouseKeeping();

            // start transaction
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

            var app = new InterfaceSsoApps();

            try
            {
                partnerSsoApps.Update(conn);

                var ssoApp = app.GetSsoApps(conn, partnerSsoApps.SSOAppId);
                if (ssoApp != null)
                {
                    if (ssoApp.PartnerId != null)
                    {
                        ssoApp.SSOAppName = partnerSsoApps.SSOAppName;
                        app.UpdateSsoApp(conn, ssoApp);
                    }
                }

                // finish transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception ex)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.UpdatePartnerSsoApp()] " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes one partner app by its PartnerSSOApps Id in a fixed order: policy links first,
        /// then the SSOApps row owned by that partner, then the partner row. An unknown id deletes
        /// nothing, yet the method still commits and returns true.
        /// </summary>
        public bool DeletePartnerSsoApp(Connection conn, int partnerSsoAppsId)
        {
            PerformHouseKeeping();

            // start transaction
            conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);

            try
            {
                var ssoApps = GetPartnerSsoAppById(conn, partnerSsoAppsId);
                if (ssoApps != null)
                {
                    var sqlStatement = string.Format("DELETE FROM PartnerSSOAppsPoliciesApps WHERE [Partner Id] = {0} AND [SSO App Id] = {1}", ssoApps.PartnerId, ssoApps.SSOAppId);
                    Util.ExecSql(conn, sqlStatement);

                    // A second lookup confirms that the partner row still exists for this partner
                    // and app; if it does not, only the policy links are removed.
                    var partnerApps = GetPartnerSsoAppByPartnerIdByAppId(conn, ssoApps.PartnerId, ssoApps.SSOAppId);
                    if (partnerApps != null)
                    {
                        // The [Partner Id] filter limits the delete to an SSOApps row owned by
                        // this partner. A row with a null Partner Id never matches an equality
                        // test in SQL, so it survives.
                        sqlStatement = string.Format("DELETE FROM SSOApps WHERE [Partner Id] = {0} AND [Id] = {1}", ssoApps.PartnerId, partnerApps.SSOAppId);
                        Util.ExecSql(conn, sqlStatement);

                        sqlStatement = string.Format("DELETE FROM PartnerSSOApps WHERE [PartnerId] = {0} AND [Id] = {1}", ssoApps.PartnerId, partnerSsoAppsId);
                        Util.ExecSql(conn, sqlStatement);
                    }
                }

                // finish transaction
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception ex)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfacePartnerSsoApps.DeletePartnerSsoApp()] " + ex.Message;
                return false;
            }
            return true;
        }
    }
}
