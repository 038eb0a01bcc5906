/*
 * Creates, looks up, updates and deletes rows of the DeviceFIDOApp table, each of which ties a
 * partner user and an application identifier to a key handle, session id, challenge hash and
 * state. A typical flow builds an in-memory record with CreateDefaultDeviceFidoApp, which fills a
 * fresh session id, an application hash and a random challenge hash. InsertDeviceFidoApp then
 * persists it after purging the partner's stale sessions, and the Update and Delete methods
 * maintain it later. Most methods catch exceptions, write a message into the inherited SLastError
 * and return false or null, so callers must check the result and read SLastError. Every statement
 * joins transaction slot 1 on the passed Connection when one is open, and UpdateDevice and
 * UpdateDeviceCounter open and close that slot themselves.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Utility;

namespace DalveVan.Database
{
    public class InterfaceDeviceFIDOApp : LastErrorBase
    {
        /// <summary>
        /// Only the record's properties are filled and nothing is written to the database.
        /// GetChallengeHashB64 can throw, and that exception reaches the caller uncaught.
        /// </summary>
        public TableDeviceFIDOApp CreateDefaultDeviceFidoApp(int partnerId, string appId, string version = null)
        {
            var deviceFidoApp = new TableDeviceFIDOApp();

            // Set the parameters
            deviceFidoApp.SessionIdB64 = GetSessionIdBase64();
            deviceFidoApp.PartnerId = partnerId;
            deviceFidoApp.AppIdFriendlyName = appId;
            deviceFidoApp.AppIdHashB64 = GetAppIdHashB64(appId);
            deviceFidoApp.ChallengeHashB64 = GetChallengeHashB64();
            // Both null and empty versions fall back to "U2F_V2", so passing "" gives the same
            // result as omitting the argument.
            deviceFidoApp.Version = version.IsNullOrEmpty() ? "U2F_V2" : version;
            deviceFidoApp.LastUpdateDate = DateTime.Now;

            return deviceFidoApp;
        }

        /// <summary>
        /// Deletes every row of one partner user for one application. An empty or null appId is
        /// refused with a false result and an SLastError message rather than deleting all of the
        /// user's rows.
        /// </summary>
        public bool DeleteAllDevices(Connection conn, int partnerUserId, string appId)
        {
            PerformHouseKeeping();

            var stat = true;

            try
            {
                var sqlDelete = string.Format("DELETE [DeviceFIDOApp] where [Partner User Id] = {0}", partnerUserId);
                var parameters = new List<SqlParameter>();

                if (!appId.IsNullOrEmpty())
                {
                    // An appId rejected by IsValidSqlStringRaw is replaced by an empty string but
                    // still used as the filter value, so the statement then matches only rows
                    // whose friendly name is empty.
                    if (!appId.IsValidSqlStringRaw())
                    {
                        appId = string.Empty;
                    }

                    sqlDelete = sqlDelete + " AND [AppId Friendly Name] = @AppId";
                    parameters.Add(new SqlParameter("@AppId", appId));
                }
                else
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteAllDevices()].  No AppId Specified";
                    stat = false;
                }

                if (stat)
                {
                    ExecSqlWithParameters(conn, sqlDelete, parameters.ToArray());
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteAllDevices()] " + ex.Message;
                stat = false;
            }

            return stat;            
        }

        /// <summary>
        /// The ids are joined into a literal IN list, so ids 3 and 7 give "IN (3, 7)". With no ids
        /// the list is "IN ()", which SQL Server rejects; the exception is caught and the method
        /// returns false.
        /// </summary>
        public bool DeleteDevice(Connection conn, params int[] deviceIds)
        {
            PerformHouseKeeping();
            var ids = string.Join(", ", deviceIds);
            try
            {
                Util.ExecSql(conn, "DELETE FROM [DeviceFIDOApp] WHERE [Id] IN (" + ids + ")", 60);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteDevice()] " + ex.Message;
                return false;
            }

            return true;
        }

        public bool DeleteByParentDeviceId(Connection conn, int parentDeviceId)
        {
            PerformHouseKeeping();
            try
            {
                Util.ExecSql(conn, $"DELETE FROM [DeviceFIDOApp] WHERE [Device Id] = {parentDeviceId}", 60);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteDevice()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both appId and keyHandleB64 are required. Both checks always run, so when both are
        /// missing SLastError ends up holding the key-handle message, because it is written last.
        /// </summary>
        public bool DeleteDeviceByKeyHandle(Connection conn, int partnerUserId, string appId, string keyHandleB64)
        {
            PerformHouseKeeping();

            var stat = true;

            try
            {
                var sqlDelete = string.Format("DELETE [DeviceFIDOApp] where [Partner User Id] = {0}", partnerUserId);
                var parameters = new List<SqlParameter>();

                if (!appId.IsNullOrEmpty())
                {
                    sqlDelete = sqlDelete + " AND [AppId Friendly Name] = @AppId";
                    parameters.Add(new SqlParameter("@AppId", appId));
                }
                else
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.deleteDeviceByKeyHandle()].  No Appid Specified";
                    stat = false;
                }

                if (!keyHandleB64.IsNullOrEmpty())
                {
                    sqlDelete = sqlDelete + " AND [KeyHandleB64] = @KeyHandleB64";
                    parameters.Add(new SqlParameter("@KeyHandleB64", keyHandleB64));
                }
                else
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.deleteDeviceByKeyHandle()].  No Keyhandle Specified";
                    stat = false;
                }

                if (stat)
                {
                    ExecSqlWithParameters(conn, sqlDelete, parameters.ToArray());
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteDeviceByKeyHandle()] " + ex.Message;
                stat = false;
            }

            return stat;                        
        }

        /// <summary>
        /// Validation runs before the emptiness check, so an appId rejected by IsValidSqlStringRaw
        /// becomes empty and the method fails with the "No Appid Specified" message instead of
        /// deleting.
        /// </summary>
        public bool DeleteDeviceByKeyName(Connection conn, int partnerUserId, string appId, string keyName)
        {
            PerformHouseKeeping();

            var stat = true;

            try
            {
                var sqlDelete = string.Format("DELETE [DeviceFIDOApp] where [Partner User Id] = {0}", partnerUserId);
                var parameters = new List<SqlParameter>();

                if (!appId.IsValidSqlStringRaw())
                {
                    appId = string.Empty;
                }

                if (!appId.IsNullOrEmpty())
                {
                    sqlDelete = sqlDelete + " AND [AppId Friendly Name] = @AppId";
                    parameters.Add(new SqlParameter("@AppId", appId));
                }
                else
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteDeviceByKeyName()].  No Appid Specified";
                    stat = false;
                }

                if (!keyName.IsNullOrEmpty())
                {
                    sqlDelete = sqlDelete + " AND [User Defined Name] = @UserDefinedName";
                    parameters.Add(new SqlParameter("@UserDefinedName", keyName));
                }
                else
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteDeviceByKeyName()].  No KeyName Specified";
                    stat = false;
                }

                if (stat)
                {
                    ExecSqlWithParameters(conn, sqlDelete, parameters.ToArray());
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteDeviceByKeyName()] " + ex.Message;
                stat = false;
            }

            return stat;            
        }

        /// <summary>
        /// Returns null both when SelectBySessionId finds nothing and when it throws. SLastError is
        /// set only in the throwing case, so a null result with an unchanged SLastError means no
        /// match.
        /// </summary>
        public TableDeviceFIDOApp FindDeviceBySessionId(Connection conn, int partnerId, string sessionId)
        {
            var deviceFidoApp = new TableDeviceFIDOApp();

            try
            {
                if (!deviceFidoApp.SelectBySessionId(conn, partnerId, sessionId))                
                {
                    deviceFidoApp = null;
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.FindDeviceBySessionId()] " + ex.Message;
                deviceFidoApp = null;
            }

            return deviceFidoApp;
        }

        public TableDeviceFIDOApp[] FindDevicesByIdAppId(Connection conn, int deviceId, string appid)
        {
            // Query the matched devices
            var sql = string.Format("SELECT * FROM DeviceFIDOApp WHERE [Device Id] = {0} AND [AppId Friendly Name] = '{1}'", deviceId, EscapeSqlString(appid));

            var tableFIDOApp = new TableDeviceFIDOApp();

            TableDeviceFIDOApp[] tableFIDOApps = null;

            try
            {
                var ds = tableFIDOApp.GetDataSet(conn, sql);

                // No matching rows produce null rather than an empty array, so callers must check
                // for null before reading Length.
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                tableFIDOApps = new TableDeviceFIDOApp[ds.Tables[0].Rows.Count];

                // The single tableFIDOApp instance is reloaded with row i on each pass. Each array
                // slot holds what CloneDeviceFidoApp returns right after that load, rather than
                // the shared instance itself.
                for (var i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    tableFIDOApp.GetDataSetRecord(i);
                    tableFIDOApps[i] = tableFIDOApp.CloneDeviceFidoApp();
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.FindDevicesByIdAppId()] " + ex.Message;
            }

            return tableFIDOApps;
        }

        /// <summary>
        /// Thirty-two random bytes are hashed with SHA-256 and encoded with ToBase64ForUrl. A null
        /// from the generator is turned into an exception, which reaches callers such as
        /// CreateDefaultDeviceFidoApp uncaught.
        /// </summary>
        public string GetChallengeHashB64()
        {
            var randomBytes = Crypto.RandomNumbers.GenRandomValueBinary(32);
            if (randomBytes == null)
            {
                throw new Exception("rn.GenRandomValueBinary(32) returned null");
            }

            return SyleLioEncryptionUtility.CreateSha256Hash(randomBytes, true).ToBase64ForUrl();
        }

        /// <summary>
        /// Tries prefix plus a two-digit counter from 01 to 99 and returns the first name not in
        /// use. With prefix "Key" and Key01 and Key02 taken, the result is "Key03".
        /// </summary>
        public string GetDefaultSecurityKeyName(Connection conn, TableDeviceFIDOApp deviceFidoApp, string secretKeyNamePrefix)
        {
            var secretKeyName = string.Empty;

            for (int i = 1; i <= 99; i++)
            {
                secretKeyName = secretKeyNamePrefix + string.Format("{0:00}", i);

                if (!IsSecretKeyNameInUse(conn, deviceFidoApp, secretKeyName))
                {
                    break;
                }
            }

            // If all 99 candidates are in use, the loop ends without breaking and the last
            // candidate tried, prefix plus "99", is returned even though it is taken.
            return secretKeyName;
        }

        /// <summary>
        /// A 35-character string from GenerateStrongPassword is Base64-encoded. InsertDeviceFidoApp
        /// also calls this when a record arrives without a session id.
        /// </summary>
        public string GetSessionIdBase64()
        {
            return Util.GenerateStrongPassword(35, false).ToBase64();
        }

        /// <summary>
        /// The stale-session purge runs first and is scoped to the record's PartnerId. Its bool
        /// result is not checked, so the insert still runs when the purge fails.
        /// </summary>
        public bool InsertDeviceFidoApp(Connection conn, TableDeviceFIDOApp deviceFidoApp)
        {
            PerformHouseKeeping();

            try
            {
                // Remove stale sessions of the partner before inserting the device.
                DeleteStaleSessions(conn, deviceFidoApp.PartnerId);

                // A session id is generated only when the caller left it null or empty, so records
                // from CreateDefaultDeviceFidoApp keep the id they were built with.
                if (deviceFidoApp.SessionIdB64.IsNullOrEmpty())
                {
                    deviceFidoApp.SessionIdB64 = GetSessionIdBase64();
                }

                deviceFidoApp.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.InsertDeviceFidoApp()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The answer comes from SelectBySecretKeyNameByAppId called on the passed record, so any
        /// filtering by application depends on that record's own values.
        /// </summary>
        public bool IsSecretKeyNameInUse(Connection conn, TableDeviceFIDOApp deviceFidoApp, string secretKeyName)
        {
            return deviceFidoApp.SelectBySecretKeyNameByAppId(conn, secretKeyName);
        }

        /// <summary>
        /// Opens transaction slot 1, updates and commits. While the transaction is open, other
        /// commands on the same Connection that check GetSqlTransaction(1) join it.
        /// </summary>
        public bool UpdateDevice(Connection conn, TableDeviceFIDOApp deviceFidoApp)
        {
            PerformHouseKeeping();

            try
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                deviceFidoApp.Update(conn);
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception ex)
            {
                // The rollback runs for a failure in any of the three steps, including a failed
                // commit. An exception thrown by the rollback itself is not caught here.
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.UpdateDevice()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the same begin, Update, commit and rollback sequence as UpdateDevice, writing every
        /// column that the record's Update call covers; only the method name in the error message
        /// differs.
        /// </summary>
        public bool UpdateDeviceCounter(Connection conn, TableDeviceFIDOApp deviceFidoApp)
        {
            PerformHouseKeeping();

            try
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans, 1);
                deviceFidoApp.Update(conn);
                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans, 1);
            }
            catch (Exception ex)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans, 1);
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.UpdateDeviceCounter()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns nothing, so a failure is visible only through SLastError. The name is sent as an
        /// NVARCHAR parameter of size 50.
        /// </summary>
        public void UpdateUserDefinedNameForId(Connection conn, int id, string userDefinedName)
        {
            PerformHouseKeeping();

            var sqlUpdate = new SqlCommand(@"UPDATE DeviceFIDOApp 
                           SET [User Defined Name] = @UserDefinedName
                           WHERE Id= @Id", conn.SqlConn);

            sqlUpdate.AddAndSetParameterNVarchar("UserDefinedName", userDefinedName, 50, true);
            sqlUpdate.AddAndSetParameterInt("Id", id);

            try
            {
                // The command joins transaction slot 1 only when one is open; otherwise it runs on
                // its own.
                if (conn.GetSqlTransaction(1) != null) sqlUpdate.Transaction = conn.GetSqlTransaction(1);
                sqlUpdate.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp:UpdateUserDefinedNameForId()] " + ex.Message;
                return;
            }
            finally
            {
                sqlUpdate.Dispose();
            }
        }
        /// <summary>
        /// Removes rows last updated at least 60 seconds before the database server's GETDATE()
        /// whose State is in the listed set. Any partnerId other than -1 limits the purge to that
        /// partner, and -1 purges for all partners.
        /// </summary>
        public bool DeleteStaleSessions(Connection conn, int partnerId)
        {
            PerformHouseKeeping();

            try
            {
                // 60-second expiration

                var sqlDelete = "DELETE FROM [DeviceFIDOApp] WHERE [DeviceFIDOApp].[Last Update Date] <= DATEADD(SECOND, -60, GETDATE()) AND [State] IN (0, 2, 100, 200)";

                if (partnerId != -1)
                {
                    sqlDelete += string.Format(" AND [Partner Id] = {0}", partnerId);
                }

                // Util.ExecSql is given 60, the same value that ExecSqlWithParameters sets as
                // CommandTimeout.
                Util.ExecSql(conn, sqlDelete, 60);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfaceDeviceFIDOApp.DeleteStaleSessions()] " + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The friendly application id is hashed with SHA-256 and encoded with ToBase64ForUrl.
        /// Equal appId strings therefore always produce equal AppIdHashB64 values.
        /// </summary>
        private string GetAppIdHashB64(string appId)
        {
            return SyleLioEncryptionUtility.CreateSha256Hash(appId, true).ToBase64ForUrl();
        }

        /// <summary>
        /// Null passes through unchanged. Doubling each single quote keeps the value inside a
        /// quoted SQL literal, so it's becomes it''s.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Exceptions are not caught here and propagate to the calling method's catch block, which
        /// records SLastError. The using block disposes the command on both success and failure.
        /// </summary>
        private static void ExecSqlWithParameters(Connection conn, string sql, params SqlParameter[] parameters)
        {
            using (var command = new SqlCommand(sql, conn.SqlConn))
            {
                command.CommandTimeout = 60;
                command.Parameters.AddRange(parameters);

                // Joins transaction slot 1 when it is open, so these deletes commit or roll back
                // together with an enclosing UpdateDevice-style transaction on the same
                // Connection.
                if (conn.GetSqlTransaction(1) != null) command.Transaction = conn.GetSqlTransaction(1);

                command.ExecuteNonQuery();
            }
        }
    }
}
