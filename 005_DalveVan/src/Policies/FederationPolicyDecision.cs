/*
 * Decides whether one user may sign in to one SSO application by checking each policy assigned to
 * that user for that app. Evaluate loads the assignment rows through the data provider, then loads
 * each policy and runs EvaluateSinglePolicy on it. That method combines an IP prefix check with
 * ValidatePolicyAccessTimes for today's window. Evaluate tallies the passes and the failures by
 * enforcement mode, stores the outcome in Result, and writes exactly one audit record through
 * WriteAuditRecord on every path. PolicyDecisionResult, PolicyDecisionSummary and
 * PolicyDecisionAnalysis hold that outcome and serialize it to JSON for the audit record.
 */
using Newtonsoft.Json;
using DalveVan.Constants;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Extensions;
using DalveVan.Models;
using DalveVan.Policies.Interfaces;
using DalveVan.Policies.Providers;
using DalveVan.Services.Audit;
using DalveVan.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DalveVan.Policies
{
    /// <summary>
    /// Evaluates the Federation (SSO application) policies assigned to a user for an SSO application.
    ///
    /// Policy data is read through <see cref="IPolicyDataProvider"/>, which can be passed to the
    /// <see cref="FederationPolicyDecision(Connection, TablePartnerUser, int, string, string, string, IpAddressData, IPolicyDataProvider)"/>
    /// constructor.
    /// </summary>
    public class FederationPolicyDecision
    {
        private readonly Connection _conn;
        private readonly TablePartnerUser _partnerUser;
        private readonly int _ssoAppId;
        /// <summary>
        /// Never null after construction: a null caller IP becomes an empty string, and that string
        /// is what the whitelist check and the %1 message placeholders receive.
        /// </summary>
        private readonly string _callerIpAddress;
        /// <summary>
        /// Optional; when it is null or empty, the weekday and time checks use the server clock
        /// without conversion.
        /// </summary>
        private readonly string _userTimeZone;
        private readonly string _apiKeyName;
        /// <summary>
        /// May be null; it is passed unchanged to every audit record.
        /// </summary>
        private readonly IpAddressData _ipAddressData;
        /// <summary>
        /// Source of assignment rows and policy rows; the constructor can replace it, and
        /// DefaultPolicyDataProvider is used otherwise.
        /// </summary>
        private readonly IPolicyDataProvider _policyDataProvider;

        /// <summary>
        /// Null until Evaluate runs; every Evaluate path, including the exception path, replaces
        /// it.
        /// </summary>
        public PolicyDecisionResult Result { get; private set; }

        /// <summary>
        /// Set only when Evaluate catches an exception, and then to that exception's message;
        /// nothing in this class clears it afterwards.
        /// </summary>
        public string LastError { get; private set; }

        public FederationPolicyDecision(
            Connection conn,
            TablePartnerUser partnerUser,
            int ssoAppId,
            string callerIpAddress,
            string userTimeZone = null,
            string apiKeyName = null,
            IpAddressData ipAddressData = null,
            IPolicyDataProvider policyDataProvider = null)
        {
            // Only the connection and the user are mandatory; a null for either throws here
            // instead of failing later inside Evaluate.
            _conn = conn ?? throw new ArgumentNullException(nameof(conn));
            _partnerUser = partnerUser ?? throw new ArgumentNullException(nameof(partnerUser));
            _ssoAppId = ssoAppId;
            _callerIpAddress = callerIpAddress ?? string.Empty;
            _userTimeZone = userTimeZone;
            // Key name written on every audit record when the caller supplies none.
            _apiKeyName = apiKeyName ?? "PelreZa Federation Policy";
            _ipAddressData = ipAddressData;
            _policyDataProvider = policyDataProvider ?? new DefaultPolicyDataProvider();
        }

        /// <summary>
        /// Executes the Federation policy evaluation and writes a single audit record capturing
        /// every policy that was evaluated and the final access decision.
        /// </summary>
        /// <param name="initiator">
        /// Indicates whether the request was IdP-initiated or SP-initiated.
        /// </param>
        public bool Evaluate(FederationInitiator initiator = FederationInitiator.IdP)
        {
            // The counters and the list are declared outside the try so the catch can report how
            // far the loop got before it failed.
            var policyAnalysisCollection = new List<PolicyDecisionAnalysis>();
            int validPolicies = 0;
            int ignoredPolicies = 0;
            int loggedPolicies = 0;
            int enforcedPolicies = 0;

            try
            {
                // A null DataSet denies access as a missing assignment; a DataSet whose first
                // table is empty allows access with no policies checked.
                var userAppPolicies = _policyDataProvider.GetPartnerSsoUserAppsByPartnerIdByPartnerUseridByAppId(
                    _conn, _partnerUser.PartnerId, _partnerUser.Id, _ssoAppId);

                if (userAppPolicies == null)
                {
                    string deniedMsg = SyleLioMessageUtility.GetSystemMessage("SSOPOLICY_NO_USER_APP_ASSIGNMENT");
                    // Falls back to a built-in English message when the lookup returns nothing or
                    // a text that starts with 'Error:'.
                    if (string.IsNullOrEmpty(deniedMsg) || deniedMsg.StartsWith("Error:"))
                    {
                        deniedMsg = $"User {_partnerUser.LoginName} is not assigned to SSO application {_ssoAppId}.";
                    }

                    // Denied with zero counts and ActionRequired severity, which sets this case
                    // apart in the audit log from a policy failure, logged as Severe.
                    Result = new PolicyDecisionResult(false, 0, 0, 0, 0, policyAnalysisCollection);
                    WriteAuditRecord(initiator, AuditResultCode.SSOPolicyException, AuditSeverity.ActionRequired, deniedMsg);
                    return false;
                }

                // Assumes Tables[0] exists; a DataSet with no tables throws, and the catch turns
                // that into a denial.
                if (userAppPolicies.Tables[0].Rows.Count == 0)
                {
                    string implicitAllowMsg =
                        $"No SSO policies defined for username: {_partnerUser.LoginName}. Access granted (implicit allow).";

                    Result = new PolicyDecisionResult(true, 0, 0, 0, 0, policyAnalysisCollection);
                    WriteAuditRecord(initiator, AuditResultCode.Success, AuditSeverity.Success, implicitAllowMsg);
                    return true;
                }

                foreach (DataRow policyRow in userAppPolicies.Tables[0].Rows)
                {
                    // PolicyId must hold a non-null int; a DBNull or another type throws an
                    // InvalidCastException, which ends the loop through the catch and denies
                    // access.
                    int policyId = (int)policyRow["PolicyId"];
                    TablePartnerSSOAppsPolicies ssoPolicy =
                        _policyDataProvider.GetPartnerSsoAppsPolicies(_conn, policyId);

                    // A policy id with no policy row is skipped and counted nowhere; if every row
                    // is skipped, all counters stay zero and access is denied below.
                    if (ssoPolicy == null)
                        continue;

                    var policyAnalysis = EvaluateSinglePolicy(ssoPolicy);
                    policyAnalysisCollection.Add(policyAnalysis);

                    // A passed policy counts once as valid whatever its enforcement mode; only
                    // failures are sorted by mode.
                    if (policyAnalysis.PolicyDecision)
                    {
                        validPolicies++;
                    }
                    else
                    {
                        // An enforcement value outside these three cases matches no case, so that
                        // failure is counted in no bucket.
                        switch (policyAnalysis.EnforcementRule)
                        {
                            case PolicyViolationEnforcementEnum.Enforce:
                                enforcedPolicies++;
                                break;
                            case PolicyViolationEnforcementEnum.Log:
                                loggedPolicies++;
                                break;
                            case PolicyViolationEnforcementEnum.Ignore:
                                ignoredPolicies++;
                                break;
                        }
                    }
                }

                // Any passing policy grants access. With none passing, access is granted only when
                // no failure is enforced and at least one failure was ignored or logged. Examples:
                // valid=1, enforced=2 allows; valid=0, logged=1, enforced=1 denies; valid=0,
                // ignored=2 allows; all zero denies.
                bool accessAllowed = validPolicies > 0
                    || (enforcedPolicies == 0 && (ignoredPolicies > 0 || loggedPolicies > 0));

                Result = new PolicyDecisionResult(
                    accessAllowed,
                    validPolicies,
                    ignoredPolicies,
                    loggedPolicies,
                    enforcedPolicies,
                    policyAnalysisCollection);

                // A denial after policies were evaluated is recorded as an SSOPolicyException with
                // Severe severity.
                AuditResultCode resultCode = accessAllowed
                    ? AuditResultCode.Success
                    : AuditResultCode.SSOPolicyException;

                AuditSeverity severity = accessAllowed
                    ? AuditSeverity.Success
                    : AuditSeverity.Severe;

                string auditMessage = FormatConditionalAccessSummary(
                    accessAllowed,
                    validPolicies,
                    ignoredPolicies,
                    loggedPolicies,
                    enforcedPolicies);

                // Only this path attaches the serialized Result as request data; the other paths
                // record the message alone.
                WriteAuditRecord(initiator, resultCode, severity, auditMessage, Result.ToJson());

                return accessAllowed;
            }
            catch (Exception ex)
            {
                // Any exception from the provider, the loop or the summary denies access; Result
                // keeps the counts and analyses gathered before the failure.
                LastError = ex.Message;

                Result = new PolicyDecisionResult(false, validPolicies, ignoredPolicies, loggedPolicies, enforcedPolicies, policyAnalysisCollection);
                string errorMsg = $"Exception Occurred. Conditional Access Decision: DENIED. Error={ex.Message}";
                WriteAuditRecord(initiator, AuditResultCode.SSOPolicyException, AuditSeverity.Severe, errorMsg);
                return false;
            }
        }

        /// <summary>
        /// Evaluates a single <see cref="TablePartnerSSOAppsPolicies"/> row and returns an in-memory
        /// <see cref="PolicyDecisionAnalysis"/> for use by the final access decision and audit logging.
        /// </summary>
        private PolicyDecisionAnalysis EvaluateSinglePolicy(TablePartnerSSOAppsPolicies policy)
        {
            // Both checks start as passing, so a check that is not configured never fails the
            // policy.
            bool validIpPolicy = true;
            bool validTimePolicy = true;
            string ipPolicyMessage = string.Empty;
            string timePolicyMessage = string.Empty;

            // The IP check runs only when a whitelist prefix is set, and Util.ValidateClientIp
            // decides the match. Each outcome picks a message whose %1 placeholder is replaced
            // with the caller IP, which may be empty.
            if (!policy.IPWhiteListPrefix.IsNullOrEmpty())
            {
                validIpPolicy = Util.ValidateClientIp(policy.IPWhiteListPrefix, _callerIpAddress);
                ipPolicyMessage = validIpPolicy
                    ? GetMessage("SSOPOLICYCLIENTIPOK").Replace("%1", _callerIpAddress)
                    : GetMessage("SSOPOLICYVIOLATIONINVALIDCLIENTIP").Replace("%1", _callerIpAddress);
            }
            else
            {
                ipPolicyMessage = GetMessage("SSOPOLICYCLIENTIPOK_NORESTRICTION").Replace("%1", _callerIpAddress);
            }

            // The time check always runs, and its message describes either the pass or the
            // failure.
            validTimePolicy = ValidatePolicyAccessTimes(policy, out timePolicyMessage);

            // A policy with no PartnerUserIdentityType value defaults to Log, so a failure of that
            // policy alone is recorded without blocking access; a stored number is cast straight
            // to the enum.
            PolicyViolationEnforcementEnum enforcementRule = PolicyViolationEnforcementEnum.Log;
            if (policy.PartnerUserIdentityType.HasValue)
            {
                enforcementRule = (PolicyViolationEnforcementEnum)policy.PartnerUserIdentityType.Value;
            }

            // The policy passes only when both the IP check and the time check pass.
            bool policyDecision = validTimePolicy && validIpPolicy;

            return new PolicyDecisionAnalysis(
                policyDecision,
                policy.AppPolicyName ?? "Unnamed Policy",
                enforcementRule,
                validIpPolicy,
                ipPolicyMessage,
                validTimePolicy,
                timePolicyMessage);
        }

        /// <summary>
        /// Validates that the current time and day of week fall within the policy's configured access window.
        /// Uses per-day configuration (MondayAccessType, TuesdayAccessType, etc.).
        /// </summary>
        /// <param name="policy">The SSO app policy to evaluate.</param>
        /// <param name="errorMsg">Receives a human-readable message on failure or policy detail on success.</param>
        /// <returns><c>true</c> if access is permitted at the current time; otherwise <c>false</c>.</returns>
        internal bool ValidatePolicyAccessTimes(TablePartnerSSOAppsPolicies policy, out string errorMsg)
        {
            errorMsg = string.Empty;
            // Local server time is the base; when a user time zone is set, the time is converted
            // first, so both the weekday and the time of day follow the user's zone.
            DateTime now = DateTime.Now;

            if (!string.IsNullOrEmpty(_userTimeZone))
            {
                now = now.ConvertServerTimeToLocalTime(_userTimeZone);
            }

            short accessType = 0;
            string startTime, endTime;

            // Picks today's access type and window, and a null access type counts as 0; Sunday is
            // reached through default.
            switch (now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    accessType = policy.MondayAccessType ?? 0;
                    startTime = policy.MondayStartTime;
                    endTime = policy.MondayEndTime;
                    break;
                case DayOfWeek.Tuesday:
                    accessType = policy.TuesdayAccessType ?? 0;
                    startTime = policy.TuesdayStartTime;
                    endTime = policy.TuesdayEndTime;
                    break;
                case DayOfWeek.Wednesday:
                    accessType = policy.WednesdayAccessType ?? 0;
                    startTime = policy.WednesdayStartTime;
                    endTime = policy.WednesdayEndTime;
                    break;
                case DayOfWeek.Thursday:
                    accessType = policy.ThursdayAccessType ?? 0;
                    startTime = policy.ThursdayStartTime;
                    endTime = policy.ThursdayEndTime;
                    break;
                case DayOfWeek.Friday:
                    accessType = policy.FridayAccessType ?? 0;
                    startTime = policy.FridayStartTime;
                    endTime = policy.FridayEndTime;
                    break;
                case DayOfWeek.Saturday:
                    accessType = policy.SaturdayAccessType ?? 0;
                    startTime = policy.SaturdayStartTime;
                    endTime = policy.SaturdayEndTime;
                    break;
                default:
                    accessType = policy.SundayAccessType ?? 0;
                    startTime = policy.SundayStartTime;
                    endTime = policy.SundayEndTime;
                    break;
            }

            // NoAccess blocks the whole day before any window is read.
            if (accessType == (short)AccessTimeRestrictionsEnum.NoAccess)
            {
                errorMsg = GetMessage("SSOPOLICYVIOLATIONNDAILYACCCESS");
                return false;
            }

            // NoRestriction means no time restriction; any other value falls through to the window
            // check.
            if (accessType == (short)AccessTimeRestrictionsEnum.NoRestriction)
            {
                errorMsg = GetMessage("SSOPOLICY_TIME_NO_RESTRICTION");
                return true;
            }

            try
            {
                // A windowed day with a missing start or end allows access instead of failing.
                if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime))
                {
                    errorMsg = GetMessage("SSOPOLICY_TIME_NOT_CONFIGURED");
                    return true;
                }

                // Expects text of the form HH:mm; a missing minute part or non-numeric text
                // throws, and the catch below turns that into a denial.
                var startParts = startTime.Split(':');
                int startHour = Convert.ToInt32(startParts[0]);
                int startMinute = Convert.ToInt32(startParts[1]);

                var endParts = endTime.Split(':');
                int endHour = Convert.ToInt32(endParts[0]);
                int endMinute = Convert.ToInt32(endParts[1]);

                var start = new TimeSpan(startHour, startMinute, 0);
                // End gets 59 seconds so the whole end minute lies inside the window: for
                // 09:00–17:30, 17:30:45 is allowed and 17:31:00 is not.
                var end = new TimeSpan(endHour, endMinute, 59);
                var current = now.TimeOfDay;

                bool withinRange;
                // Equal start and end, such as 08:00–08:00, is an ordinary window from 08:00:00 to
                // 08:00:59. When start is later than end the window wraps: for 22:00–02:00, 23:15
                // and 01:30 pass while 03:00 fails.
                if (start <= end)
                {
                    withinRange = current >= start && current <= end;
                }
                else
                {
                    // Time window crosses midnight (e.g., 22:00 - 02:00)
                    withinRange = current >= start || current <= end;
                }

                if (withinRange)
                {
                    // The success message is built here with the actual window instead of being
                    // looked up.
                    errorMsg = $"Access time valid. Current={current}, Allowed={start}-{end}";
                    return true;
                }

                errorMsg = GetMessage("SSOTIMEPOLICYVIOLATION");
                return false;
            }
            catch (Exception ex)
            {
                // Window text that cannot be parsed denies access, unlike a missing window, which
                // allows it.
                errorMsg = $"Exception parsing time policy: {ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// Follows the same rule as the IP branch in EvaluateSinglePolicy: an empty prefix passes
        /// without calling Util.ValidateClientIp.
        /// </summary>
        internal static bool ValidateIpAddress(string ipWhitelistPrefix, string clientIpAddress)
        {
            if (string.IsNullOrEmpty(ipWhitelistPrefix))
                return true;

            return Util.ValidateClientIp(ipWhitelistPrefix, clientIpAddress);
        }

        /// <summary>
        /// Determines whether the specified hour/minute falls within the given start/end time range.
        /// Handles ranges that cross midnight (e.g., 22:00 – 02:00).
        /// </summary>
        /// <param name="startTime">Start time in HH:mm format (24-hour).</param>
        /// <param name="endTime">End time in HH:mm format (24-hour).</param>
        /// <param name="testHour">The hour to test.</param>
        /// <param name="testMinute">The minute to test.</param>
        /// <returns><c>true</c> if within range; otherwise <c>false</c>.</returns>
        internal static bool IsTimeWithinRange(string startTime, string endTime, int testHour, int testMinute)
        {
            // Uses the same window arithmetic as ValidatePolicyAccessTimes, but the test time has
            // zero seconds; keep the two in step. A missing start or end returns true and a parse
            // failure returns false. Example: 22:00–02:00 gives true for 01:59 and false for
            // 02:01.
            if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime))
                return true;

            try
            {
                var startParts = startTime.Split(':');
                int startHour = Convert.ToInt32(startParts[0]);
                int startMinute = Convert.ToInt32(startParts[1]);

                var endParts = endTime.Split(':');
                int endHour = Convert.ToInt32(endParts[0]);
                int endMinute = Convert.ToInt32(endParts[1]);

                var start = new TimeSpan(startHour, startMinute, 0);
                var end = new TimeSpan(endHour, endMinute, 59);
                var test = new TimeSpan(testHour, testMinute, 0);

                if (start <= end)
                {
                    return test >= start && test <= end;
                }

                // Wraps around midnight: e.g., 22:00 – 02:00
                return test >= start || test <= end;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the key name itself when the lookup returns nothing or a text that starts with
        /// 'Error:', so audit messages never come out empty.
        /// </summary>
        private static string GetMessage(string messageName)
        {
            string message = SyleLioMessageUtility.GetSystemMessage(messageName);
            if (string.IsNullOrEmpty(message) || message.StartsWith("Error:"))
            {
                return messageName;
            }
            return message;
        }

        private static string FormatConditionalAccessSummary(
            bool accessDecision,
            int validPolicies,
            int ignoredPolicies,
            int loggedPolicies,
            int enforcedPolicies)
        {
            // Example output for a denial: 'Conditional Access Decision: DENIED Policy Summary:
            // Valid=0 Failed(Enforced)=1 Failed(Ignored)=0 Failed(Logged)=2'.
            string decision = accessDecision ? "PERMITTED" : "DENIED";

            string message = $"Conditional Access Decision: {decision} " +
                             $"Policy Summary: Valid={validPolicies} ";

            message += $"Failed(Enforced)={enforcedPolicies} " +
                       $"Failed(Ignored)={ignoredPolicies} " +
                       $"Failed(Logged)={loggedPolicies}";

            return message;
        }

        private void WriteAuditRecord(
            FederationInitiator initiator,
            AuditResultCode resultCode,
            AuditSeverity severity,
            string message,
            string requestData = null)
        {
            try
            {
                // Any initiator other than IdP is labelled as SP initiated.
                string initiatorText = initiator == FederationInitiator.IdP ? "[IdP Initiated]" : "[SP Initiated]";
                string fullMessage = $"Initiator:{initiatorText} {message}";

                // Every record uses the IdentityProviderLogin action and the ServerAuth type; only
                // the result code, severity, message and request data vary.
                AuditService.WriteAuditRecord(
                    AuditAction.IdentityProviderLogin,
                    resultCode,
                    severity,
                    AuditType.ServerAuth,
                    fullMessage,
                    _partnerUser.PartnerId,
                    _partnerUser.Id,
                    _ipAddressData,
                    _apiKeyName,
                    requestData);
            }
            catch
            {
                // Audit logging failure must not block authentication flow
            }
        }
    }

    /// <summary>
    /// Aggregate outcome of a Federation policy decision.
    /// </summary>
    public class PolicyDecisionResult
    {
        public bool AccessAllowed { get; }
        public PolicyDecisionSummary Summary { get; }
        public PolicyDecisionAnalysis[] PolicyAnalysis { get; }

        public PolicyDecisionResult(
            bool accessAllowed,
            int validPolicies,
            int ignoredPolicies,
            int loggedPolicies,
            int enforcedPolicies,
            List<PolicyDecisionAnalysis> policyAnalysis)
        {
            AccessAllowed = accessAllowed;
            Summary = new PolicyDecisionSummary(validPolicies, ignoredPolicies, loggedPolicies, enforcedPolicies);
            // The list is copied to an array, so later changes to the caller's list do not show
            // here; a null list becomes an empty array.
            PolicyAnalysis = policyAnalysis?.ToArray() ?? new PolicyDecisionAnalysis[0];
        }

        public string ToJson()
        {
            // Serializes AccessAllowed, Summary and PolicyAnalysis; each analysis leaves out
            // EnforcementRule and carries EnforcementRuleText instead.
            return JsonConvert.SerializeObject(this);
        }
    }

    public class PolicyDecisionSummary
    {
        /// <summary>
        /// Counts as tallied by Evaluate; the valid count plus the three failure counts can be
        /// lower than the number of analyses when a failure has an enforcement value outside the
        /// three buckets.
        /// </summary>
        public int ValidPolicies { get; }
        public int IgnoredPolicies { get; }
        public int LoggedPolicies { get; }
        public int EnforcedPolicies { get; }

        public PolicyDecisionSummary(int validPolicies, int ignoredPolicies, int loggedPolicies, int enforcedPolicies)
        {
            ValidPolicies = validPolicies;
            IgnoredPolicies = ignoredPolicies;
            LoggedPolicies = loggedPolicies;
            EnforcedPolicies = enforcedPolicies;
        }
    }

    /// <summary>
    /// Audit-detail view of a single evaluated Federation policy row.
    /// </summary>
    public class PolicyDecisionAnalysis
    {
        public bool PolicyDecision { get; }
        public string PolicyName { get; }
        public string EnforcementRuleText { get; }

        /// <summary>
        /// The enum is kept out of JSON, and EnforcementRuleText carries its name; for a number
        /// with no named member, that name is the number as text.
        /// </summary>
        [JsonIgnore]
        public PolicyViolationEnforcementEnum EnforcementRule { get; }
        public bool ValidIpPolicy { get; }
        public string IpPolicyMessage { get; }
        public bool ValidTimePolicy { get; }
        public string TimePolicyMessage { get; }

        public PolicyDecisionAnalysis(
            bool policyDecision,
            string policyName,
            PolicyViolationEnforcementEnum enforcementRule,
            bool validIpPolicy,
            string ipPolicyMessage,
            bool validTimePolicy,
            string timePolicyMessage)
        {
            PolicyDecision = policyDecision;
            PolicyName = policyName;
            EnforcementRule = enforcementRule;
            EnforcementRuleText = enforcementRule.ToString();
            ValidIpPolicy = validIpPolicy;
            IpPolicyMessage = ipPolicyMessage;
            ValidTimePolicy = validTimePolicy;
            TimePolicyMessage = timePolicyMessage;
        }
    }
}
