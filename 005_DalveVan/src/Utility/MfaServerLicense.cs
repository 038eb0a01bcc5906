/*
 * Loads, verifies and exposes the product license, and can also issue new license codes. Text is
 * read in one of two forms: a signed JSON package checked against an RSA public key, or a
 * CryptoLicense code checked with the validation key, whose user data holds either JSON or
 * comma-separated host names. Both paths copy their results into the public properties (users,
 * tokens, edition, host names, expiry). On failure they return false and put the reason in
 * LastError instead of throwing. IsValid works separately through LoadLicense, which prefers a
 * configured license code over the file and reloads the file only when its write time changes.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using LogicNP.CryptoLicensing;
using Newtonsoft.Json;
using DalveVan.Configuration;
using DalveVan.Crypto;
using DalveVan.Extensions;
using DalveVan.Utility;

namespace DalveVan.Utility
{
    public class MfaServerLicense
    {
        /// <summary>
        /// Read by ReadLicenseFile, ReadLicenseFileRaw and LoadLicense; when the settings give no
        /// folder and name, it defaults to site.lic in a bin folder under the application base
        /// directory.
        /// </summary>
        private readonly string _licenseFilePath;

        /// <summary>
        /// Passed to CryptoLicense, and also used by ProcessV2PelreZaLicense to choose which RSA
        /// public key to import.
        /// </summary>
        private readonly string _validationKey;

        /// <summary>
        /// Set only by the settings constructor; when it is non-empty, LoadLicense uses it instead
        /// of the file.
        /// </summary>
        private readonly string _licenseCode;

        /// <summary>
        /// Write time seen at the last load; LoadLicense compares it so that an unchanged file is
        /// not parsed again.
        /// </summary>
        private DateTime? _licenseFilePreviousWriteTime;

        /// <summary>
        /// License built by LoadLicense and reused by later IsValid calls.
        /// </summary>
        private CryptoLicense _license;

        /// <summary>
        /// Filled from JSON user data in a CryptoLicense code or from a signed package; it stays
        /// null for legacy host-name user data.
        /// </summary>
        private LicenseUserData _licenseUserData;

        private const string ProductName = "PelreZa Authentication Services";

        /// <summary>
        /// Used when no validation key is configured. ProcessV2PelreZaLicense treats a key equal to
        /// this one as a signal to use the embedded V2 key.
        /// </summary>
        private const string DefaultValidationKey =
            "AAAEAAGV7jrNKFiWBmQQkYXBYUUT8UUBVhHveqz/o2m+MxmWZ4r58GksJJ5iD789ByRv94abf8KX9g/KxrgXWdlE4ngCtgOeu7xZEoyyr7xe+fwrbftjLgtYXlJohIzw4EBP6De8J9YzbPNsW/tdRx7eXO7A63aHCluGZDL6ddrii/grMuMz1Dcy66R57DEDQ+cKpoAIReTKLgnV5EVFyeff6wQJFRDFTmWPhOcDcFxYkBHA3CRMrH9AsKpoyZHT6KPiay919xQkAFu2cOoS9D3QSVOeqVwkOuMnErqGHl6MPwAmp288Qk0peiN/1f61TppOLd+MjTP/RSSl1VfCDE8H+xXLAwABAAE=";

        // Embedded public key for V2 license validation
        private const string EmbeddedPublicKeyV2 =
            "AQABAACk15meZk2vLhNs5NG7pP/Rp1XrWwrRrKugn0hQyuG9zUPFXsSmuqqayfJCZBE6GZzMGnb1pxNNGup4+399W6tdEVb+uzDjabdeLdzt57cQr7mv5qAuTXsACcEW+OdniVBJjbVffywqByRLKyd66iPaFgS32SR0p0pxNMf7HMPfBCR4lLj46agcWaVO8SG8exbN4qrTmyVjGuPebuaC/JhhNTortSJNXFspv00lJVM1PnC+e5MAfHiHgQ3Dx8qr4qvHqHBUzSV6FqTqw5wXXX4acDv79n4IEJ6d7ngvwYBytRko/9bVuKx0HIdL1zbo04V+oEQZ5QHnshoMNE/HiUTNAwAAAAEAAQ==";

        /// <summary>
        /// Shared instance, created by the first call to either Instance overload.
        /// </summary>
        private static MfaServerLicense _instance = null;

        public bool BypassHostNameValidation { get; private set; }

        public bool CommunityEdition { get; private set; }

        public short DaysUsed { get; private set; }

        public bool Evaluation { get; private set; }

        public bool EvaluationExpired { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public bool HasExpirationDate { get; private set; }

        public bool HasUserData { get; private set; }

        public bool HostedInstall { get; private set; }

        public bool IsCloudDeployment
        {
            get
            {
                // Version 1 licenses, and licenses with no platforms listed, fall back to the
                // hosted-install flag. Otherwise any entry equal to "Cloud" counts, ignoring case;
                // for example, {"On-Premises","cloud"} gives true.
                if (LicenseVersion < 2 || PlatformList == null || PlatformList.Length == 0)
                {
                    return HostedInstall;
                }

                return PlatformList.Any(p => PlatformCloud.Equals(p, StringComparison.OrdinalIgnoreCase));
            }
        }

        public string[] HostNames { get; private set; }

        /// <summary>
        /// Most methods set this on failure. The V2 path and the two create methods clear it on
        /// success, but the V1 path leaves any earlier text in place.
        /// </summary>
        public string LastError
        {
            get => _errorMsg;
            set => _errorMsg = value;
        }

        public LicenseStatus LicenseStatus { get; private set; }

        public short MaxDays { get; private set; }

        public int MaxUsers { get; private set; }

        public int MaxTokens { get; private set; }

        public string UserData { get; private set; }

        /// <summary>
        /// Starts as an empty array, so length checks and Any work before any license has been
        /// parsed.
        /// </summary>
        public string[] PlatformList { get; private set; } = Array.Empty<string>();

        public int LicenseVersion { get; private set; }

        /// <summary>
        /// These two read the parsed license data directly. CommunityEdition may instead come from
        /// a V1 feature flag.
        /// </summary>
        public bool IsFullEdition => _licenseUserData?.Product != null && "full".Equals(_licenseUserData.Product.Edition,
            StringComparison.OrdinalIgnoreCase);

        public bool IsCommunityEdition => _licenseUserData?.Product != null && "community".Equals(_licenseUserData.Product.Edition,
            StringComparison.OrdinalIgnoreCase);

        public LicenseUserData LicenseData => _licenseUserData;

        private string _errorMsg = string.Empty;

        /// <summary>
        /// The array lists the same values as the edition constants that follow it.
        /// </summary>
        public static readonly string[] ProductEditions = new[] { "Community", "Essential", "Enterprise", "EnterprisePlus" };
        public const string EditionCommunity = "Community";
        public const string EditionEssential = "Essential";
        public const string EditionEnterprise = "Enterprise";
        public const string EditionEnterprisePlus = "EnterprisePlus";

        public static readonly string[] Components = new[]
        {
            "Mfa Server", "MfaServer WebAuthn", "Radius", "Radius Ultra",
            "WLM Standard", "WLM Advanced", "Saml2 IdP", "OpenID Connect IdP",
            "Ldap Gateway", "ServicePass", "ADFS Adapter", "SDK",
            "Directory Synchronization", "SIEM", "Adaptive Threat Monitoring",
            "User Control Center", "Advanced Audit and Monitoring"
        };
        public const string ComponentMfaServer = "Mfa Server";
        public const string ComponentMfaServerWebAuthn = "MfaServer WebAuthn";
        public const string ComponentRadius = "Radius";
        public const string ComponentRadiusUltra = "Radius Ultra";
        public const string ComponentWlmStandard = "WLM Standard";
        public const string ComponentWlmAdvanced = "WLM Advanced";
        public const string ComponentSaml2IdP = "Saml2 IdP";
        public const string ComponentOpenIdConnectIdP = "OpenID Connect IdP";
        public const string ComponentLdapGateway = "Ldap Gateway";
        public const string ComponentServicePass = "ServicePass";
        public const string ComponentAdfsAdapter = "ADFS Adapter";
        public const string ComponentSdk = "SDK";
        public const string ComponentDirectorySynchronization = "Directory Synchronization";
        public const string ComponentSiem = "SIEM";
        public const string ComponentAdaptiveThreatMonitoring = "Adaptive Threat Monitoring";
        public const string ComponentUserControlCenter = "User Control Center";
        public const string ComponentAdvancedAuditAndMonitor = "Advanced Audit and Monitoring";

        /// <summary>
        /// IsCloudDeployment compares platform entries against PlatformCloud.
        /// </summary>
        public static readonly string[] Platforms = new[] { "On-Premises", "Cloud", "Air-Gapped" };
        public const string PlatformOnPremises = "On-Premises";
        public const string PlatformCloud = "Cloud";
        public const string PlatformAirGapped = "Air-Gapped";

        public MfaServerLicense()
        {
            // This constructor has no license code, so LoadLicense always reads the file. With a
            // base directory of C:\app\, the path becomes C:\app\bin\site.lic.
            _validationKey = DefaultValidationKey;
            var basedir = AppDomain.CurrentDomain.BaseDirectory;
            _licenseFilePath = Path.Combine(basedir + "bin\\", "site.lic");

            // Initialize default values
            InitializeProperties();
        }

        public MfaServerLicense(MfaServerLicenseSettings settings)
        {
            _licenseCode = settings.MfaServerLicenseCode;
            _validationKey = !string.IsNullOrEmpty(settings.MfaServerLicenseValidationKey)
                ? settings.MfaServerLicenseValidationKey
                : DefaultValidationKey;

            // A custom path needs both a folder and a file name; if either is empty, the default
            // bin\site.lic path is used.
            if (!string.IsNullOrEmpty(settings.MfaServerLicenseFilePath) &&
                !string.IsNullOrEmpty(settings.MfaServerLicenseFileName))
            {
                _licenseFilePath = Path.Combine(settings.MfaServerLicenseFilePath,
                    settings.MfaServerLicenseFileName);
            }
            else
            {
                var basedir = AppDomain.CurrentDomain.BaseDirectory;
                _licenseFilePath = Path.Combine(basedir + "bin\\", "site.lic");
            }

            // Initialize default values
            InitializeProperties();
        }

        private void InitializeProperties()
        {
            // Defaults that stay in force when nothing is parsed or parsing stops early: 10 users,
            // an expiry ten years from now with HasExpirationDate true, and version 1. MaxTokens
            // and Evaluation are not touched here and keep their type defaults.
            DaysUsed = 0;
            MaxDays = 0;
            HostedInstall = false;
            CommunityEdition = false;
            HasUserData = false;
            BypassHostNameValidation = false;
            PlatformList = Array.Empty<string>();

            ExpirationDate = DateTime.Now.AddYears(10);
            HasExpirationDate = true;
            MaxUsers = 10;
            HostNames = new string[0];
            LicenseVersion = 1;
        }

        public static MfaServerLicense Instance(MfaServerLicenseSettings settings)
        {
            // Once an instance exists it is returned as is, and the settings passed to later calls
            // are ignored.
            return _instance ??= new MfaServerLicense(settings);
        }

        public static MfaServerLicense Instance()
        {
            if (_instance != null)
                return _instance;

            // On the first call, the settings are built from the static configuration values.
            _instance = new MfaServerLicense(new MfaServerLicenseSettings
            {
                MfaServerLicenseCode = SyleLioConfiguration.MfaServerLicenseCode,
                MfaServerLicenseValidationKey = SyleLioConfiguration.MfaServerLicenseValidationKey,
                MfaServerLicenseFilePath = SyleLioConfiguration.MfaServerLicenseFilePath,
                MfaServerLicenseFileName = SyleLioConfiguration.MfaServerLicenseFileName
            });

            return _instance;
        }

        public bool IsLicensedHost(string fqdn)
        {
            // Compares fqdn with each non-empty host entry after trimming it, ignoring case.
            // Without user data this records an error and returns false, even when HostNames has
            // entries. fqdn must not be null when hosts are present.
            if (HasUserData && HostNames != null)
            {
                foreach (var host in HostNames)
                    if (!string.IsNullOrEmpty(host) &&
                        fqdn.Equals(host.Trim(), StringComparison.OrdinalIgnoreCase))
                        return true;
            }
            else
            {
                _errorMsg = "This license has no host name data and it needs to.";
            }

            return false;
        }

        public bool ParseLicenseFile(string licenseText)
        {
            try
            {
                // Auto-detect license format
                if (TryParseV2PelreZaFormat(licenseText, out var v2Package))
                {
                    LicenseVersion = 2;
                    return ProcessV2PelreZaLicense(v2Package);
                }

                // Fall back to V1: LogicNP CryptoLicense format
                var license = new CryptoLicense(licenseText, _validationKey);
                var result = ProcessLicense(license);
                // Dispose is skipped when ProcessLicense throws; the exception is still turned
                // into a false result by the catch below.
                license.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                _errorMsg = "Exception parsing license: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        ///     Reads the license file and parses it. The license file read, is from the file path determined
        ///     by the MfaServerLicenseFilePath constructor settings property or the default license file path constructor.
        /// </summary>
        /// <returns></returns>
        public bool ReadLicenseFile()
        {
            try
            {
                // The localized message wins when it exists; otherwise the built-in fallback text
                // is used.
                var errorMsg = Util.GetSystemMessage("DalveVan.SyleLioMessages", "LICENSE_FILE_NOT_FOUND_OR_EMPTY", out _);
                if (errorMsg.IsNullOrEmpty())
                    errorMsg = "No license file found. Contact support";

                if (_licenseFilePath.IsNullOrEmpty())
                {
                    _errorMsg = errorMsg;
                    return false;
                }

                var licenseText = SyleLioTextFileUtility.ReadTextFile(_licenseFilePath);
                // A null or empty read counts as a missing file, and the path is added to the
                // message.
                if (!licenseText.IsNullOrEmpty()) return ParseLicenseFile(licenseText);

                _errorMsg = errorMsg + " " + _licenseFilePath;
                return false;
            }
            catch (Exception ex)
            {
                _errorMsg = "Exception " + ex.Message;
            }

            return false;
        }

        /// <summary>
        ///     Reads the license file as raw text with no parsing performed on it.
        /// </summary>
        /// <param name="siteLic">site.lic license string</param>
        /// <returns></returns>
        public bool ReadLicenseFileRaw(ref string siteLic)
        {
            // The caller must pass a non-null string (an empty one is enough), even though its
            // value is replaced by the file contents.
            if (siteLic == null)
                throw new ArgumentNullException(nameof(siteLic));

            try
            {
                siteLic = SyleLioTextFileUtility.ReadTextFile(_licenseFilePath);
                if (!siteLic.IsNullOrEmpty())
                    return true;

                _errorMsg = Util.GetSystemMessage("DalveVan.SyleLioMessages", "LICENSE_FILE_NOT_FOUND_OR_EMPTY", out _);
                if (_errorMsg.IsNullOrEmpty())
                    _errorMsg = "No license file found " + _licenseFilePath + ". Contact support.";

                _errorMsg += " " + _licenseFilePath;
                return false;
            }
            catch (Exception ex)
            {
                _errorMsg = ex.Message;
            }

            return false;
        }

        /// <summary>
        ///     Writes the site license to the license file.
        /// </summary>
        /// <param name="siteLic">site license string </param>
        /// <returns></returns>
        public bool WriteLicenseFile(string siteLic)
        {
            try
            {
                // Parsing first means invalid text is never written, and this object's properties
                // already describe the new license before the file is saved.
                if (!ParseLicenseFile(siteLic))
                {
                    _errorMsg = Util.GetSystemMessage("DalveVan.SyleLioMessages", "LICENSE_FILE_INVALID", out _);
                    if (_errorMsg.IsNullOrEmpty())
                        _errorMsg = "Invalid license file. Contact support";

                    return false;
                }

                var basedir = AppDomain.CurrentDomain.BaseDirectory;
                // The file is written as site.lic directly in the base directory, not in the bin
                // subfolder that the default read path uses.
                var path = Path.Combine(basedir, "site.lic");
                // The out argument overwrites LastError with whatever message the writer reports.
                return SyleLioTextFileUtility.WriteTextFile(path, siteLic, out _errorMsg);
            }
            catch (Exception ex)
            {
                _errorMsg = ex.Message;
            }

            return false;
        }

        private bool ProcessLicense(CryptoLicense license)
        {
            // Order matters: status and flags are copied first, the evaluation check comes next,
            // then the general status check, and user data is handled last. An early false return
            // leaves HostNames and the user-data properties at their earlier values.
            LicenseStatus = license.Status;

            HasExpirationDate = license.HasDateExpires;
            if (license.HasDateExpires)
                ExpirationDate = license.DateExpires;

            // Features 1, 2 and 4 match bits 0, 1 and 3 that CreateLicense and CreateLegacyLicense
            // set.
            HostedInstall = license.IsFeaturePresent(LicenseFeatures.SpecificFeature1, false);
            BypassHostNameValidation = license.IsFeaturePresent(LicenseFeatures.SpecificFeature4, false);
            CommunityEdition = license.IsFeaturePresent(LicenseFeatures.SpecificFeature2, false);

            if (license.HasNumberOfUsers)
                MaxUsers = license.NumberOfUsers;

            MaxDays = license.MaxUsageDays;
            DaysUsed = license.CurrentUsageDays;

            Evaluation = license.IsEvaluationLicense();
            EvaluationExpired = license.IsEvaluationExpired();

            // Checked before the general status so that an expired evaluation gets its own
            // message.
            if (license.IsEvaluationLicense() && license.IsEvaluationExpired())
            {
                _errorMsg = "Evaluation license has expired. Please contact support for a new license.";
                return false;
            }

            if (license.Status != LogicNP.CryptoLicensing.LicenseStatus.Valid)
            {
                _errorMsg = $"License validation failed. Status={(int)license.Status} Error={license.Status}. Please contact support for a new license.";
                return false;
            }

            HasUserData = license.HasUserData;
            if (HasUserData)
            {
                UserData = license.UserData;

                // JSON user data replaces the feature flags with product fields. Users and tokens
                // are replaced only when positive: NumberOfUsers 50 with Product.MaxUsers 0 keeps
                // 50.
                if (TryParseJsonUserData(UserData, out _licenseUserData))
                {
                    LicenseVersion = 2;
                    HostNames = _licenseUserData.Product?.ValidHostnameList ?? Array.Empty<string>();

                    if (_licenseUserData.Product != null)
                    {
                        HostedInstall = _licenseUserData.Product.MultiTenantInstall;
                        CommunityEdition = EditionCommunity.Equals(_licenseUserData.Product.Edition, StringComparison.OrdinalIgnoreCase);

                        PlatformList = _licenseUserData.Product.PlatformList ?? Array.Empty<string>();

                        if (_licenseUserData.Product.MaxUsers > 0)
                            MaxUsers = _licenseUserData.Product.MaxUsers;

                        if (_licenseUserData.Product.MaxTokens > 0)
                            MaxTokens = _licenseUserData.Product.MaxTokens;
                    }
                }
                else
                {
                    LicenseVersion = 1;
                    ParseLegacyUserData(UserData);
                }
            }
            else
            {
                // Without user data, HostNames becomes a single entry holding the trimmed
                // UserData, or an empty string.
                HostNames = new[] { license.UserData?.Trim() ?? string.Empty };
            }

            return true;
        }

        private bool TryParseJsonUserData(string userData, out LicenseUserData licenseData)
        {
            licenseData = null;

            try
            {
                // Only text that starts with "{" after leading whitespace is deserialized; a
                // deserialization exception gives false.
                if (string.IsNullOrEmpty(userData) || !userData.TrimStart().StartsWith("{"))
                {
                    return false;
                }

                licenseData = JsonObject<LicenseUserData>.FromJson(userData);
                return licenseData != null;
            }
            catch
            {
                return false;
            }
        }

        private void ParseLegacyUserData(string userData)
        {
            // Each comma-separated entry keeps its surrounding spaces; IsLicensedHost trims them
            // when it compares. For "hostA,{license=25},hostB", MaxUsers becomes 25 and the middle
            // entry is blanked, so it never matches a host.
            HostNames = userData.Split(',');

            for (var i = 0; i < HostNames.Length; i++)
            {
                if (!HostNames[i].Trim().StartsWith("{"))
                    continue;

                var userDataItem = HostNames[i].Replace("{", "").Replace("}", "");
                try
                {
                    var licenseData = userDataItem.Split('=');
                    // The key must be exactly "license" ignoring case, so a space before it, as in
                    // " {license=25}", makes the entry count as a host name instead.
                    if (licenseData.Length == 2 && licenseData[0].Equals("license", StringComparison.OrdinalIgnoreCase))
                    {
                        MaxUsers = licenseData[1].ToInt32();
                        HostNames[i] = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // A failed number conversion is recorded here, and the loop moves on to the
                    // next entry.
                    _errorMsg = "Error parsing legacy license host name data. Error:" + ex.Message;
                }
            }
        }

        private bool TryParseV2PelreZaFormat(string licenseText, out LicensePackage package)
        {
            package = null;

            try
            {
                var trimmed = licenseText?.TrimStart();
                // Text that does not start with "{" returns false at once, so the V1 parser gets
                // it.
                if (string.IsNullOrEmpty(trimmed) || !trimmed.StartsWith("{"))
                {
                    return false;
                }

                package = LicensePackage.FromJson(licenseText);

                // A package is accepted only when its version is exactly 2 and its own IsValid
                // check passes.
                if (package == null || package.Version != 2 || !package.IsValid())
                {
                    return false;
                }

                return true;
            }
            catch
            {
                try
                {
                    // The Base64 form is tried only when reading the text as JSON throws.
                    if (IsValidBase64(licenseText))
                    {
                        package = LicensePackage.FromBase64(licenseText);
                        if (package != null && package.Version == 2 && package.IsValid())
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                    // Not base64 format either
                }

                package = null;
                return false;
            }
        }

        private bool ProcessV2PelreZaLicense(LicensePackage package)
        {
            try
            {
                RSAParameters publicKey;
                string keySource = "unknown";

                try
                {
                    // Key choice: PEM text is imported as PEM; the default V1 key is swapped for
                    // the embedded V2 key; any other non-empty key is read as Base64; an empty key
                    // also uses the embedded key.
                    if (!string.IsNullOrEmpty(_validationKey))
                    {
                        if (_validationKey.TrimStart().StartsWith("-----BEGIN"))
                        {
                            publicKey = RsaLicenseSignature.ImportPublicKeyPem(_validationKey);
                            keySource = "custom PEM key";
                        }
                        else if (_validationKey == DefaultValidationKey)
                        {
                            publicKey = RsaLicenseSignature.ImportPublicKeyBase64(EmbeddedPublicKeyV2);
                            keySource = "embedded Base64 key (fallback from V1 key)";
                        }
                        else
                        {
                            publicKey = RsaLicenseSignature.ImportPublicKeyBase64(_validationKey);
                            keySource = "custom Base64 key";
                        }
                    }
                    else
                    {
                        publicKey = RsaLicenseSignature.ImportPublicKeyBase64(EmbeddedPublicKeyV2);
                        keySource = "embedded Base64 key";
                    }
                }
                catch (Exception ex)
                {
                    _errorMsg = $"Failed to import V2 public key: {ex.Message}. Key source: {keySource}. Verify the public key format is correct (Base64 binary or PEM).";
                    return false;
                }

                // The signature covers the JSON from GetSignedDataJson, and it is checked before
                // any package data is copied into the properties.
                var isValid = RsaLicenseSignature.VerifySignature(package.GetSignedDataJson(), package.Signature, publicKey);
                if (!isValid)
                {
                    _errorMsg = "Invalid license signature - license has been tampered with or is corrupted.";
                    return false;
                }

                var calculatedFingerprint = RsaLicenseSignature.ComputeFingerprint(publicKey);
                // The fingerprint stored in the package must equal the fingerprint of the key that
                // verified it.
                if (package.PublicKeyFingerprint != calculatedFingerprint)
                {
                    _errorMsg = "Public key fingerprint mismatch - license was signed with a different key.";
                    return false;
                }

                _licenseUserData = package.LicenseData;
                if (_licenseUserData == null)
                {
                    _errorMsg = "License data is missing from package.";
                    return false;
                }

                HasUserData = true;
                // UserData holds the same signed JSON text that was verified.
                UserData = package.GetSignedDataJson();
                LicenseStatus = LogicNP.CryptoLicensing.LicenseStatus.Valid;

                if (_licenseUserData.Product != null)
                {
                    // Unlike the V1 path, users and tokens are copied even when they are zero.
                    MaxUsers = _licenseUserData.Product.MaxUsers;
                    MaxTokens = _licenseUserData.Product.MaxTokens;
                    CommunityEdition = EditionCommunity.Equals(_licenseUserData.Product.Edition, StringComparison.OrdinalIgnoreCase);
                    HostedInstall = _licenseUserData.Product.MultiTenantInstall;
                    PlatformList = _licenseUserData.Product.PlatformList ?? Array.Empty<string>();

                    if (_licenseUserData.Product.ValidHostnameList != null)
                    {
                        HostNames = _licenseUserData.Product.ValidHostnameList;
                    }
                    else
                    {
                        HostNames = new string[0];
                    }
                }

                if (_licenseUserData.Licensing != null)
                {
                    BypassHostNameValidation = _licenseUserData.Licensing.BypassHostNameValidation;
                    Evaluation = _licenseUserData.Licensing.IsEvaluation;
                    MaxDays = _licenseUserData.Licensing.MaxUsageDays;

                    if (_licenseUserData.Licensing.ExpirationDate.HasValue)
                    {
                        HasExpirationDate = true;
                        ExpirationDate = _licenseUserData.Licensing.ExpirationDate.Value;

                        // An expiry date in the past makes TotalDays negative, so status becomes
                        // DateExpiration. The properties copied above keep their new values even
                        // though false is returned.
                        if ((ExpirationDate - DateTime.Now).TotalDays < 0)
                        {
                            LicenseStatus = LogicNP.CryptoLicensing.LicenseStatus.DateExpiration;
                            _errorMsg = $"License expired on {ExpirationDate:yyyy-MM-dd HH:mm:ss}.";
                            return false;
                        }
                    }
                    else
                    {
                        HasExpirationDate = false;
                        // DateTime.MaxValue stands for no expiry, matching HasExpirationDate
                        // false.
                        ExpirationDate = DateTime.MaxValue;
                    }
                }

                _errorMsg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                _errorMsg = "Error processing V2 PelreZa license: " + ex.Message;
                return false;
            }
        }

        private bool IsValidBase64(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            try
            {
                // Any string that does not decode as Base64 makes this throw, and the catch
                // returns false.
                Convert.FromBase64String(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     Loads the MfaServer license. The license code takes priority over the license file.
        ///     If the license code is not configured the license file is then read and processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void LoadLicense()
        {
            // The license code takes priority over the license file
            if (!string.IsNullOrEmpty(_licenseCode) && !string.IsNullOrEmpty(_validationKey))
            {
                // A license built from a code is created once and never rebuilt. The Synchronized
                // attribute lets only one thread run this method on the instance at a time.
                if (_license != null)
                    return;

                _license = new CryptoLicense(_licenseCode, _validationKey);
                ProcessLicense(_license);
            }
            else if (!string.IsNullOrEmpty(_licenseFilePath))
            {
                // When the file is rewritten, its new write time makes the next IsValid call
                // reload and reprocess it.
                var writeTime = File.GetLastWriteTime(_licenseFilePath);

                if (_license != null && _licenseFilePreviousWriteTime == writeTime)
                    return;

                _licenseFilePreviousWriteTime = writeTime;

                _license = new CryptoLicense(LicenseStorageMode.ToFile, _licenseFilePath, _validationKey);
                // A load failure throws out to the IsValid caller. ProcessLicense's return value
                // is ignored, and IsValid checks the status itself.
                if (!_license.Load())
                    throw new Exception("Failed to load license from: " + _licenseFilePath);

                ProcessLicense(_license);
            }
            else
            {
                // Reached when neither a license code with a key nor a file path is configured.
                throw new Exception("MfaServerLicense settings were not configured.");
            }
        }

        public bool IsValid()
        {
            // Valid status is required. With JSON data present, the license must also carry user
            // data, its product name must equal ProductName, and the current host must pass.
            // Without JSON data, the result is simply whether the license has user data.
            LoadLicense();

            if (_license.Status != LogicNP.CryptoLicensing.LicenseStatus.Valid) return false;

            if (_licenseUserData != null)
            {
                if (_license.HasUserData)
                {
                    if (ProductName == _licenseUserData.Product?.Name)
                    {
                        return IsCurrentHostValid();
                    }
                }

                return false;
            }

            return _license.HasUserData;
        }

        private bool IsCurrentHostValid()
        {
            // A non-empty hostname list in the JSON data decides alone: the machine name must
            // equal an entry ignoring case, with no trimming.
            if (_licenseUserData?.Product?.ValidHostnameList != null &&
                _licenseUserData.Product.ValidHostnameList.Length > 0)
            {
                var currentHost = Dns.GetHostName();
                foreach (var validHost in _licenseUserData.Product.ValidHostnameList)
                {
                    if (currentHost.Equals(validHost, StringComparison.OrdinalIgnoreCase)) return true;
                }

                return false;
            }

            // Otherwise the check falls back to HostNames; with no host entries at all, any host
            // passes.
            if (HostNames != null && HostNames.Length > 0)
            {
                var localHost = Dns.GetHostName();
                return IsLicensedHost(localHost);
            }

            return true;
        }

        /// <summary>
        /// Creates a license file using the LogicNP CryptoLicenseGenerator
        /// </summary>
        public bool CreateLicense(LicenseUserData licenseData,
            LicenseCreationSettings settings,
            string outputPath,
            string licenseProjectPath,
            string generatorLicenseCode = "")
        {
            try
            {
                // The project file must exist before the generator is built from it.
                if (!File.Exists(licenseProjectPath))
                {
                    _errorMsg = $"License project file not found: {licenseProjectPath}";
                    return false;
                }

                var generator = new CryptoLicenseGenerator(licenseProjectPath);

                if (!string.IsNullOrEmpty(generatorLicenseCode))
                {
                    generator.SetLicenseCode(generatorLicenseCode);
                }

                if (settings.DateExpires.HasValue)
                {
                    generator.DateExpires = settings.DateExpires.Value;
                }

                if (settings.MaxUsers > 0)
                {
                    // The cast to short keeps only the low 16 bits, so 40000 becomes -25536.
                    generator.NumberOfUsers = (short)settings.MaxUsers;
                }

                if (settings.MaxUsageDays > 0)
                {
                    generator.MaxUsageDays = settings.MaxUsageDays;
                }

                // Bits 0, 1 and 3 are read back as features 1, 2 and 4 in ProcessLicense. The
                // bypass bit is set only when the data has a Product.
                var features = new BitArray(10);
                if (licenseData.Product != null)
                {
                    features[0] = licenseData.Product.MultiTenantInstall;
                    features[1] = IsCommunityEditionFromData(licenseData);
                    features[3] = settings.BypassHostNameValidation;
                }
                generator.SetFeaturesEx(features);

                // ProcessLicense later finds this JSON through TryParseJsonUserData, because it
                // starts with "{".
                generator.UserData = licenseData.ToJson();

                generator.CodesToGenerate = 1;
                generator.Generate();

                if (generator.LicenseCodes == null || generator.LicenseCodes.Length == 0)
                {
                    _errorMsg = "License generation failed - no license codes produced";
                    return false;
                }

                var licenseCode = generator.LicenseCodes[0];

                // Only the first generated code is written, and it replaces any file already at
                // outputPath.
                File.WriteAllText(outputPath, licenseCode);

                _errorMsg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                _errorMsg = $"Failed to create license: {ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// Creates a legacy format license file with host names and user count
        /// </summary>
        public bool CreateLegacyLicense(string[] hostNames,
            int maxUsers,
            DateTime? expirationDate,
            bool hostedInstall,
            bool communityEdition,
            string outputPath,
            string licenseProjectPath,
            string generatorLicenseCode = "")
        {
            // Builds the older form, with comma-separated host names as user data. This form has
            // no bypass bit, and maxUsers is always set, including zero.
            try
            {
                if (!File.Exists(licenseProjectPath))
                {
                    _errorMsg = $"License project file not found: {licenseProjectPath}";
                    return false;
                }

                var generator = new CryptoLicenseGenerator(licenseProjectPath);

                if (!string.IsNullOrEmpty(generatorLicenseCode))
                {
                    generator.SetLicenseCode(generatorLicenseCode);
                }

                if (expirationDate.HasValue)
                {
                    generator.DateExpires = expirationDate.Value;
                }

                generator.NumberOfUsers = (short)maxUsers;

                var features = new BitArray(10);
                features[0] = hostedInstall;
                features[1] = communityEdition;
                generator.SetFeaturesEx(features);

                // A null hostNames throws, and the catch below turns that into false.
                var userDataString = string.Join(",", hostNames);
                generator.UserData = userDataString;

                generator.CodesToGenerate = 1;
                generator.Generate();

                if (generator.LicenseCodes == null || generator.LicenseCodes.Length == 0)
                {
                    _errorMsg = "License generation failed - no license codes produced";
                    return false;
                }

                var licenseCode = generator.LicenseCodes[0];
                File.WriteAllText(outputPath, licenseCode);

                _errorMsg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                _errorMsg = $"Failed to create legacy license: {ex.Message}";
                return false;
            }
        }

        private bool IsCommunityEditionFromData(LicenseUserData data)
        {
            if (data?.Product == null)
                return false;

            // Gives the same result as comparing with EditionCommunity, since the comparison
            // ignores case.
            return "community".Equals(data.Product.Edition, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Serializes license data to JSON format
        /// </summary>
        public string SerializeLicenseFile(LicenseUserData userData)
        {
            // Produces compact JSON, because ToJson defaults to Formatting.None.
            return userData.ToJson();
        }
    }
}
