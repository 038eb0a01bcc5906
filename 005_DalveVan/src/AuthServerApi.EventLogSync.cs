/*
 * Turns partner audit records into event log sync output and marks the records it returns as
 * synced. SyncEventLog returns at most one pipe-delimited line, while SyncEventLogEx can return a
 * batch as pipe-delimited text or JSON-ready records. Both entry points follow the same path. With
 * no partner, they check the configured sync key and act as a system-wide caller with Id -1,
 * making sure a settings row exists for it. They then load the partner's event category flags,
 * query matching audit rows and format them. Inside one transaction they stamp each row's
 * RemoteSyncDate and store the last synced Id and date in the partner settings. Outcomes are
 * reported both by the return value and by the ErrorMsg and ErrorCode fields set on the instance.
 */
using System;
using System.Web.Script.Serialization;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Configuration;
using DalveVan.Models;
using System.Collections.Generic;
using DalveVan.Enums;

using DalveVan.Extensions;

namespace DalveVan
{
    /// <summary>
    /// Base class for API server calls to Data Processor
    /// </summary>
    public partial class AuthServerApi
    {
        #region Method - SyncEventLog

        /// <summary>
        /// Called by remote server sync service and AuthServer portal
        /// </summary>
        /// <seealso cref="EventLogSyncItem"/>
        public EventLogSyncItem SyncEventLog(Connection conn, TablePartner partner)
        {
            // Stays null unless an audit row is found and both its sync stamp and the settings
            // update commit, so callers must check ErrorCode to tell a failure from "nothing to
            // sync".
            EventLogSyncItem returnItem = null;

            // The key is read from configuration on every call and is only checked when no partner
            // is supplied.
            string syncKey = SyleLioConfiguration.EventLogSyncKey;

            // A null partner means a system-wide sync authorised by the configured key alone;
            // later in this block the partner is replaced by a placeholder with Id -1.
            if (partner == null)
            {
                if (syncKey.IsNullOrEmpty())
                {
                    // The same failure message is used at each check, and the suffixes E1 to E6
                    // mark which step failed.
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE").Replace("%1", "E1");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                            AuditAction.EventLogSynchronization,
                            AuditResultCode.SyncEventLogFailed,
                            AuditSeverity.ActionRequired,
                            AuditType.ServerAuth,
                            ErrorMsg);
                    return null;
                }

                // Surrounding whitespace is ignored before the length check, so a key with 59 real
                // characters and padding still fails with E2.
                if (syncKey.Trim().Length < 60)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE").Replace("%1", "E2");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                            AuditAction.EventLogSynchronization,
                            AuditResultCode.SyncEventLogFailed,
                            AuditSeverity.ActionRequired,
                            AuditType.ServerAuth,
                            ErrorMsg);
                    return null;
                }

                if (partner != null && !syncKey.Trim().Equals(partner.AuthServerLoginPassword) && !partner.AuthServerLoginName.Equals("system", StringComparison.OrdinalIgnoreCase))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE").Replace("%1", "E3");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                        AuditAction.EventLogSynchronization,
                        AuditResultCode.SyncEventLogFailed,
                        AuditSeverity.ActionRequired,
                        AuditType.ServerAuth,
                        ErrorMsg);
                    return null;
                }

                // The placeholder Id -1 becomes the PartnerId for the settings lookup and the
                // audit query, and the user-name step below tests for it to print "System".
                partner = new TablePartner()
                {
                    Id = -1    
                };

                InterfacePartnerSettings p = new InterfacePartnerSettings();
                // The system caller needs its own settings row; when none exists, one is created
                // with all five event categories enabled.
                TablePartnerSettings x = p.FindPartnerSettingsByPartnerId(conn, partner.Id);

                if (x == null)
                {
                    // Every flag is "1", so a fresh system-wide sync picks up events of every
                    // severity until the row is edited.
                    x = new TablePartnerSettings()
                    {
                        PartnerId = -1,
                        EventSpoolerError = "1",
                        EventSpoolerWarning = "1",
                        EventSpoolerActionRequired = "1",
                        EventSpoolerInfo = "1",
                        EventSpoolerSuccess = "1",
                    };

                    // An insert failure is swallowed on the assumption that the row already
                    // exists; the lookup that follows is what decides whether settings are really
                    // there (E4).
                    try
                    {
                        p.InsertPartnerSettings(conn, x);
                    }
                    catch (Exception)
                    {
                        // do nothing - assume exists.
                    }
                }
            }
            try
            {
                InterfacePartnerSettings y = new InterfacePartnerSettings();
                // This lookup runs for real partners and for the system placeholder, so it is the
                // single point where missing settings stop the sync.
                TablePartnerSettings retrievedPartnerSettings = y.FindPartnerSettingsByPartnerId(conn, partner.Id);
                if (retrievedPartnerSettings == null)
                {
                    // Unlike the E5 and E6 paths, this failure and the one below also write an
                    // audit record, tagged with the partner Id.
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED").Replace("%1", "E4");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                        AuditAction.EventLogSynchronization,
                        AuditResultCode.SyncEventLogFailed,
                        AuditSeverity.ActionRequired,
                        AuditType.ServerAuth,
                        ErrorMsg,
                        partner.Id);
                    return null;
                }

                // Each flag holds the string "0" when a category is off; only when all five are
                // "0" does the call stop, with the NothingToSync code and a null return.
                if (retrievedPartnerSettings.EventSpoolerSuccess.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerError.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerWarning.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerActionRequired.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerInfo.Equals("0"))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_NO_EVENTS_SELECTED");
                    ErrorCode = AuditResultCode.SyncEventLogNothingToSync;
                    WriteAuditRecord(
                        AuditAction.EventLogSynchronization,
                        AuditResultCode.SyncEventLogNothingToSync,
                        AuditSeverity.ActionRequired,
                        AuditType.ServerAuth,
                        ErrorMsg,
                        partner.Id);

                    return null;
                }

                InterfacePartnerUserAudit d = new InterfacePartnerUserAudit();
                // The five flags are passed as they are, so the query decides which severities to
                // include; it yields one audit row or null.
                DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit a = d.SelectPartnerUserAuditListRemote(
                                                        partner.Id,
                                                        retrievedPartnerSettings.EventSpoolerSuccess,
                                                        retrievedPartnerSettings.EventSpoolerError,
                                                        retrievedPartnerSettings.EventSpoolerWarning,
                                                        retrievedPartnerSettings.EventSpoolerActionRequired,
                                                        retrievedPartnerSettings.EventSpoolerInfo);
                
                // A null row is not an error: the else branch sets the success message with the
                // NothingToSync code, and the method returns null.
                if (a != null)
                {
                    // Build the log line...
                    // Example - "Time | Username | ResultCode | <message> | action | severity"
                    // Format = yyyy-MM-dd HH:mm:ss.fff

                    string logline = "%1 | %2 | %3 | %4 | %5 | %6 | %7 | %8 | %9 | %10 ";

                    // "%10" must be replaced before "%1". Otherwise "%1" would also match the
                    // start of "%10" and leave "<date>0" in the last field, and the serial number
                    // would be lost.
                    logline = logline.Replace("%10", a.PrintedSerialNumber.IsNullOrEmpty() ? "" : a.PrintedSerialNumber)
                        .Replace("%1", a.Date.ToString("yyyy-MM-dd HH:mm:ss.fff") ?? "");

                    string userName = string.Empty;
                    // For the system caller every line shows "System". For a partner, the login
                    // name is looked up only when PartnerUserId is set and not -1, and it stays
                    // empty if the lookup finds no user.
                    if (partner.Id == -1)
                    {
                        userName = "System";
                    }
                    else
                    {
                        if (a.PartnerUserId.HasValue && a.PartnerUserId.Value != -1)
                        {
                            InterfacePartnerUser ip = new InterfacePartnerUser();
                            TablePartnerUser retrievedPartnerUser = ip.GetPartnerUser(conn, a.PartnerUserId.Value);
                            if (retrievedPartnerUser != null)
                            {
                                userName = retrievedPartnerUser.LoginName;
                            }
                        }
                    }


                    // Long results are cut to their first 2000 characters, so a 2500-character
                    // result keeps characters 0 to 1999 before whitespace is flattened.
                    string messageResult = a.Result.ToString();

                    if (messageResult.Length > 2000)
                    {
                        messageResult = messageResult.Substring(0, 2000);
                    }
                    // Newlines, carriage returns and tabs become spaces, so each event stays on
                    // one line of the pipe-delimited output.
                    messageResult = messageResult.Replace('\n', ' ').Replace('\t', ' ').Replace('\r', ' ');

                    // The action label comes from the system message keyed "GEN_LabelAuditAction"
                    // plus the action's Name, and GetSeverity turns the numeric severity into a
                    // text label; missing IP, IPv6 and API key values print as empty fields.
                    logline = logline.Replace("%2", userName)
                        .Replace("%3", a.ResultCode.ToString())
                        .Replace("%4", messageResult)
                        .Replace("%5", GetSystemMessage("GEN_LabelAuditAction" + AuditAction.Find(a.Action).Name))
                        .Replace("%6", GetSeverity(a.Severity))
                        .Replace("%7", a.IPv4.IsNullOrEmpty() ? "" : a.IPv4)
                        .Replace("%8", a.IPv6.IsNullOrEmpty() ? "" : a.IPv6)
                        .Replace("%9", a.ApiKeyName.IsNullOrEmpty() ? "" : a.ApiKeyName);


                    // The numeric severity and result code travel next to the formatted line, so
                    // callers can filter without parsing the text.
                    returnItem = new EventLogSyncItem()
                    {
                        Message = logline,
                        Severity = a.Severity,
                        ResultCode = a.ResultCode,
                    };

                    try
                    {
                        // One timestamp is shared by the row's RemoteSyncDate and the settings'
                        // LastEventLogSyncDate, so both record the same moment.
                        DateTime dateTimeNow = DateTime.Now;
                        // The record update and the settings update run inside one transaction,
                        // so a rollback in the catch undoes the record's RemoteSyncDate as well.
                        conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);
                        // Stamping the row happens before the settings update in the same
                        // transaction, so both persist or neither does.
                        a.RemoteSyncDate = dateTimeNow;
                        a.UpdateEventLogSyncComplete(conn);

                        // update partner settings
                        retrievedPartnerSettings.LastEventLogSyncId = a.Id;
                        // The settings remember the Id of the row just synced together with the
                        // time of this sync.
                        retrievedPartnerSettings.LastEventLogSyncDate = dateTimeNow;

                        retrievedPartnerSettings.Update(conn);
                        conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);

                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_SUCCEEDED");
                        ErrorCode = AuditResultCode.Success;

                    }
                    catch (Exception ex)
                    {
                        // The exception text fills the %1 slot and " E5" is appended; no audit
                        // record is written here. After rollback the method returns null even
                        // though returnItem was already built.
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED").Replace("%1", ex.Message) + " E5";
                        ErrorCode = AuditResultCode.SyncEventLogFailed;
                        
                        // Rolling back discards the RemoteSyncDate stamp, so the row is left
                        // unsynced.
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        return null;
                    }
                }
                else
                {
                    // The success message with the NothingToSync code tells callers the query ran
                    // but found nothing.
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_SUCCEEDED");
                    ErrorCode = AuditResultCode.SyncEventLogNothingToSync;
                }

            }
            catch (Exception ex)
            {
                // Catches failures from the lookups, the query or the formatting. returnItem is
                // still null at that point, so the method's result is null with code
                // SyncEventLogFailed.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED").Replace("%1", ex.Message) + " E6";
                ErrorCode = AuditResultCode.SyncEventLogFailed;
            }

            // Non-null only on the path where a row was formatted and its sync was committed.
            return returnItem;
        }

        /// <summary>
        /// Enhanced event log sync with batch support and multiple formats
        /// </summary>
        /// <param name="conn">Database connection</param>
        /// <param name="partner">Partner requesting sync</param>
        /// <param name="format">Output format ("piped" or "json")</param>
        /// <param name="maxRecords">Maximum records to return (1-1000)</param>
        /// <param name="startDateUtc">Start date filter</param>
        /// <param name="endDateUtc">End date filter</param>
        /// <param name="ignoreSyncStatus">Ignore sync status flag</param>
        /// <returns>EventLogSyncResult containing records and metadata</returns>
        public EventLogSyncResult SyncEventLogEx(
            Connection conn, 
            TablePartner partner, 
            string format = "piped",
            int maxRecords = 1,
            DateTime? startDateUtc = null,
            DateTime? endDateUtc = null,
            bool ignoreSyncStatus = false)
        {
            // The format string is compared without regard to case: "JSON" or "json" selects Json,
            // while null or any other text selects Piped.
            EventLogSyncResult returnResult = new EventLogSyncResult()
            {
                Format = format?.ToLower() == "json" ? EventLogSyncFormat.Json : EventLogSyncFormat.Piped
            };

            // Validate and cap maxRecords
            if (maxRecords < 1) maxRecords = 1;
            // Example: a request for 0 records becomes 1, and one for 5000 becomes 1000. Piped
            // output is then forced to 1, so a piped request for 50 still returns one line.
            if (maxRecords > 1000) maxRecords = 1000;
            // For piped format, force single record for backwards compatibility
            if (returnResult.Format == EventLogSyncFormat.Piped) maxRecords = 1;

            string syncKey = SyleLioConfiguration.EventLogSyncKey;

            // The same key checks, failure codes and system settings bootstrap as in SyncEventLog
            // apply here before any records are read.
            if (partner == null)
            {
                if (syncKey.IsNullOrEmpty())
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE").Replace("%1", "E1");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                            AuditAction.EventLogSynchronization,
                            AuditResultCode.SyncEventLogFailed,
                            AuditSeverity.ActionRequired,
                            AuditType.ServerAuth,
                            ErrorMsg);
                    return null;
                }

                if (syncKey.Trim().Length < 60)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE").Replace("%1", "E2");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                            AuditAction.EventLogSynchronization,
                            AuditResultCode.SyncEventLogFailed,
                            AuditSeverity.ActionRequired,
                            AuditType.ServerAuth,
                            ErrorMsg);
                    return null;
                }

                if (partner != null && !syncKey.Trim().Equals(partner.AuthServerLoginPassword) && !partner.AuthServerLoginName.Equals("system", StringComparison.OrdinalIgnoreCase))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILURE").Replace("%1", "E3");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                        AuditAction.EventLogSynchronization,
                        AuditResultCode.SyncEventLogFailed,
                        AuditSeverity.ActionRequired,
                        AuditType.ServerAuth,
                        ErrorMsg);
                    return null;
                }

                partner = new TablePartner()
                {
                    Id = -1    
                };

                InterfacePartnerSettings p = new InterfacePartnerSettings();
                TablePartnerSettings x = p.FindPartnerSettingsByPartnerId(conn, partner.Id);

                if (x == null)
                {
                    x = new TablePartnerSettings()
                    {
                        PartnerId = -1,
                        EventSpoolerError = "1",
                        EventSpoolerWarning = "1",
                        EventSpoolerActionRequired = "1",
                        EventSpoolerInfo = "1",
                        EventSpoolerSuccess = "1",
                    };

                    try
                    {
                        p.InsertPartnerSettings(conn, x);
                    }
                    catch (Exception)
                    {
                        // do nothing - assume exists.
                    }
                }
            }
            try
            {
                InterfacePartnerSettings y = new InterfacePartnerSettings();
                // Settings are loaded for the real partner or for the placeholder Id -1, and E4 is
                // raised when neither has a row.
                TablePartnerSettings retrievedPartnerSettings = y.FindPartnerSettingsByPartnerId(conn, partner.Id);
                if (retrievedPartnerSettings == null)
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED").Replace("%1", "E4");
                    ErrorCode = AuditResultCode.SyncEventLogFailed;
                    WriteAuditRecord(
                        AuditAction.EventLogSynchronization,
                        AuditResultCode.SyncEventLogFailed,
                        AuditSeverity.ActionRequired,
                        AuditType.ServerAuth,
                        ErrorMsg,
                        partner.Id);
                    return null;
                }

                // When all five category flags are "0", this method returns null just as
                // SyncEventLog does, rather than an empty result.
                if (retrievedPartnerSettings.EventSpoolerSuccess.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerError.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerWarning.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerActionRequired.Equals("0") &&
                    retrievedPartnerSettings.EventSpoolerInfo.Equals("0"))
                {
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_NO_EVENTS_SELECTED");
                    ErrorCode = AuditResultCode.SyncEventLogNothingToSync;
                    WriteAuditRecord(
                        AuditAction.EventLogSynchronization,
                        AuditResultCode.SyncEventLogNothingToSync,
                        AuditSeverity.ActionRequired,
                        AuditType.ServerAuth,
                        ErrorMsg,
                        partner.Id);

                    return null;
                }

                // Get partner name for log messages
                string partnerName = partner.Id == -1 ? "System" : (partner.PartnerName ?? partner.DomainName ?? $"Partner_{partner.Id}");

                // Besides the category flags, the query receives the capped record limit, the
                // optional date range and the ignoreSyncStatus flag, and returns a list that may
                // be null or empty.
                InterfacePartnerUserAudit d = new InterfacePartnerUserAudit();
                System.Collections.Generic.List<DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit> auditRecords = 
                    d.SelectPartnerUserAuditListRemoteMultiple(
                        partner.Id,
                        retrievedPartnerSettings.EventSpoolerSuccess,
                        retrievedPartnerSettings.EventSpoolerError,
                        retrievedPartnerSettings.EventSpoolerWarning,
                        retrievedPartnerSettings.EventSpoolerActionRequired,
                        retrievedPartnerSettings.EventSpoolerInfo,
                        maxRecords,
                        startDateUtc,
                        endDateUtc,
                        ignoreSyncStatus);

                // The transaction starts outside the inner try. If BeginTrans itself throws, the
                // outer catch handles it with E6 and no rollback is attempted.
                if (auditRecords != null && auditRecords.Count > 0)
                {
                    conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

                    try
                    {
                        DateTime dateTimeNow = DateTime.Now;
                        int? lastSyncId = null;

                        // Each row becomes either one JSON record or one pipe-delimited line, and
                        // is stamped as synced unless ignoreSyncStatus is set.
                        foreach (var record in auditRecords)
                        {
                            // Here an unknown user prints as "None", whereas SyncEventLog leaves
                            // it empty; partner rows take login name, email and SSO identity from
                            // fields already on the row instead of a separate user lookup.
                            string userName = "None";
                            string userEmail = string.Empty;
                            string ssoIdentity = string.Empty;
                            
                            if (partner.Id == -1)
                            {
                                userName = "System";
                            }
                            else
                            {
                                userName = record.UserLoginName ?? "None";
                                userEmail = record.UserEmail ?? string.Empty;
                                ssoIdentity = record.SsoIdentity ?? string.Empty;
                            }

                            // A null Result becomes an empty string, then follows the same
                            // 2000-character cut and whitespace flattening as in SyncEventLog.
                            string messageResult = record.Result?.ToString() ?? string.Empty;
                            if (messageResult.Length > 2000)
                            {
                                messageResult = messageResult.Substring(0, 2000);
                            }
                            messageResult = messageResult.Replace('\n', ' ').Replace('\t', ' ').Replace('\r', ' ');

                            string action = GetSystemMessage("GEN_LabelAuditAction" + AuditAction.Find(record.Action).Name);
                            // "N/A" marks rows with no authentication method; otherwise the
                            // method's Name() is used.
                            string authMethodStr = "N/A";
                            if (record.AuthenticationMethod != AuthenticationMethod.None)
                            {
                                authMethodStr = record.AuthenticationMethod.Name();
                            }

                            // JSON records carry partnerName, which is "System" for Id -1, else
                            // PartnerName, else DomainName, else "Partner_<Id>" (for example
                            // "Partner_42"). Missing network and API key values become empty
                            // strings and a missing serial number becomes "N/A".
                            if (returnResult.Format == EventLogSyncFormat.Json)
                            {
                                // JSON format
                                var jsonRecord = new EventLogRecord(
                                    record.Date,
                                    partnerName,
                                    userName,
                                    userEmail,
                                    ssoIdentity,
                                    action,
                                    GetSeverity(record.Severity),
                                    record.ResultCode,
                                    messageResult,
                                    record.IPv4 ?? string.Empty,
                                    record.IPv6 ?? string.Empty,
                                    record.ApiKeyName ?? string.Empty,
                                    record.PrintedSerialNumber ?? "N/A",
                                    authMethodStr);

                                returnResult.Records.Add(jsonRecord);
                            }
                            else
                            {
                                // Legacy pipe-delimited format
                                string logline = string.Format("{0:yyyy-MM-dd HH:mm:ss.fffZ} | {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9} ",
                                    record.Date.ToUniversalTime(), 
                                    userName, 
                                    record.ResultCode, 
                                    messageResult, 
                                    action,
                                    GetSeverity(record.Severity),
                                    record.IPv4.IsNullOrEmpty() ? "" : record.IPv4,
                                    record.IPv6.IsNullOrEmpty() ? "" : record.IPv6,
                                    record.ApiKeyName.IsNullOrEmpty() ? "" : record.ApiKeyName,
                                    record.PrintedSerialNumber.IsNullOrEmpty() ? "" : record.PrintedSerialNumber);

                                // This line formats the date after ToUniversalTime with a literal
                                // Z and takes ten fields without placeholder replacement. Message
                                // keeps only the latest line, which is enough because piped output
                                // is limited to one record.
                                returnResult.Message = logline; // For backwards compatibility
                            }

                            // These two fields are overwritten for each row, so after the loop
                            // they hold the values of the last row processed.
                            returnResult.Severity = record.Severity;
                            returnResult.ResultCode = record.ResultCode;

                            // Mark as synced unless ignoring sync status
                            if (!ignoreSyncStatus)
                            {
                                // Rows are stamped only when sync status is honoured. lastSyncId
                                // ends up as the Id of the last row stamped.
                                record.RemoteSyncDate = dateTimeNow;
                                record.UpdateEventLogSyncComplete(conn);
                                lastSyncId = record.Id;
                            }
                        }

                        // Update partner settings with last sync info
                        if (!ignoreSyncStatus && lastSyncId.HasValue)
                        {
                            // Settings change only if at least one row was stamped, so a run with
                            // ignoreSyncStatus leaves LastEventLogSyncId and LastEventLogSyncDate
                            // untouched even though the transaction still commits.
                            retrievedPartnerSettings.LastEventLogSyncId = lastSyncId.Value;
                            retrievedPartnerSettings.LastEventLogSyncDate = dateTimeNow;
                            retrievedPartnerSettings.Update(conn);
                        }

                        conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);

                        // Count is the number of rows the query returned, whether or not they were
                        // stamped.
                        returnResult.Count = auditRecords.Count;
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_SUCCEEDED");
                        ErrorCode = AuditResultCode.Success;
                    }
                    catch (Exception ex)
                    {
                        // Any failure while formatting or stamping rolls back every stamp in the
                        // batch and the settings update, then returns null with the E5 suffix and
                        // no audit record.
                        ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED").Replace("%1", ex.Message) + " E5";
                        ErrorCode = AuditResultCode.SyncEventLogFailed;
                        conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);
                        return null;
                    }
                }
                else
                {
                    // Unlike SyncEventLog, an empty query still returns a result object, with
                    // Count 0 and the NothingToSync code.
                    returnResult.Count = 0;
                    ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_SUCCEEDED");
                    ErrorCode = AuditResultCode.SyncEventLogNothingToSync;
                }
            }
            catch (Exception ex)
            {
                // Failures outside the transaction, such as the settings lookup or the query, end
                // here with the E6 suffix and a null result.
                ErrorMsg = GetSystemMessage("ASAPI_PARTNER_EVENTLOG_SYNC_FAILED").Replace("%1", ex.Message) + " E6";
                ErrorCode = AuditResultCode.SyncEventLogFailed;
                return null;
            }

            // Reached only on a committed batch or an empty query; every other path has returned
            // null.
            return returnResult;
        }

        #endregion

        #region Event Logging

        /// <summary>
        /// Maps the stored numeric severity to the short label used in piped lines and JSON
        /// records.
        /// </summary>
        private static string GetSeverity(int severity)
        {
            switch (severity)
            {
                case (int)AuditSeverity.Success:
                    return "SUCCESS";
                case (int)AuditSeverity.Information:
                    return "INFO";
                case (int)AuditSeverity.Warning:
                    return "WARNING";
                case (int)AuditSeverity.ActionRequired:
                    return "ACTION";
                case (int)AuditSeverity.Severe:
                    return "ERROR";
                default:
                    // Values outside the known severities are printed as their number, so an
                    // unmapped 42 yields "42" instead of failing.
                    return $"{severity}";
            }
        }

        /// <summary>
        /// Event Log Format options
        /// </summary>
        public enum EventLogSyncFormat
        {
            /// <summary>
            /// Legacy pipe-delimited format (backwards compatible)
            /// </summary>
            Piped = 0,
            /// <summary>
            /// JSON format
            /// </summary>
            Json = 1
        }

        /// <summary>
        /// This class is used to return SyncEventLog response
        /// </summary>
        public class EventLogSyncItem
        {
            /// <summary>Built piped log message</summary>
            public string Message;
            /// <summary>Event severity</summary>
            public int Severity;
            /// <summary>Event result code</summary>
            public int ResultCode;
        }

        /// <summary>
        /// Enhanced result class supporting batch sync and multiple formats.
        /// </summary>
        public class EventLogSyncResult
        {
            /// <summary>
            /// Output format (Piped or Json)
            /// </summary>
            public EventLogSyncFormat Format { get; set; }

            /// <summary>
            /// Number of records available/returned
            /// </summary>
            public int Count { get; set; }

            /// <summary>
            /// Built piped/text log message (for Piped format)
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// Event severity (from last record)
            /// </summary>
            public int Severity { get; set; }

            /// <summary>
            /// Event result code (from last record)
            /// </summary>
            public int ResultCode { get; set; }

            /// <summary>
            /// List of event log records (for JSON format with batch support)
            /// </summary>
            public List<EventLogRecord> Records { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            public EventLogSyncResult()
            {
                // Records is never null, so SyncEventLogEx can add JSON records without a check;
                // in piped format it stays empty.
                Records = new List<EventLogRecord>();
            }
        }

        #endregion

        #region Provision Applet API Name/Password

        /// <summary>
        /// Specifies information required to provision mobile application
        /// </summary>
        public class ProvisionMobile
        {
            /// <summary>
            /// Mobile username
            /// </summary>
            public string Username { get; set; }

            /// <summary>
            /// Mobile account name will be assigned to created mobile applet. Only required if using API key vs OAuth credentials
            /// </summary>
            public string RelyingParty { get; set; }

            /// <summary>
            /// Mobile Relying Party Account name Only required if using API key vs OAuth credentials
            /// </summary>
            public string Account { get; set; }
            
            /// <summary>
            /// Optional. The token that lets the user perform
            /// the registration operation again just in case the first
            /// challenge operation fails. The provision token TTL (Time-To-Live) is 24 hours. The token is automatically refreshed on every request
            /// </summary>
            public string ProvisionToken { get; set; }
            
            /// <summary>
            /// Mobile usage options
            /// </summary>
            public MobileUsage MobileUsage { get; set; }

            /// <summary>
            /// Set to false if key(s) are to be exclusively used by this device. This instructs the mobile SDK not to export the 
            /// device private keys.
            /// </summary>
            public bool Exportable { get; set; }
        }

        #endregion

        #region SCIM User Syncronization

        /// <summary>
        /// SCIM attribute values
        /// </summary>
        public class SyncDirectoryUser
        {
            /// <summary>
            /// SCIM last name
            /// </summary>
            public string SirName { get; set; }
            /// <summary>
            /// SCIM first name
            /// </summary>
            public string GivenName { get; set; }
            /// <summary>
            /// SCIM user name
            /// </summary>
            public string Username { get; set; }
            /// <summary>
            /// SCIM email
            /// </summary>
            public string Email { get; set; }
            /// <summary>
            /// SCIM mobile number
            /// </summary>
            public string MobileNumber { get; set; }
            /// <summary>
            /// SCIM user status
            /// </summary>
            public string Status { get; set; }
            /// <summary>
            /// SCIM user additional status info
            /// </summary>
            public string AdditionalStatusInfo { get; set; }
        }
        
        #endregion
    }
}
