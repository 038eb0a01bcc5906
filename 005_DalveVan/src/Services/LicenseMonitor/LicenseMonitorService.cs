/*
 * Emails administrators when a license is a fixed number of days from expiring: the global license
 * from the license file, and on hosted installs also each tenant's PartnerSettings expiration
 * date. CheckAndNotifyLicenseExpiration reads the license and then runs the global check, plus the
 * tenant loop when hosted. Both follow the same steps: compute whole days left, stop if expired or
 * not an alert day, check today's audit records for an earlier run, load recipients, send through
 * SendNotifications, and write a summary audit record. WasNotificationSentToday searches for that
 * summary's wording, so the two must change together. The caller's Connection is used for every
 * query.
 */
namespace DalveVan.Services.LicenseMonitor
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using DalveVan.Constants;
    using DalveVan.Database;
    using DalveVan.Enums;
    using DalveVan.Extensions;
    using DalveVan.Services.Audit;
    using DalveVan.Services.Notification;
    using DalveVan.Services.Notification.Models;
    using DalveVan.Utility;
    using PelreZa.Services.Notification;

    /// <summary>
    /// Implementation of ILicenseMonitorService.
    /// Checks for expiring licenses and sends email notifications to administrators.
    /// </summary>
    public class LicenseMonitorService : ILicenseMonitorService
    {
        /// <summary>
        /// Alert thresholds in days. A send happens only when the days left equal one of these
        /// exactly, so if no run happens on day 30, nothing is sent until day 15. Order does not
        /// matter because only Contains is used.
        /// </summary>
        private static readonly int[] AlertIntervals = { 60, 30, 15, 7, 3, 1 };

        /// <summary>
        /// Created once per monitor instance and reused for every email that SendNotifications
        /// sends.
        /// </summary>
        private readonly NotificationService _notificationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseMonitorService"/> class.
        /// </summary>
        public LicenseMonitorService()
        {
            this._notificationService = new NotificationService();
        }

        /// <summary>
        /// Gets the number of days until license expiration.
        /// Returns int.MaxValue if no expiration date (unlimited license).
        /// </summary>
        public int GetDaysUntilExpiration()
        {
            MfaServerLicense license = new MfaServerLicense();
            if (!license.ReadLicenseFile())
            {
                // A failed read is reported as -1, which is also what a license that expired
                // yesterday would produce.
                return -1; // Error reading license
            }

            if (!license.HasExpirationDate)
            {
                return int.MaxValue; // Unlimited license
            }

            // Both sides are cut to dates, so the time of day is ignored. A license expiring on
            // the 10th, checked at 23:59 on the 3rd, gives 7.
            TimeSpan timeUntilExpiration = license.ExpirationDate.Date - DateTime.Now.Date;
            return timeUntilExpiration.Days;
        }

        /// <summary>
        /// Determines if a notification should be sent based on days until expiration.
        /// </summary>
        public bool ShouldSendNotification(int daysUntilExpiration)
        {
            // Exact match only. 7 gives true and 8 gives false. Negative values and int.MaxValue
            // never match.
            return AlertIntervals.Contains(daysUntilExpiration);
        }

        /// <summary>
        /// Checks license expiration and sends notifications if needed.
        ///
        /// Single-tenant: one check against the global license.
        /// Hosted: one global check (to all Super Admins) PLUS iterates every PartnerSettings
        ///         row with a non-null ExpirationDate and notifies that tenant's Admins/SuperAdmins.
        /// </summary>
        public bool CheckAndNotifyLicenseExpiration(Connection conn, out string statusMessage)
        {
            // Assigned first because an out parameter must be set on every path, including the
            // exception path.
            statusMessage = string.Empty;

            try
            {
                MfaServerLicense license = new MfaServerLicense();
                if (!license.ReadLicenseFile())
                {
                    // LastError gives the reason the license file could not be read.
                    statusMessage = "Failed to read license file: " + license.LastError;
                    return false;
                }

                // In hosted mode both checks run one after the other. An exception in either is
                // handled by the catch below, which returns false with the error text.
                if (license.HostedInstall)
                {
                    // Hosted/multi-tenant: check the global license against Super Admins.
                    bool globalNotified = CheckAndNotifyGlobalLicense(conn, license, superAdminOnly: true, out string globalMsg);

                    // PLUS per-tenant expirations to that tenant's Admins/SuperAdmins.
                    bool tenantsNotified = CheckAndNotifyTenantLicenses(conn, license, out string tenantsMsg);

                    // The status combines both results, and the tenant part may span several
                    // lines. The method returns true when either check sent at least one email.
                    statusMessage = $"[Global] {globalMsg}\n[Tenants] {tenantsMsg}";
                    return globalNotified || tenantsNotified;
                }
                else
                {
                    // Single-tenant: use the global license.
                    return CheckAndNotifyGlobalLicense(conn, license, superAdminOnly: false, out statusMessage);
                }
            }
            catch (Exception ex)
            {
                statusMessage = "Error: " + ex.Message;
                // The audit write has its own try, so a failure while logging cannot replace the
                // original error. The method still returns false.
                try
                {
                    AuditService.WriteAuditRecord(
                        AuditAction.Trace,
                        AuditResultCode.SystemTrace,
                        AuditSeverity.Severe,
                        AuditType.ServerAdmin,
                        "LicenseMonitor error: " + ex.Message,
                        partnerId: -1);
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Checks the global license and notifies admins if expiring.
        /// </summary>
        private bool CheckAndNotifyGlobalLicense(Connection conn, MfaServerLicense license, bool superAdminOnly, out string statusMessage)
        {
            statusMessage = string.Empty;

            // A license with no expiry returns true with no email, so it is not reported as a
            // failure.
            if (!license.HasExpirationDate)
            {
                statusMessage = "Global license has no expiration date";
                return true;
            }

            int daysUntilExpiration = (license.ExpirationDate.Date - DateTime.Now.Date).Days;

            // An already expired license returns true and sends nothing. Alerts stop once the
            // expiry date has passed.
            if (daysUntilExpiration < 0)
            {
                statusMessage = $"Global license expired {Math.Abs(daysUntilExpiration)} days ago";
                return true;
            }

            if (!this.ShouldSendNotification(daysUntilExpiration))
            {
                statusMessage = $"Global license: no notification needed. Days until expiration: {daysUntilExpiration}";
                return true;
            }

            // A partnerId of -1 selects the global notification series in
            // WasNotificationSentToday, kept apart from per-tenant records.
            if (this.WasNotificationSentToday(conn, daysUntilExpiration, partnerId: -1))
            {
                statusMessage = $"Global license: notification already sent today for {daysUntilExpiration} day alert";
                return true;
            }

            // Global admins: SuperAdmin only for hosted, both roles for single-tenant.
            List<TablePartnerUser> admins = this.GetAdminsForPartner(conn, partnerIdFilter: null, superAdminOnly: superAdminOnly);
            // No recipients is the only global outcome that returns false without trying a send.
            if (admins == null || !admins.Any())
            {
                statusMessage = "Global license: no admin users found to notify";
                return false;
            }

            int successCount;
            int failureCount;
            // GlobalLicenseFacade supplies the expiry date, license type and user limit that
            // SendNotifications puts into each email.
            this.SendNotifications(conn, admins, new GlobalLicenseFacade(license), daysUntilExpiration, out successCount, out failureCount);

            // The summary is written with a Success code even when every send failed.
            // WasNotificationSentToday looks for this exact "License expiring in N days" phrase,
            // so a later run the same day finds it and does not send again for this threshold.
            AuditService.WriteAuditRecord(
                AuditAction.Trace,
                AuditResultCode.Success,
                AuditSeverity.Information,
                AuditType.ServerAdmin,
                $"License expiring in {daysUntilExpiration} days. Notified {successCount} admins ({failureCount} failures).",
                partnerId: -1);

            statusMessage = $"Global license: sent {successCount} notifications ({failureCount} failures) for {daysUntilExpiration} day alert";
            // True only if at least one administrator received the email.
            return successCount > 0;
        }

        /// <summary>
        /// Iterates every tenant's PartnerSettings row with a non-null ExpirationDate
        /// and notifies that tenant's Admins and Super Admins of an upcoming expiration.
        /// </summary>
        private bool CheckAndNotifyTenantLicenses(Connection conn, MfaServerLicense license, out string statusMessage)
        {
            // Collects one status line per tenant that is skipped or notified, returned as one
            // multi-line message.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool anyNotificationSent = false;

            List<TablePartnerSettings> tenantSettings = this.GetAllTenantExpirations(conn);
            // An empty list also results when GetAllTenantExpirations failed its query, since it
            // returns an empty list on error.
            if (tenantSettings == null || tenantSettings.Count == 0)
            {
                statusMessage = "Hosted tenants: no tenant settings with an expiration date found";
                return false;
            }

            foreach (TablePartnerSettings settings in tenantSettings)
            {
                // The query already excludes null dates. This guard also keeps
                // TenantLicenseFacade's ExpirationDate.Value from throwing.
                if (!settings.ExpirationDate.HasValue)
                {
                    continue;
                }

                int daysUntilExpiration = (settings.ExpirationDate.Value.Date - DateTime.Now.Date).Days;

                if (daysUntilExpiration < 0)
                {
                    sb.AppendLine($"Tenant {settings.PartnerId}: expired {Math.Abs(daysUntilExpiration)} day(s) ago — skipping");
                    continue;
                }

                if (!this.ShouldSendNotification(daysUntilExpiration))
                {
                    sb.AppendLine($"Tenant {settings.PartnerId}: {daysUntilExpiration} days — not an alert interval");
                    continue;
                }

                // The duplicate check uses the tenant's PartnerId, so each tenant's alerts are
                // counted separately from the global series and from other tenants.
                if (this.WasNotificationSentToday(conn, daysUntilExpiration, settings.PartnerId))
                {
                    sb.AppendLine($"Tenant {settings.PartnerId}: notification already sent today for {daysUntilExpiration} day alert");
                    continue;
                }

                // Admins (and Super Admins) for this tenant.
                List<TablePartnerUser> admins = this.GetAdminsForPartner(conn, settings.PartnerId, superAdminOnly: false);
                if (admins == null || !admins.Any())
                {
                    sb.AppendLine($"Tenant {settings.PartnerId}: no Admins or Super Admins found to notify");
                    continue;
                }

                // Pairs the global license with this tenant's settings. The email shows the
                // tenant's expiry date and user limit.
                var tenantFacade = new TenantLicenseFacade(license, settings);
                int successCount;
                int failureCount;
                this.SendNotifications(conn, admins, tenantFacade, daysUntilExpiration, out successCount, out failureCount);

                // Logged under the tenant's PartnerId so WasNotificationSentToday finds it for
                // this tenant on later runs today.
                AuditService.WriteAuditRecord(
                    AuditAction.Trace,
                    AuditResultCode.Success,
                    AuditSeverity.Information,
                    AuditType.ServerAdmin,
                    $"License expiring in {daysUntilExpiration} days. Notified {successCount} admins ({failureCount} failures).",
                    partnerId: settings.PartnerId);

                sb.AppendLine($"Tenant {settings.PartnerId}: sent {successCount} notifications ({failureCount} failures) for {daysUntilExpiration} day alert");
                // One successful email is enough to mark the whole tenant pass as having notified
                // someone.
                if (successCount > 0) anyNotificationSent = true;
            }

            // TrimEnd drops the line break that AppendLine leaves after the last tenant line.
            statusMessage = sb.ToString().TrimEnd();
            return anyNotificationSent;
        }

        /// <summary>
        /// Shared notification-send loop against an arbitrary License-like facade.
        /// </summary>
        private void SendNotifications(Connection conn,
                                       List<TablePartnerUser> admins,
                                       ILicenseFacade licenseFacade,
                                       int daysUntilExpiration,
                                       out int successCount,
                                       out int failureCount)
        {
            // Both counters start at zero, and their sum equals the number of admins passed in.
            successCount = 0;
            failureCount = 0;

            foreach (TablePartnerUser admin in admins)
            {
                // A user with no email counts as a failure without a send attempt or an audit
                // record.
                if (admin.Email.IsNullOrEmpty())
                {
                    failureCount++;
                    continue;
                }

                // Builds the template values. The expiry date uses yyyy-MM-dd. ProductVersion is
                // the running assembly's version. CurrentDate is the server's local time.
                var placeholderBuilder = new PlaceholderBuilder
                {
                    User = admin,
                    LicenseDaysRemaining = daysUntilExpiration,
                    LicenseExpirationDate = licenseFacade.ExpirationDate.ToString("yyyy-MM-dd"),
                    LicenseType = licenseFacade.LicenseType,
                    MaxUsers = licenseFacade.MaxUsersDisplay,
                    SupportEmail = "support@mfa-vendor.example",
                    SupportPhone = "1-800-555-0100",
                    ProductVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    CurrentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                };

                // One call per admin, with only that admin as recipient and the admin's own
                // PartnerId as context. The last two arguments are passed as null.
                NotificationResult result = this._notificationService.SendEmail(conn, admin.PartnerId, NotificationTemplateEnum.LicenseExpiring, new[] { admin.Email }, placeholderBuilder.ToDictionary(), null, null);

                if (result.Success)
                {
                    successCount++;
                }
                else
                {
                    // Each failed send is audited with the user's login name and ids. Successful
                    // sends are only counted, and the caller writes one summary record for them.
                    failureCount++;
                    AuditService.WriteAuditRecord(
                        AuditAction.SendEmail,
                        AuditResultCode.EmailSendError,
                        AuditSeverity.Warning,
                        AuditType.ServerAdmin,
                        $"Failed to send LicenseExpiring notification to {admin.LoginName}: {result.ErrorMessage}",
                        partnerId: admin.PartnerId,
                        partnerUserId: admin.Id);
                }
            }
        }

        /// <summary>
        /// Gets Admins (and optionally Super Admins) for a given partner.
        /// When <paramref name="partnerIdFilter"/> is null, queries across all partners.
        /// </summary>
        private List<TablePartnerUser> GetAdminsForPartner(Connection conn, int? partnerIdFilter, bool superAdminOnly)
        {
            InterfacePartnerUser interfacePartnerUser = new InterfacePartnerUser();

            // Converts the two role enum values into the privilege values stored in PartnerUser
            // before they go into the query text.
            var superAdminPriv = SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(AdminRoleEnum.SuperAdministrator);
            var adminPriv = SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(AdminRoleEnum.Administrator);

            // With superAdminOnly set, only super administrators match. Otherwise either privilege
            // matches.
            string rolesFilter = superAdminOnly
                ? $"[Admin Privilege] = '{superAdminPriv}'"
                : $"([Admin Privilege] = '{superAdminPriv}' OR [Admin Privilege] = '{adminPriv}')";

            // A null partner filter adds no clause, so users from all partners are returned.
            string partnerFilter = partnerIdFilter.HasValue
                ? $"AND [Partner Id] = {partnerIdFilter.Value}"
                : string.Empty;

            // Returns only ids of users who are not disabled and have a non-empty email. Sorting
            // by partner and then login name fixes the order in which emails are sent.
            string query = $@"
                SELECT [Id] FROM PartnerUser
                WHERE {rolesFilter}
                  AND [Disabled Date] IS NULL
                  AND [Email] IS NOT NULL
                  AND [Email] != ''
                  {partnerFilter}
                ORDER BY [Partner Id], [Login Name]";

            System.Data.DataSet dataSet = interfacePartnerUser.GetPartnerUserList(conn, query);
            // A null or empty result becomes an empty list, so callers never get null from this
            // method.
            if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
            {
                return new List<TablePartnerUser>();
            }

            List<TablePartnerUser> admins = new List<TablePartnerUser>();

            foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
            {
                int userId = row["Id"].ToInt32();
                // Each id is reloaded as a full user record with one extra query. Ids that no
                // longer load are dropped without notice.
                TablePartnerUser user = interfacePartnerUser.GetPartnerUser(conn, userId);
                if (user != null)
                {
                    admins.Add(user);
                }
            }

            return admins;
        }

        /// <summary>
        /// Returns every PartnerSettings row that has a non-null ExpirationDate.
        /// Used to drive per-tenant license notifications on hosted installs.
        /// </summary>
        private List<TablePartnerSettings> GetAllTenantExpirations(Connection conn)
        {
            // The same list is returned on every path. It is empty on a query error or when no
            // rows match.
            List<TablePartnerSettings> results = new List<TablePartnerSettings>();
            const string sql = @"
                SELECT [Id], [Partner Id], [Expiration Date], [Max Users]
                FROM PartnerSettings
                WHERE [Expiration Date] IS NOT NULL
                ORDER BY [Partner Id]";

            System.Data.DataSet ds;
            try
            {
                // Runs directly on conn.SqlConn. If that connection is closed, SqlDataAdapter.Fill
                // opens it and closes it again.
                using (var dataAdapter = new System.Data.SqlClient.SqlDataAdapter(new System.Data.SqlClient.SqlCommand(sql, conn.SqlConn)))
                {
                    ds = new System.Data.DataSet();
                    dataAdapter.Fill(ds, "Table0");
                }
            }
            catch (Exception ex)
            {
                // Log but don't blow up the monitor — the global check is unaffected.
                AuditService.WriteAuditRecord(
                    AuditAction.Trace,
                    AuditResultCode.SystemTrace,
                    AuditSeverity.Warning,
                    AuditType.ServerAdmin,
                    "LicenseMonitor: failed to load tenant expirations: " + ex.Message,
                    partnerId: -1);
                // Logs a warning and returns the empty list instead of throwing. The hosted run
                // then reports that no tenant settings were found.
                return results;
            }

            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                return results;
            }

            foreach (System.Data.DataRow row in ds.Tables[0].Rows)
            {
                // A null Max Users value becomes a null int?, which TenantLicenseFacade shows as
                // "Unlimited".
                results.Add(new TablePartnerSettings
                {
                    Id = row["Id"].ToInt32(),
                    PartnerId = row["Partner Id"].ToInt32(),
                    ExpirationDate = row["Expiration Date"].ToNullableDateTime(),
                    MaxUsers = row["Max Users"] != DBNull.Value
                        ? Convert.ToInt32(row["Max Users"])
                        : (int?)null,
                });
            }

            return results;
        }

        /// <summary>
        /// Checks if a license expiration notification for the given alert threshold was already sent today.
        /// </summary>
        /// <param name="daysUntilExpiration">The alert threshold to look for in today's audit records.</param>
        /// <param name="partnerId">
        /// Which notification series to dedupe against:
        /// <list type="bullet">
        /// <item><description><c>-1</c> = global license (audit PartnerId must be NULL)</description></item>
        /// <item><description><c>&gt;0</c> = per-tenant license (audit PartnerId matches this tenant)</description></item>
        /// </list>
        /// </param>
        private bool WasNotificationSentToday(Connection conn, int daysUntilExpiration, int partnerId)
        {
            // -1 maps to an IS NULL test for global records. Any other value must match the audit
            // row's Partner Id exactly.
            string partnerFilter = (partnerId == -1)
                ? "[Partner Id] IS NULL"
                : $"[Partner Id] = {partnerId}";

            // Finds any Success trace record from today whose Result text contains the summary
            // phrase. For N=7 it matches "License expiring in 7 days. Notified 2 admins (0
            // failures).". The day comes from the database's GETDATE, while the days left come
            // from the application server's DateTime.Now.
            string sql = $@"
                SELECT TOP 1 1 FROM PartnerUserAudit
                WHERE [Action]     = {AuditAction.Trace.Id}
                  AND [ResultCode] = {AuditResultCode.Success.Code}
                  AND [Result]     LIKE '%License expiring in {daysUntilExpiration} days%'
                  AND {partnerFilter}
                  AND CAST([Date] AS DATE) = CAST(GETDATE() AS DATE)
                ORDER BY [Date] DESC";

            var dataSetResult = global::DalveVan.AuthServerAPI.Database.tables.TablePartnerUserAudit.GetDataSet(conn, sql);

            // True only when at least one matching row exists. A null or empty result means
            // nothing has been sent today.
            return dataSetResult != null && dataSetResult.Tables.Count > 0 && dataSetResult.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// Adapts global or tenant license data into the shape needed for notification placeholders.
        /// </summary>
        private interface ILicenseFacade
        {
            /// <summary>
            /// The calendar expiry date. SendNotifications formats it as yyyy-MM-dd for the email.
            /// </summary>
            DateTime ExpirationDate { get; }
            string LicenseType { get; }
            string MaxUsersDisplay { get; }
        }

        /// <summary>
        /// Adapter exposing the global license in the shape the notification logic expects.
        /// </summary>
        private class GlobalLicenseFacade : ILicenseFacade
        {
            /// <summary>
            /// The license read from file. All three members below get their values from it.
            /// </summary>
            private readonly MfaServerLicense _lic;

            public GlobalLicenseFacade(MfaServerLicense lic)
            {
                this._lic = lic;
            }

            public DateTime ExpirationDate => this._lic.ExpirationDate;
            public string LicenseType
            {
                get
                {
                    // The type depends only on the HostedInstall flag of the license file.
                    if (!_lic.HostedInstall)
                    {
                        return "Single Tenant";
                    }
                    else
                    {
                        return "Multi-Tenant";
                    }
                }
            }
            /// <summary>
            /// Zero or negative is shown as "Unlimited". For example, 0 gives "Unlimited" and 250
            /// gives "250".
            /// </summary>
            public string MaxUsersDisplay =>
                this._lic.MaxUsers <= 0 ? "Unlimited" : this._lic.MaxUsers.ToString();
        }

        /// <summary>
        /// Adapter exposing a tenant's PartnerSettings row in the same shape.
        /// </summary>
        private class TenantLicenseFacade : ILicenseFacade
        {
            private readonly MfaServerLicense _lic;
            /// <summary>
            /// This tenant's settings row, which supplies the expiry date and user limit shown in
            /// the email.
            /// </summary>
            private readonly TablePartnerSettings _settings;

            public TenantLicenseFacade(MfaServerLicense lic, TablePartnerSettings settings)
            {
                this._lic = lic;
                this._settings = settings;
            }

            // Caller guarantees ExpirationDate.HasValue before using this adapter.
            public DateTime ExpirationDate => this._settings.ExpirationDate.Value;
            /// <summary>
            /// Tenant alerts always describe the license as Single Tenant, whatever the install
            /// mode.
            /// </summary>
            public string LicenseType => "Single Tenant";
            /// <summary>
            /// A missing or non-positive limit is shown as "Unlimited". Otherwise the number is
            /// shown as it is, for example 50 gives "50".
            /// </summary>
            public string MaxUsersDisplay =>
                !this._settings.MaxUsers.HasValue || this._settings.MaxUsers.Value <= 0
                    ? "Unlimited"
                    : this._settings.MaxUsers.Value.ToString();
        }
    }
}
