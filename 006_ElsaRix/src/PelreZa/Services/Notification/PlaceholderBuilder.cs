/*
 * Gathers notification data from user, tenant and token objects plus many optional string and
 * number fields, and flattens it into a case-insensitive dictionary that maps placeholder names to
 * text. ToDictionary writes groups in a fixed order: user, tenant, token, line break and date/time
 * defaults, then the optional fields through SetIfNotNull, which skips nulls, so a later write of
 * the same key replaces an earlier one. Keys are compared ignoring case, so a name like "loginurl"
 * matches a "loginUrl" lookup. Nothing is cached; each call builds a new dictionary from the
 * current property values.
 */
using System;
using System.Collections.Generic;

namespace PelreZa.Services.Notification
{
    /// <summary>
    /// Builds a placeholder dictionary from various source objects
    /// </summary>
    public class PlaceholderBuilder
    {
        // User information
        public IPlaceholderUser User { get; set; }
        public IPlaceholderTenant Tenant { get; set; }
        public IPlaceholderToken Token { get; set; }
        
        // OTP/Security
        public string Otp { get; set; }
        public string OtpExpiration { get; set; }
        public string Password { get; set; }
        
        // URLs
        public string LoginUrl { get; set; }
        public string ResetUrl { get; set; }
        public string ResetToken { get; set; }
        public string Instructions { get; set; }
        public string ActivateTokenLink { get; set; }
        public string ActivateDeviceUrl { get; set; }
        public string ActivateMobileTokenLink { get; set; }
        
        // Device
        public string TokenKey { get; set; }
        public string QrCode { get; set; }
        
        // System
        public string ServerUrl { get; set; }
        public string LockReason { get; set; }
        public string LockDate { get; set; }
        /// <summary>
        /// A null count is left out of the dictionary rather than written as zero.
        /// </summary>
        public int? FailedAttempts { get; set; }
        public int? MaxAttempts { get; set; }
        public string SupportEmail { get; set; }
        public string SupportPhone { get; set; }
        
        // Transaction
        public string Transaction { get; set; }
        public string ApprovalCode { get; set; }
        public string Status { get; set; }
        public string Account { get; set; }
        public string Reason { get; set; }
        public string AppName { get; set; }
        public string Message { get; set; }
        public bool? Success { get; set; }
        
        // License/Product
        public int? LicenseDaysRemaining { get; set; }
        public string LicenseExpirationDate { get; set; }
        public string LicenseType { get; set; }
        public string MaxUsers { get; set; }
        public string ProductVersion { get; set; }
        
        // Date/Time
        public string CurrentDate { get; set; }
        public string CurrentTime { get; set; }

        // QR Code content id
        public const string QrCodeContentId = "qrcode-image";

        /// <summary>
        /// Builds the placeholder dictionary from all available information
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            // OrdinalIgnoreCase makes "activatetokenlink" and "activateTokenLink" the same key for
            // callers looking up placeholders.
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            
            // User information
            if (User != null)
            {
                // The full name joins the non-empty parts with one space; see BuildFullName.
                var fullName = BuildFullName(User.FirstName, User.LastName);
                
                // Null user fields become empty strings, so these keys are always present whenever
                // User is set.
                dict["user.firstName"] = User.FirstName ?? "";
                dict["user.lastName"] = User.LastName ?? "";
                dict["user.fullName"] = fullName;
                dict["user.loginName"] = User.LoginName ?? "";
                dict["user.email"] = User.Email ?? "";
                dict["user.cellPhone"] = User.CellPhone ?? "";

                // Admin Flag
                bool isAdmin = IsAdminOrSuperAdmin(User);
                // Written as the lowercase text "true" or "false", not as a bool.
                dict["isAdmin"] = isAdmin ? "true" : "false";
            }
            
            // Tenant information
            if (Tenant != null)
            {
                // Falls back to DomainName when PartnerName is null; an empty PartnerName is kept
                // and not replaced.
                dict["tenant.name"] = Tenant.PartnerName ?? Tenant.DomainName ?? "";
                dict["tenant.domain"] = Tenant.DomainName ?? "";
            }
            
            // Token information
            if (Token != null)
            {
                // Handle DeviceType enum - convert to string representation
                dict["token.type"] = Token.DeviceType.ToString();
                
                // Set both deviceid and tokenid to the UniqueIdentifier
                // deviceid is legacy, but shows as tokenid in future for clarity
                dict["deviceid"] = Token.UniqueIdentifier ?? "";
                // Each of these keys gets an empty string, not a missing key, when
                // UniqueIdentifier is null.
                dict["tokenid"] = Token.UniqueIdentifier ?? "";
                
                // Also set token.activationCode for consistency and clarity
                dict["token.activationCode"] = Token.UniqueIdentifier ?? "";
                
                // Add printed serial number if available (for hardware tokens)
                if (Token.PrintedSerialNumber != null)
                {
                    // The key is left out, not set to empty, when the serial number is null.
                    dict["token.printedSerialNumber"] = Token.PrintedSerialNumber;
                }
                
                // Add mobile activation reference if available (for mobile tokens)
                if (Token.MobileActivationUrl != null)
                {
                    // Only in this branch does MobileActivationUrl feed token.activationUrl;
                    // ActivateDeviceUrl is used only when Token is null.
                    dict["token.activationUrl"] = Token.MobileActivationUrl;
                }
            }
            else
            {
                // If no token object, still set activationUrl from string parameter
                SetIfNotNull(dict, "token.activationUrl", ActivateDeviceUrl);
            }
            
            // Line breaks
            dict["crlf"] = "\n";

            // Date/Time defaults if not explicitly set
            if (!dict.ContainsKey("currentDate"))
            {
                // No earlier step sets currentDate, so this default is always written first;
                // CurrentDate, if not null, replaces it further down.
                dict["currentDate"] = DateTime.Now.ToString("yyyy-MM-dd");
            }
            if (!dict.ContainsKey("currentTime"))
            {
                // Local time in 24-hour form; CurrentTime, if set, overwrites it later.
                dict["currentTime"] = DateTime.Now.ToString("HH:mm:ss");
            }
            
            // OTP and security
            SetIfNotNull(dict, "otp", Otp);
            // SetIfNotNull writes empty strings too, so an empty Otp still produces an otp key.
            SetIfNotNull(dict, "otp.expirationMinutes", OtpExpiration);
            SetIfNotNull(dict, "password", Password);
            
            // URLs
            SetIfNotNull(dict, "loginurl", LoginUrl);
            // URL keys are written only when their property is not null; the value of
            // activatetokenlink is also copied to token.qrCodeUrl below.
            SetIfNotNull(dict, "resetUrl", ResetUrl);
            SetIfNotNull(dict, "resetToken", ResetToken);
            SetIfNotNull(dict, "instructions", Instructions);
            SetIfNotNull(dict, "activatetokenlink", ActivateTokenLink);
            SetIfNotNull(dict, "activatemobiletokenlink", ActivateMobileTokenLink);
            
            // Device
            SetIfNotNull(dict, "tokenkey", TokenKey);
            
            // QR Code - data URIs only
            if (!string.IsNullOrEmpty(QrCode))
            {
                // Only values starting with "data:image/" produce QR keys; a plain URL or other
                // text in QrCode adds nothing.
                if (QrCode.StartsWith("data:image/"))
                {
                    // It's a legacy data URI - keep as is
                    dict["token.qrCodeDataUri"] = QrCode;
                    // The image tag points to a cid: reference named by QrCodeContentId rather
                    // than embedding the data URI, and is fixed at 200 by 200 pixels.
                    dict["token.qrCodeImage"] = $"<img src=\"cid:{PlaceholderBuilder.QrCodeContentId}\" alt=\"QR Code\" width=\"200\" height=\"200\" />";
                }
            }
            
            // For Google Authenticator URL or other QR code URLs
            SetIfNotNull(dict, "token.qrCodeUrl", ActivateTokenLink);
            
            // System
            SetIfNotNull(dict, "serverUrl", ServerUrl);
            SetIfNotNull(dict, "lockReason", LockReason);
            SetIfNotNull(dict, "lockDate", LockDate);
            SetIfNotNull(dict, "supportEmail", SupportEmail);
            SetIfNotNull(dict, "supportPhone", SupportPhone);

            // These come after the defaults above, so a supplied date or time replaces them.
            SetIfNotNull(dict, "currentDate", CurrentDate);
            SetIfNotNull(dict, "currentTime", CurrentTime);
            
            // Transaction
            SetIfNotNull(dict, "transaction", Transaction);
            SetIfNotNull(dict, "approvalcode", ApprovalCode);
            SetIfNotNull(dict, "status", Status);
            SetIfNotNull(dict, "account", Account);
            SetIfNotNull(dict, "reason", Reason);
            SetIfNotNull(dict, "appname", AppName);
            SetIfNotNull(dict, "message", Message);
            // A null Message leaves both keys absent.
            SetIfNotNull(dict, "transactionMessage", Message); // Alias for consistency
            
            if (Success.HasValue)
            {
                // Written only when Success has a value; null leaves the success key out entirely.
                dict["success"] = Success.Value ? "true" : "false";
            }
            
            // License
            SetIfNotNull(dict, "license.expirationDate", LicenseExpirationDate);
            SetIfNotNull(dict, "licenseType", LicenseType);
            SetIfNotNull(dict, "maxUsers", MaxUsers);
            SetIfNotNull(dict, "productVersion", ProductVersion);
            
            // Numeric values
            if (FailedAttempts.HasValue)
            {
                // Numbers are converted with ToString, so 3 becomes "3"; null leaves the key
                // absent.
                dict["failedAttempts"] = FailedAttempts.Value.ToString();
                
            }
            
            if (MaxAttempts.HasValue)
            {
                dict["maxAttempts"] = MaxAttempts.Value.ToString();
            }
            
            if (LicenseDaysRemaining.HasValue)
            {
                dict["license.daysRemaining"] = LicenseDaysRemaining.Value.ToString();
            }
            
            // Returns a new dictionary; the caller owns it, and changes to it do not affect the
            // builder.
            return dict;
        }

        #region Helpers

        /// <summary>
        /// Examples: ("First", "Last") gives "First Last", ("First", null) gives "First", ("",
        /// "Last") gives "Last", and both null or empty give an empty string.
        /// </summary>
        private static string BuildFullName(string firstName, string lastName)
        {
            // IsNullOrEmpty treats empty strings as missing, so no stray space appears next to an
            // empty part.
            bool hasFirstName = !string.IsNullOrEmpty(firstName);
            bool hasLastName = !string.IsNullOrEmpty(lastName);

            if (hasFirstName && hasLastName)
            {
                return $"{firstName} {lastName}";
            }
            if (hasFirstName)
            {
                return firstName;
            }
            if (hasLastName)
            {
                return lastName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Admin when AdminPrivilege is exactly "Y" or "S" (case-sensitive), or when
        /// SuperAdminPrivilege is "Y" in any case; so an AdminPrivilege of "y" alone yields false.
        /// </summary>
        private static bool IsAdminOrSuperAdmin(IPlaceholderUser user)
        {
            // Check AdminPrivilege for "Y" (Admin) or "S" (SuperAdmin)
            if (user.AdminPrivilege != null &&
                (user.AdminPrivilege == "Y" || user.AdminPrivilege == "S"))
            {
                return true;
            }

            // Check SuperAdminPrivilege for "Y"
            if (user.SuperAdminPrivilege != null &&
                user.SuperAdminPrivilege.Equals("Y", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips only null values and leaves any key already present untouched; empty strings are
        /// written.
        /// </summary>
        private static void SetIfNotNull(Dictionary<string, string> dict, string key, string value)
        {
            if (value != null)
            {
                dict[key] = value;
            }
        }
        #endregion
    }
}
