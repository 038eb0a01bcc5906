/*
 * Builds the list of placeholder tokens, each with a description, that a notification template for
 * a given code may use. A static dictionary maps each template code to its own list of
 * PlaceholderInfo entries, and a reserved "_Common" key holds entries that are offered for every
 * code. GetPlaceholdersForTemplate merges the code's own list with the common one and drops common
 * entries whose token is already present. GetPlaceholderCodesForTemplate reduces that merged list
 * to the token strings, and GetAllTemplateCodes lists every key except "_Common". No method here
 * writes to the dictionary, so every call reads the same data built when the class is first used.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelreZa.Services.Notification
{
    /// <summary>
    /// Provides template placeholder definitions for notification templates
    /// Lists available placeholders that can be used in each template code
    /// </summary>
    public static class TemplatePlaceholders
    {
        /// <summary>
        /// Gets available placeholders for a specific template code
        /// </summary>
        /// <param name="templateCode">The template code (e.g., "SendOtp")</param>
        /// <returns>List of available placeholders</returns>
        public static List<PlaceholderInfo> GetPlaceholdersForTemplate(string templateCode)
        {
            // A new list is built on each call, so a caller can add to or remove from what it gets
            // back without changing the lists held in ByTemplateCode. AddRange and Add copy
            // references, though, so the PlaceholderInfo objects themselves are shared. Their
            // Placeholder and Description have public setters, so assigning them on a returned
            // entry changes that entry for every later caller and for the dictionary too. Nothing
            // here locks; reads are the only operations on the shared dictionary.
            var placeholders = new List<PlaceholderInfo>();

            // Add specific template placeholders
            if (!string.IsNullOrEmpty(templateCode) && ByTemplateCode.TryGetValue(templateCode, out var specific))
            {
                // The code's own entries go first, in the order they are declared. A null or empty
                // code skips the lookup entirely, since TryGetValue would throw on a null key. An
                // unknown code adds nothing, so the result is the common list alone. The lookup
                // uses the dictionary's default string comparer, so it is case-sensitive:
                // "sendotp" finds nothing while "SendOtp" finds its 10 entries.
                placeholders.AddRange(specific);
            }

            // Always add common placeholders
            if (ByTemplateCode.TryGetValue("_Common", out var common))
            {
                // Add only if not already present
                foreach (var placeholder in common)
                {
                    // Duplicates are found by comparing token strings, not object identity,
                    // because "_Common" builds its own PlaceholderInfo instances even where the
                    // token text matches a specific entry. When a token appears in both lists, the
                    // specific entry wins, and so does its description. For "SendOtp" with 10
                    // entries, 8 of the 13 common tokens already appear (the four user name
                    // tokens, tenant.name, tenant.domain, currentDate, currentTime). Only
                    // user.email, user.cellPhone, serverUrl, supportEmail and supportPhone get
                    // through, giving 15 in total. The scan also covers common entries added
                    // earlier in this loop.
                    if (!placeholders.Any(p => p.Placeholder == placeholder.Placeholder))
                    {
                        // Common entries are appended after all specific ones, in the common
                        // list's declared order, so specific tokens always lead the result. For
                        // "PushAuthentication", which declares only tenant.name and
                        // user.loginName, the other 11 common tokens are appended after those two,
                        // for 13 entries. Each Any call walks the whole list built so far, so the
                        // merge costs roughly the product of the two list lengths. That is small
                        // for lists of this size.
                        placeholders.Add(placeholder);
                    }
                }
            }

            // While the "_Common" key exists, the result is never empty. A null, empty or unknown
            // code returns exactly the 13 common entries in declared order. Only common entries
            // are checked against what is already there, so any duplicate tokens inside one
            // specific list would pass through unchanged. None of the lists declared here contains
            // one.
            return placeholders;
        }

        /// <summary>
        /// Gets placeholder codes for autocomplete (just the {{...}} part)
        /// </summary>
        public static List<string> GetPlaceholderCodesForTemplate(string templateCode)
        {
            // The tokens come out in the same order as the merged list: the code's own tokens
            // first, then the common additions. Each is the full string including the braces, for
            // example "{{otp}}" or "{{user.email}}". Because this goes through the same merge, an
            // unknown or empty code still yields the 13 common tokens, and every call rebuilds the
            // merge from scratch.
            return GetPlaceholdersForTemplate(templateCode)
                .Select(p => p.Placeholder)
                .ToList();
        }

        /// <summary>
        /// Gets all available template codes
        /// </summary>
        public static List<string> GetAllTemplateCodes()
        {
            // "_Common" is left out because it is the shared pool merged into every result, not a
            // code of its own. OrderBy on strings uses the default comparer, which compares by the
            // current culture rather than ordinally, so the order could differ between cultures.
            // For instance, "AccountAccess" sorts before "AccountDisabled" and "ActivateDevice".
            // The returned list is new on each call, so sorting or editing it does not touch the
            // dictionary's keys.
            return ByTemplateCode.Keys
                .Where(k => k != "_Common")
                .OrderBy(k => k)
                .ToList();
        }

        /// <summary>
        /// Template placeholder definitions per template code
        /// </summary>
        public static readonly Dictionary<string, List<PlaceholderInfo>> ByTemplateCode =
            new Dictionary<string, List<PlaceholderInfo>>
            {
                // OTP / Verification Templates
                ["SendOtp"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{otp}}", "The one-time password"),
                    new PlaceholderInfo("{{otp.expirationMinutes}}", "OTP expiration time in minutes"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{tenant.domain}}", "Tenant domain"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["SendTemporaryOtp"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{otp}}", "The temporary one-time password"),
                    new PlaceholderInfo("{{otp.expirationMinutes}}", "OTP expiration time in minutes"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                },

                // Device Activation Templates
                ["ActivateDevice"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{token.printedSerialNumber}}", "Token printed serial number"),
                    new PlaceholderInfo("{{token.type}}", "Token type"),
                    new PlaceholderInfo("{{token.activationUrl}}", "Token activation URL"),
                    new PlaceholderInfo("{{token.activationCode}}", "Token activation code"),
                    new PlaceholderInfo("{{token.qrCodeUrl}}", "Token activation page URL (displays QR code)"),
                    new PlaceholderInfo("{{tokenid}}", "Token unique identifier (legacy alias)"),
                    new PlaceholderInfo("{{deviceid}}", "Device unique identifier"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{token.qrCodeImage}}", "QR code image tag"),
                },

                ["DeviceProvisioning"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{token.printedSerialNumber}}", "Token printed serial number"),
                    new PlaceholderInfo("{{token.type}}", "Token type"),
                    new PlaceholderInfo("{{token.activationUrl}}", "Token activation URL"),
                    new PlaceholderInfo("{{token.activationCode}}", "Token activation code"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{token.qrCodeImage}}", "QR code image tag"),
                },

                // Device Expiring Template
                ["DeviceExpiring"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{token.printedSerialNumber}}", "Token printed serial number"),
                    new PlaceholderInfo("{{token.expirationDate}}", "Token expiration date"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                },

                // Password Reset Templates
                ["PasswordReset"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{resetUrl}}", "Password reset URL"),
                    new PlaceholderInfo("{{resetToken}}", "Password reset token"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["PasswordChanged"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["PasswordChangeFailed"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{ipAddress}}", "IP address of the attempt"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                // Enrollment/Welcome Templates
                ["Enroll"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{password}}", "User's initial password"),
                    new PlaceholderInfo("{{loginUrl}}", "Login URL"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{tenant.domain}}", "Tenant domain"),
                    new PlaceholderInfo("{{isAdmin}}", "Whether user is an admin"),
                    new PlaceholderInfo("{{instructions}}", "Setup instructions"),
                    new PlaceholderInfo("{{token.activationUrl}}", "Token activation URL"),
                    new PlaceholderInfo("{{token.qrCodeImage}}", "QR code embedded image"),
                },

                // Security Alert Templates
                ["AccountLocked"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{ipAddress}}", "IP address of failed attempts"),
                    new PlaceholderInfo("{{lockReason}}", "Reason for account lock"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["AccountUnlocked"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["AccountDisabled"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["SecurityAlert"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{ipAddress}}", "IP address"),
                    new PlaceholderInfo("{{location}}", "Geographic location"),
                    new PlaceholderInfo("{{browser}}", "Browser/device info"),
                    new PlaceholderInfo("{{alert.title}}", "Alert title"),
                    new PlaceholderInfo("{{alert.message}}", "Alert message"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["SystemAlert"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{alert.title}}", "Alert title"),
                    new PlaceholderInfo("{{alert.severity}}", "Alert severity"),
                    new PlaceholderInfo("{{alert.message}}", "Alert message"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["LicenseExpiring"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{license.expirationDate}}", "License expiration date"),
                    new PlaceholderInfo("{{license.daysRemaining}}", "Days until expiration"),
                },

                // SSO Templates
                ["SsoAccountActivation"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{sso.activationUrl}}", "SSO activation URL"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                },

                ["SsoSessionExpiring"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{sso.expirationTime}}", "SSO session expiration time"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                },

                // Tenant/Admin Templates
                ["TenantWelcome"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{password}}", "Initial password"),
                    new PlaceholderInfo("{{loginUrl}}", "Login URL"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{tenant.domain}}", "Tenant domain"),
                    new PlaceholderInfo("{{token.activationUrl}}", "Token activation URL"),
                },

                ["LoginInformation"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{password}}", "User's password"),
                    new PlaceholderInfo("{{loginUrl}}", "Login URL"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                },

                // Audit Templates
                ["AccountAccess"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{ipAddress}}", "IP address"),
                    new PlaceholderInfo("{{location}}", "Geographic location"),
                    new PlaceholderInfo("{{browser}}", "Browser/device info"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                // SMS Templates
                ["SendOtpSms"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{otp}}", "The one-time password"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{otp.expirationMinutes}}", "OTP expiration time in minutes"),
                },

                ["PushYesNoSms"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{appname}}", "Application name"),
                    new PlaceholderInfo("{{account}}", "Account name"),
                    new PlaceholderInfo("{{reason}}", "Authentication reason"),
                    new PlaceholderInfo("{{message}}", "Message text"),
                },

                ["ActivateDeviceSms"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{activationUrl}}", "Activation URL"),
                    new PlaceholderInfo("{{token.activationCode}}", "Token activation code"),
                },

                // IVR Templates
                ["IvrOtpMessage"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{otp}}", "The one-time password (spoken digit by digit)"),
                    new PlaceholderInfo("{{otp.expirationMinutes}}", "OTP expiration time in minutes"),
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                },

                ["IvrAuthSuccess"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                ["IvrAuthFailure"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                },

                // Push Templates
                ["PushAuthentication"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                },

                // Common placeholders (available in all templates)
                ["_Common"] = new List<PlaceholderInfo>
                {
                    new PlaceholderInfo("{{user.fullName}}", "User's full name"),
                    new PlaceholderInfo("{{user.firstName}}", "User's first name"),
                    new PlaceholderInfo("{{user.lastName}}", "User's last name"),
                    new PlaceholderInfo("{{user.loginName}}", "User's login name"),
                    new PlaceholderInfo("{{user.email}}", "User's email address"),
                    new PlaceholderInfo("{{user.cellPhone}}", "User's cell phone"),
                    new PlaceholderInfo("{{tenant.name}}", "Tenant name"),
                    new PlaceholderInfo("{{tenant.domain}}", "Tenant domain"),
                    new PlaceholderInfo("{{serverUrl}}", "Server URL"),
                    new PlaceholderInfo("{{currentDate}}", "Current date"),
                    new PlaceholderInfo("{{currentTime}}", "Current time"),
                    new PlaceholderInfo("{{supportEmail}}", "Support email address"),
                    new PlaceholderInfo("{{supportPhone}}", "Support phone number"),
                }
            };
    }

    /// <summary>
    /// Placeholder information for display in UI
    /// </summary>
    public class PlaceholderInfo
    {
        /// <summary>
        /// Both values are stored as given, with no check, so null or empty text is accepted. An
        /// entry with a null Placeholder would compare equal to another null one in the merge's
        /// duplicate test, and its DisplayText would start with " - ".
        /// </summary>
        public PlaceholderInfo(string placeholder, string description)
        {
            // Placeholder is the key the merge uses to drop duplicates, and it is also the value
            // returned by ToString and by GetPlaceholderCodesForTemplate, so its exact text
            // matters. The comparison is ordinal and case-sensitive: "{{user.fullName}}" and
            // "{{user.FullName}}" would count as different tokens and both would appear.
            Placeholder = placeholder;
            // Description is used only to build DisplayText and plays no part in the duplicate
            // test. Two entries with the same token but different wording therefore collapse to
            // the first one added, which is the specific entry. For "SendTemporaryOtp", "{{otp}}"
            // keeps its own text, "The temporary one-time password".
            Description = description;
        }

        /// <summary>
        /// The placeholder code (e.g., "{{user.fullName}}")
        /// </summary>
        public string Placeholder { get; set; }

        /// <summary>
        /// Human-readable description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// For display in ListBox/ComboBox
        /// </summary>
        public string DisplayText => $"{Placeholder} - {Description}";

        /// <summary>
        /// ToString returns only the token, not DisplayText. Anything that formats an entry through
        /// ToString, such as string interpolation or a list control with no display member set,
        /// shows the bare "{{otp}}" rather than "{{otp}} - The one-time password". Code that needs
        /// the description alongside the token has to read DisplayText or Description explicitly.
        /// </summary>
        public override string ToString() => Placeholder;
    }
}
