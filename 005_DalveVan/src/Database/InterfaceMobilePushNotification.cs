/*
 * Database access for mobile push notification device records, built on
 * TableMobilePushNotification. Lookup and update methods that return a value catch exceptions,
 * record a tagged message in SLastError, and return null, an empty string or false. Delete, insert
 * and token-update calls do not catch, so their exceptions reach the caller. The token list query
 * is assembled as SQL text from optional filters and run through GetDataSet.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DalveVan.Enums;
using DalveVan.Extensions;

namespace DalveVan.Database
{
    public class InterfaceMobilePushNotification : LastErrorBase
    {
        /// <summary>
        /// No try block here, so a database exception from the delete reaches the caller unchanged.
        /// </summary>
        public void DeleteMobilePushNotificationByDeviceId(Connection conn, int partnerId, int deviceId)
        {
            TableMobilePushNotification table = new TableMobilePushNotification();
            table.DeleteByDeviceId(conn, partnerId, deviceId);
        }

        /// <summary>
        /// Returns null both when no row matches the partner, user and token and when the query
        /// throws; only the second case sets SLastError.
        /// </summary>
        public TableMobilePushNotification FindDevice(Connection conn, int partnerId, int partnerUserId, string mobileNotificationToken)
        {
            TableMobilePushNotification table = new TableMobilePushNotification();
            try
            {
                if (table.Select(conn, partnerId, partnerUserId, mobileNotificationToken))
                {
                    return table;     // Found.
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceMobilePushNotification.FindDevice()] " + ex.Message;
            }
            return null;    // Not found.
        }

        /// <summary>
        /// Same null-on-miss-or-error contract as FindDevice, keyed by device id instead of token.
        /// </summary>
        public TableMobilePushNotification FindDeviceByDeviceId(Connection conn, int partnerId, int partnerUserId, int deviceId)
        {
            TableMobilePushNotification table = new TableMobilePushNotification();
            try
            {
                if (table.SelectByDeviceId(conn, partnerId, partnerUserId, deviceId))
                {
                    return table;     // Found.
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceMobilePushNotification.FindDeviceByDeviceId()] " + ex.Message;
            }
            return null;    // Not found.
        }

        /// <summary>
        /// Returns an empty string for a null or empty token, for no match, and for a query error,
        /// so callers cannot tell these apart without checking SLastError.
        /// </summary>
        public string FindMobileDeviceNameByToken(Connection conn, int partnerId, int partnerUserId, string token)
        {
            string mobileDeviceName = string.Empty;

            if (!string.IsNullOrEmpty(token))
            {
                try
                {
                    TableMobilePushNotification table = new TableMobilePushNotification();
                    if (table.SelectByMobileDeviceToken(conn, partnerId, partnerUserId, token))
                    {
                        // The name is the ToString of the loaded Device value, so its form depends
                        // on that type.
                        mobileDeviceName = table.Device.ToString();
                    }
                }
                catch (Exception ex)
                {
                    SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceMobilePushNotification.FindMobileDeviceNameByToken()] " + ex.Message;
                }
            }

            return mobileDeviceName;
        }

        /// <summary>
        /// Passes a null username, so the private query filters on partnerUserId rather than on a
        /// user name.
        /// </summary>
        public DataSet GetPushNotificationList(Connection conn, int partnerId, int partnerUserId, int pushType, int deviceId, string excludeToken = null)
        {
            return GetPushNotificationList(conn, partnerId, partnerUserId, (string)null, pushType, deviceId, excludeToken);
        }

        /// <summary>
        /// Like the token update below, this has no exception handling, so failures propagate.
        /// </summary>
        public void InsertMobilePushNotification(Connection conn, TableMobilePushNotification mobilePushNotification)
        {
            mobilePushNotification.Add(conn);
        }

        public void UpdateMobilePushNotification(Connection conn, int partnerId, int pushType, string oldToken, string newToken)
        {
            TableMobilePushNotification table = new TableMobilePushNotification();
            table.UpdateDeviceToken(conn, partnerId, pushType, oldToken, newToken);
        }

        /// <summary>
        /// True only when the update call returns without throwing; it does not report how many
        /// rows changed.
        /// </summary>
        public bool UpdateMobilePushNotificationLastUsedDate(Connection conn, int partnerId, int partnerUserId, string token)
        {
            TableMobilePushNotification table = new TableMobilePushNotification();
            try
            {
                table.UpdateMobilePushNotificationLastUsedDate(conn, partnerId, partnerUserId, token);
                return true;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceMobilePushNotification.UpdateMobilePushNotificationLastUsedDate()] " + ex.Message;
            }

            return false;
        }

        public bool UpdateMobilePushNotificationUserName(Connection conn, int partnerId, int partnerUserId, string partnerUserLogonName)
        {
            TableMobilePushNotification table = new TableMobilePushNotification();
            try
            {
                table.UpdateMobilePushNotificationUserName(conn, partnerId, partnerUserId, partnerUserLogonName);
                return true;
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceMobilePushNotification.UpdateMobilePushNotificationUserName()] " + ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Builds a DISTINCT token query over MobilePushNotification joined to Device, adding one
        /// filter per supplied argument, and returns null with SLastError set if building or
        /// running it throws.
        /// </summary>
        private DataSet GetPushNotificationList(Connection conn, int partnerId, int partnerUserId, string username, int pushType, int deviceId, string excludeToken = null)
        {
            try
            {
                StringBuilder sql = new StringBuilder("SELECT DISTINCT ");
                // iOS rows return the token and APNs topic joined with a colon, e.g. token abc and
                // topic t give abc:t, still under the column name Token.
                if (pushType == (short)PushTypeEnum.iOs)
                {
                    sql.Append("CONCAT(Token,':',ApnsTopic) as Token ");
                }
                else
                {
                    sql.Append("Token ");
                }
                // Without an exclusion, rows need a non-null, non-empty token. With one, the
                // inequality test also drops NULL tokens, because a comparison with NULL is not
                // true in SQL.
                if (excludeToken.IsNullOrEmpty())
                {
                    sql.Append("FROM MobilePushNotification, Device ")
                        .Append("WHERE [Token] is not NULL AND [Token] <> ''");
                }
                else
                {
                    sql.Append("FROM MobilePushNotification, Device ")
                        .Append("WHERE [Token] <> '").Append(excludeToken.Replace("'", "''")).Append("'")
                        .Append(" AND [Token] <> ''");
                }
                // The join between the two tables is written as a WHERE condition, and rows whose
                // device has Deleted status are left out.
                sql.Append(" AND [Push Type] = ").Append(pushType)
                    .Append(" AND Device.Status != ").Append((short)DeviceEnabledStatusEnum.Deleted)
                    .Append(" AND Device.Id = MobilePushNotification.[Device Id]");

                if (pushType == (short)PushTypeEnum.iOs)
                {
                    // An iOS row without a topic would produce an unusable token:topic value, so
                    // such rows are filtered out.
                    sql.Append(" AND [ApnsTopic] is not NULL AND [ApnsTopic] <> ''");
                }
                // A non-null username filters on the stored user name, with quotes doubled;
                // otherwise the numeric user id is used.
                if (username != null)
                {
                    sql.Append(" AND [Partner User] = '").Append(username.Replace("'", "''")).Append("'");
                }
                else
                {
                    sql.Append(" AND [Partner User Id] = ").Append(partnerUserId);
                }
                // A value of -1 for partnerId or deviceId turns off that filter, so the query
                // spans all partners or all devices.
                if (partnerId != -1)
                {
                    sql.Append(" AND MobilePushNotification.[Partner Id] = ").Append(partnerId);
                }
                if (deviceId != -1)
                {
                    sql.Append(" AND [Device Id] = ").Append(deviceId);
                }
                TableMobilePushNotification table = new TableMobilePushNotification();
                return table.GetDataSet(conn, sql.ToString());
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [InterfaceMobilePushNotification.GetPushNotificationList()] " + ex.Message;
            }
            return null;
        }
    }
}
