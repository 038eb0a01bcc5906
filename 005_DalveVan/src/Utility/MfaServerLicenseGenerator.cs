using Newtonsoft.Json;
using DalveVan.Crypto;
using System;
using System.IO;
using System.Security.Cryptography;

namespace DalveVan.Utility
{
	/// <summary>
	/// Generates MFA Server license files in V1 (CryptoLicensing) or V2 (RSA-signed JSON) format.
	/// </summary>
	public class MfaServerLicenseGenerator
	{
		/// <summary>
		/// The V2 keys are set together or not at all, so both are null or both hold a value.
		/// </summary>
		private readonly RSAParameters? _privateKeyV2;
		private readonly RSAParameters? _publicKeyV2;
		private readonly string _cryptoLicenseProjectV1;
		private string _lastError;

		/// <summary>
		/// Initializes the license generator with keys
		/// </summary>
		/// <param name="v2PrivateKey">Optional V2 private key parameters</param>
		/// <param name="v2PublicKey">Optional V2 public key parameters</param>
		/// <param name="v2PrivateKeyPath">Optional path to V2 encrypted private key file</param>
		/// <param name="v2Password">Optional password for V2 encrypted private key</param>
		/// <param name="v1ProjectPath">Optional path to V1 CryptoLicensing project file</param>
		public MfaServerLicenseGenerator(
			RSAParameters? v2PrivateKey = null,
			RSAParameters? v2PublicKey = null,
			string v2PrivateKeyPath = null,
			string v2Password = null,
			string v1ProjectPath = null)
		{
			// Keys passed directly win over a key file; with neither, V2 signing stays unavailable
			// and fails later rather than here.
			_lastError = string.Empty;

			// ==================== V2 KEY LOADING ====================
			if (v2PrivateKey.HasValue && v2PublicKey.HasValue)
			{
				// Keys provided directly
				_privateKeyV2 = v2PrivateKey;
				// If only one of the two key parameters is given, both stay unset unless a key
				// file and password are also given.
				_publicKeyV2 = v2PublicKey;
			}
			else if (!string.IsNullOrEmpty(v2PrivateKeyPath) && !string.IsNullOrEmpty(v2Password))
			{
				// Load from encrypted file
				if (!File.Exists(v2PrivateKeyPath))
					throw new FileNotFoundException($"V2 private key file not found: {v2PrivateKeyPath}");

				// Only the modulus and exponent are copied next, which is all an RSA public key
				// needs for the fingerprint.
				_privateKeyV2 = RsaLicenseSignature.ImportBase64PrivateKeyFromFile(v2PrivateKeyPath, v2Password);

				// Derive public key from private key (RSA public key is Modulus + Exponent)
				_publicKeyV2 = new RSAParameters
				{
					Modulus = _privateKeyV2.Value.Modulus,
					Exponent = _privateKeyV2.Value.Exponent
				};
			}

			// ==================== V1 KEY LOADING ====================
			if (!string.IsNullOrEmpty(v1ProjectPath))
			{
				if (!File.Exists(v1ProjectPath))
					throw new FileNotFoundException($"CryptoLicense project file not found: {v1ProjectPath}");

				// The path is only checked for existence here; the project file is opened each
				// time a CryptoLicensing license is generated.
				_cryptoLicenseProjectV1 = v1ProjectPath;
			}
		}

		/// <summary>
		/// Gets the last error message
		/// </summary>
		public string LastError => _lastError;

		/// <summary>
		/// Creates an enterprise license file using the provided LicenseUserData
		/// </summary>
		/// <param name="licenseData">License data to include in the license file</param>
		/// <param name="outputPath">Path where license file will be created</param>
		/// <param name="licenseVersion">License Version to generate, V2 recommended</param>
		/// <param name="licenseFormat">License format to generate, PelreZa format recommended unless CryptoLicensing is required</param>
		/// <returns>True if license file created successfully, false otherwise</returns>
		public bool CreateEnterpriseLicense(
			LicenseUserData licenseData,
			string outputPath,
			LicenseVersion licenseVersion,
			LicenseFormat licenseFormat,
			string generatorLicenseCode = "")
		{
			// Every failure, including the argument checks below, is caught and reported through
			// LastError with a false result instead of an exception.
			try
			{
				if (licenseData == null)
					throw new ArgumentNullException(nameof(licenseData), "License data must be provided");

				if (string.IsNullOrEmpty(outputPath))
					throw new ArgumentException("Output path must be specified", nameof(outputPath));

				// Validate license version and format combination
				if (licenseVersion == LicenseVersion.V1_CommaSeparated && licenseFormat != LicenseFormat.CryptoLicensing)
				{
					// V1 has no JSON payload, so only the CryptoLicensing format can carry it.
					throw new ArgumentException("License Version 1 (V1_CommaSeparated) only supports CryptoLicensing format. Use LicenseVersion.V2_Json with LicenseFormat.PelreZa for custom RSA signature format.");
				}

				if (licenseVersion == LicenseVersion.V1_CommaSeparated)
				{
					// Legacy V1 format with CryptoLicensing

					// Extract parameters from LicenseUserData for V1 comma-separated format
					string[] hostnames = licenseData.Product?.ValidHostnameList ?? new string[0];
					// A missing product gives zero users and an empty hostname list rather than an
					// error.
					int maxUsers = licenseData.Product?.MaxUsers ?? 0;
					// A missing expiration date becomes a date one hundred years ahead, treated as
					// non-expiring.
					DateTime expirationDate = licenseData.Licensing?.ExpirationDate ?? DateTime.UtcNow.AddYears(100);

					// Create V1 license
					return CreateV1License(
						isCommunityEdition: "community".Equals(licenseData.Product?.Edition, StringComparison.OrdinalIgnoreCase),
						bypassHostnameValidation: licenseData.Licensing?.BypassHostNameValidation ?? false,
						isMutliTenant: licenseData.Product?.MultiTenantInstall ?? false,
						hostnames: hostnames,
						maxUsers: maxUsers,
						expirationDate: expirationDate,
						outputPath: outputPath,
						generatorLicenseCode: generatorLicenseCode
					);
				}

				// Version 2 licensing is the preferred approach, currently supporting CryptoLicensing and PelreZa formats

				if (licenseFormat == LicenseFormat.CryptoLicensing)
				{
					// CryptoLicensing format - carries the LicenseUserData JSON as CryptoLicensing user data
					return CreateV2WithCryptoLicensingFormat(licenseData, outputPath, generatorLicenseCode);
				}
				else
				{
					// PelreZa format - RSA-signed JSON license package
					return CreateV2WithPelreZaFormat(licenseData, outputPath);
				}
			}
			catch (Exception ex)
			{
				// This message replaces any more specific error a helper set before throwing.
				_lastError = "Failed to create enterprise license: " + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Creates an enterprise license file using individual parameters
		/// </summary>
		/// <param name="companyName">Company name</param>
		/// <param name="siteIdentifier">Site identifier</param>
		/// <param name="hostnames">Array of valid hostnames</param>
		/// <param name="maxUsers">Maximum number of users</param>
		/// <param name="maxTokens">Maximum number of tokens</param>
		/// <param name="expirationDate">License expiration date</param>
		/// <param name="components">Array of enabled components</param>
		/// <param name="outputPath">Path where license file will be created</param>
		/// <param name="licenseVersion">License Version to use for generation, V2 recommended</param>
		/// <param name="licenseFormat">License format to use for generation, recommend PelreZa unless CryptoLicensing is required</param>
		/// <param name="isEvaluation">True if this is an evaluation license</param>
		/// <returns>True if license file created successfully, false otherwise</returns>
		public bool CreateEnterpriseLicense(
			string companyName,
			string siteIdentifier,
			string[] hostnames,
			int maxUsers,
			int maxTokens,
			DateTime expirationDate,
			string[] components,
			string outputPath,
			LicenseVersion licenseVersion,
			LicenseFormat licenseFormat,
			string generatorLicenseCode = "",
			bool isEvaluation = false)
		{
			// Create LicenseUserData from individual parameters
			LicenseUserData licenseData = new LicenseUserData
			{
				Product = new Product(maxTokens, maxUsers, false, components)
				{
					Name = "PelreZa Authentication Services",
					Edition = "Enterprise",
					Version = "2025.4",
					ValidHostnameList = hostnames
				},
				Company = new Company
				{
					Name = companyName,
					SiteIdentifier = siteIdentifier
				},
				Licensing = new Licensing
				{
					IssueDate = DateTime.UtcNow,
					ExpirationDate = expirationDate,
					IsEvaluation = isEvaluation,
					BypassHostNameValidation = false,
					MaxUsageDays = 0
				}
			};

			// Call the LicenseUserData overload
			return CreateEnterpriseLicense(licenseData, outputPath, licenseVersion, licenseFormat, generatorLicenseCode);
		}

		/// <summary>
		/// Creates an evaluation license file
		/// </summary>
		public bool CreateEvaluationLicense(
			string companyName,
			string siteIdentifier,
			string[] hostnames,
			short maxDays,
			string outputPath,
			LicenseVersion licenseVersion,
			LicenseFormat licenseFormat,
			string generatorLicenseCode = "")
		{
			// Evaluation licenses have limited users/tokens and short expiration
			DateTime expirationDate = DateTime.UtcNow.AddDays(maxDays);

			// Evaluation licenses are fixed at 10 users and 100 tokens; only the expiry comes from
			// maxDays, counted from now in UTC.
			return CreateEnterpriseLicense(
				companyName: companyName,
				siteIdentifier: siteIdentifier,
				hostnames: hostnames,
				maxUsers: 10,      // Evaluation: limited users
				maxTokens: 100,    // Evaluation: limited tokens
				expirationDate: expirationDate,
				components: new[] { "Mfa Server" },
				outputPath: outputPath,
				licenseVersion: licenseVersion,
				licenseFormat: licenseFormat,
				generatorLicenseCode: generatorLicenseCode,
				isEvaluation: true
			);
		}

		/// <summary>
		/// Creates a community (free) license file
		/// </summary>
		public bool CreateCommunityLicense(
			string companyName,
			string siteIdentifier,
			string[] hostnames,
			string outputPath,
			LicenseVersion licenseVersion,
			LicenseFormat licenseFormat,
			string generatorLicenseCode = "")
		{
			// Community licenses use the same 10-user and 100-token limits as evaluations but are
			// not flagged as evaluations.
			DateTime expirationDate = DateTime.UtcNow.AddYears(100); // Effectively non-expiring

			// The edition is still set to "Enterprise" by the overload called here, so the V1
			// community feature bit is not set on this path.
			return CreateEnterpriseLicense(
				companyName: companyName,
				siteIdentifier: siteIdentifier,
				hostnames: hostnames,
				maxUsers: 10,
				maxTokens: 100,
				expirationDate: expirationDate,
				components: new[] { "Mfa Server" },
				outputPath: outputPath,
				licenseVersion: licenseVersion,
				licenseFormat: licenseFormat,
				generatorLicenseCode: generatorLicenseCode,
				isEvaluation: false  // Community edition is not an evaluation
			);
		}

		/// <summary>
		/// Creates a V1 (CryptoLicensing) format license file
		/// </summary>
		private bool CreateV1License(
			bool isCommunityEdition,
			bool bypassHostnameValidation,
			bool isMutliTenant,
			string[] hostnames,
			int maxUsers,
			DateTime expirationDate,
			string outputPath,
			string generatorLicenseCode)
		{
			// This check throws, but the caller catches it and turns it into a false result with
			// LastError set.
			if (string.IsNullOrEmpty(_cryptoLicenseProjectV1))
				throw new InvalidOperationException("V1 license generation requires CryptoLicense project path. Provide v1ProjectPath in constructor.");

			try
			{
				// Hostnames as comma-separated user data
				string csv = string.Join(",", hostnames);

				// Generate license using CryptoLicensing
				var cryptoGenerator = new LogicNP.CryptoLicensing.CryptoLicenseGenerator(_cryptoLicenseProjectV1);

				// An empty generator code leaves the generator in whatever licensing state the
				// project file provides.
				if (!string.IsNullOrEmpty(generatorLicenseCode))
				{
					cryptoGenerator.SetLicenseCode(generatorLicenseCode);
				}

				((LogicNP.CryptoLicensing.CryptoLicense)cryptoGenerator).DateExpires = expirationDate;
				((LogicNP.CryptoLicensing.CryptoLicense)cryptoGenerator).NumberOfUsers = (short)maxUsers;
				// Bit positions are part of the format read by the server: 0 is multi-tenant, 1 is
				// community edition, 3 is hostname bypass; bit 2 and bits 4 to 9 stay false.
				System.Collections.BitArray FeaturesBitArray = new System.Collections.BitArray(10);
				FeaturesBitArray[0] = isMutliTenant;
				FeaturesBitArray[1] = isCommunityEdition;
				FeaturesBitArray[3] = bypassHostnameValidation;
				cryptoGenerator.SetFeaturesEx(FeaturesBitArray);

				((LogicNP.CryptoLicensing.CryptoLicense)cryptoGenerator).UserData = csv;
				// Exactly one code is requested, and only the first returned code is written.
				cryptoGenerator.CodesToGenerate = 1;

				// Generate the license
				cryptoGenerator.Generate();

				// A generator that returns without codes is reported as a failure instead of
				// writing an empty file.
				if (cryptoGenerator.LicenseCodes == null || cryptoGenerator.LicenseCodes.Length == 0)
				{
					_lastError = "License generation failed - no license codes produced";
					return false;
				}

				string licenseCode = cryptoGenerator.LicenseCodes[0];

				// Create output directory
				EnsureDirectoryExists(outputPath);

				// Write license file (direct CryptoLicensing format)
				File.WriteAllText(outputPath, licenseCode);

				// A successful run clears any error left by an earlier call on the same instance.
				_lastError = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				_lastError = "Failed to create V1 license: " + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Creates a V2 license file wrapped in CryptoLicensing format
		/// </summary>
		private bool CreateV2WithCryptoLicensingFormat(
			LicenseUserData licenseData,
			string outputPath,
			string generatorLicenseCode)
		{
			// This path reuses the V1 project file, so it needs v1ProjectPath even though the
			// payload is V2 JSON.
			if (string.IsNullOrEmpty(_cryptoLicenseProjectV1))
				throw new InvalidOperationException("V2 + CryptoLicensing format requires CryptoLicense project path. Provide v1ProjectPath in constructor.");

			try
			{
				// Ensure issue date is set
				if (licenseData.Licensing != null && licenseData.Licensing.IssueDate == default(DateTime))
				{
					// The caller's object is changed in place, so the issue date set here is
					// visible to it after the call.
					licenseData.Licensing.IssueDate = DateTime.UtcNow;
				}

				// The compact JSON becomes the CryptoLicensing user data, so its length counts
				// against whatever user data the project allows.
				string licenseDataJson = licenseData.ToJson(Formatting.None);

				// Generate license using CryptoLicensing
				var cryptoGenerator = new LogicNP.CryptoLicensing.CryptoLicenseGenerator(_cryptoLicenseProjectV1);

				if (!string.IsNullOrEmpty(generatorLicenseCode))
				{
					cryptoGenerator.SetLicenseCode(generatorLicenseCode);
				}

				// Without an expiration date or product, the generator keeps the values from the
				// project file.
				if (licenseData.Licensing?.ExpirationDate != null)
				{
					((LogicNP.CryptoLicensing.CryptoLicense)cryptoGenerator).DateExpires = licenseData.Licensing.ExpirationDate.Value;
				}

				if (licenseData.Product != null)
				{
					((LogicNP.CryptoLicensing.CryptoLicense)cryptoGenerator).NumberOfUsers = (short)licenseData.Product.MaxUsers;
				}

				// License data JSON is carried as the CryptoLicensing user data
				((LogicNP.CryptoLicensing.CryptoLicense)cryptoGenerator).UserData = licenseDataJson;
				// Exactly one code is requested, and only the first returned code is written.
				cryptoGenerator.CodesToGenerate = 1;

				// Generate the license
				cryptoGenerator.Generate();

				if (cryptoGenerator.LicenseCodes == null || cryptoGenerator.LicenseCodes.Length == 0)
				{
					_lastError = "License generation failed - no license codes produced";
					return false;
				}

				string licenseCode = cryptoGenerator.LicenseCodes[0];

				// Create output directory
				EnsureDirectoryExists(outputPath);

				// Write license file (direct CryptoLicensing format)
				File.WriteAllText(outputPath, licenseCode);

				_lastError = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				_lastError = "Failed to create V2 + CryptoLicensing license: " + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Creates a V2 (RSA-signed JSON) license file in PelreZa format
		/// </summary>
		private bool CreateV2WithPelreZaFormat(
			LicenseUserData licenseData,
			string outputPath)
		{
			// Both key halves are needed: the private key signs and the public key gives the
			// fingerprint stored in the package.
			if (_privateKeyV2 == null || _publicKeyV2 == null)
				throw new InvalidOperationException("V2 + PelreZa format requires RSA private key. Provide v2PrivateKeyPath and v2Password in constructor.");

			try
			{
				// Ensure issue date is set
				if (licenseData.Licensing != null && licenseData.Licensing.IssueDate == default(DateTime))
				{
					// The issue date must be set before serializing, otherwise the signed JSON
					// would not match the data written to the file.
					licenseData.Licensing.IssueDate = DateTime.UtcNow;
				}

				string licenseDataJson = licenseData.ToJson(Formatting.None);
				// The signature covers the same compact JSON that GetSignedDataJson produces, so
				// verifiers must re-serialize the data the same way.
				string signature = RsaLicenseSignature.SignData(licenseDataJson, _privateKeyV2.Value);
				string fingerprint = RsaLicenseSignature.ComputeFingerprint(_publicKeyV2.Value);

				// Create signed license package
				LicensePackage package = new LicensePackage(licenseData, signature, fingerprint);

				// Create output directory
				EnsureDirectoryExists(outputPath);

				// Write license file (JSON format)
				File.WriteAllText(outputPath, package.ToJson());

				// The file holds indented package JSON; whitespace outside the licence data does
				// not change the signed bytes.
				_lastError = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				_lastError = "Failed to create V2 + PelreZa license: " + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Gets the default license output path (current working directory)
		/// </summary>
		/// <param name="filename">License filename</param>
		/// <returns>Full path to license file</returns>
		public static string GetDefaultOutputPath(string filename = "site.lic")
		{
			// The result depends on the process working directory at call time, not the
			// executable's folder.
			return Path.Combine(Directory.GetCurrentDirectory(), filename);
		}

		/// <summary>
		/// Generates a standard license filename based on company and site
		/// Format: {SanitizedCompanyName}_{SanitizedSiteIdentifier}_site.lic
		/// </summary>
		/// <param name="companyName">Company name</param>
		/// <param name="siteIdentifier">Site identifier</param>
		/// <returns>Generated filename</returns>
		public static string GenerateFilename(string companyName, string siteIdentifier)
		{
			char[] invalidChars = Path.GetInvalidFileNameChars();
			// Each invalid character becomes an underscore; for example "A/B" becomes "A_B". Null
			// names throw here.
			string sanitizedCompany = string.Join("_", companyName.Split(invalidChars));
			string sanitizedSite = string.Join("_", siteIdentifier.Split(invalidChars));
			return $"{sanitizedCompany}_{sanitizedSite}_site.lic";
		}

		/// <summary>
		/// Ensures output directory exists
		/// </summary>
		private void EnsureDirectoryExists(string outputPath)
		{
			// A bare file name has no directory part, so the file is written to the working
			// directory with nothing created.
			string dir = Path.GetDirectoryName(outputPath);
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}
	}

	/// <summary>
	/// Configuration for License file generation
	/// </summary>
	public class MfaServerLicenseSettings
	{
		/// <summary>
		/// Path to license file generation output destination
		/// </summary>
		public string MfaServerLicenseFilePath;

		/// <summary>
		/// License file name to generate
		/// </summary>
		public string MfaServerLicenseFileName;

		/// <summary>
		/// License code used for V1/CryptoLicensing format signing
		/// </summary>
		public string MfaServerLicenseCode;

		/// <summary>
		/// License validation key
		/// </summary>
		public string MfaServerLicenseValidationKey;
	}
}
