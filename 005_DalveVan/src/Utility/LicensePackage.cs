using Newtonsoft.Json;
using DalveVan.Extensions;
using System;
using System.Linq;
using System.Text;

namespace DalveVan.Utility
{
	/// <summary>
	/// License package containing signed license data (version 2 format)
	/// </summary>
	public class LicensePackage
	{
		/// <summary>
		/// License structure version (currently 2)
		/// </summary>
		[JsonProperty("version")]
		public int Version { get; set; } = 2;

		/// <summary>
		/// The actual license data
		/// </summary>
		[JsonProperty("licenseData")]
		public LicenseUserData LicenseData { get; set; }

		/// <summary>
		/// Base64-encoded RSA signature of the LicenseData JSON
		/// </summary>
		[JsonProperty("signature")]
		public string Signature { get; set; }

		/// <summary>
		/// Algorithm used to sign the license (should be "SHA256withRSA")
		/// </summary>
		[JsonProperty("signatureAlgorithm")]
		public string SignatureAlgorithm { get; set; } = "SHA256withRSA";

		/// <summary>
		/// Fingerprint of the public key used to sign this license.
		/// This allows the server to identify which public key to use for verification
		/// in key rotation scenarios.
		/// </summary>
		[JsonProperty("publicKeyFingerprint")]
		public string PublicKeyFingerprint { get; set; }

		/// <summary>
		/// Default constructor for JSON deserialization
		/// </summary>
		public LicensePackage()
		{
		}

		/// <summary>
		/// Creates a new license package
		/// </summary>
		/// <param name="licenseData">License data to sign</param>
		/// <param name="signature">Base64-encoded signature</param>
		/// <param name="publicKeyFingerprint">Fingerprint of public key used for signing</param>
		public LicensePackage(LicenseUserData licenseData, string signature, string publicKeyFingerprint)
		{
			// All three values are required here, so a package built through this constructor has
			// the fields that IsValid checks for, apart from the version and algorithm defaults.
			LicenseData = licenseData ?? throw new ArgumentNullException(nameof(licenseData));
			Signature = signature ?? throw new ArgumentNullException(nameof(signature));
			PublicKeyFingerprint = publicKeyFingerprint ?? throw new ArgumentNullException(nameof(publicKeyFingerprint));
		}

		/// <summary>
		/// Serialize to JSON
		/// </summary>
		public string ToJson(Formatting formatting = Formatting.Indented)
		{
			return JsonConvert.SerializeObject(this, formatting);
		}

		/// <summary>
		/// Deserialize from JSON
		/// </summary>
		/// <param name="json">JSON string</param>
		/// <returns>License package</returns>
		/// <exception cref="ArgumentException">Thrown when JSON is null or empty</exception>
		/// <exception cref="JsonException">Thrown when JSON is invalid</exception>
		public static LicensePackage FromJson(string json)
		{
			// Null and empty input are rejected before parsing, so callers see ArgumentException
			// rather than a JSON error.
			if (json.IsNullOrEmpty())
				throw new ArgumentException("JSON string cannot be null or empty", nameof(json));

			try
			{
				var result = JsonConvert.DeserializeObject<LicensePackage>(json);
				// DeserializeObject returns null for input such as the JSON literal null; that is
				// turned into a JsonException.
				if (result == null)
					throw new JsonException("Failed to deserialize license package - result was null");
				return result;
			}
			catch (JsonException ex)
			{
				// The null-result exception above is also caught here and wrapped once more, so
				// its message gains the "Invalid license package JSON" prefix.
				throw new JsonException($"Invalid license package JSON: {ex.Message}", ex);
			}
		}

		/// <summary>
		/// Convert to Base64 encoded JSON (for file storage)
		/// </summary>
		public string ToBase64()
		{
			// Compact JSON keeps the encoded text short; Base64 of UTF-8 bytes makes the result
			// safe to store as plain ASCII.
			var json = ToJson(Formatting.None);
			var bytes = Encoding.UTF8.GetBytes(json);
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Create from Base64 encoded JSON
		/// </summary>
		/// <param name="base64">Base64 encoded JSON string</param>
		/// <returns>License package</returns>
		/// <exception cref="ArgumentException">Thrown when Base64 string is null, empty or invalid</exception>
		public static LicensePackage FromBase64(string base64)
		{
			if (base64.IsNullOrEmpty())
				throw new ArgumentException("Base64 string cannot be null or empty", nameof(base64));

			try
			{
				var bytes = Convert.FromBase64String(base64);
				var json = Encoding.UTF8.GetString(bytes);
				// JsonException from FromJson is not caught here and reaches the caller unchanged;
				// only Base64 format errors become ArgumentException.
				return FromJson(json);
			}
			catch (FormatException ex)
			{
				throw new ArgumentException($"Invalid Base64 string: {ex.Message}", nameof(base64), ex);
			}
		}

		/// <summary>
		/// Validate package structure (does not check signature validity)
		/// </summary>
		/// <returns>True if package structure is valid, false otherwise</returns>
		public bool IsValid()
		{
			// Only structure is checked; a package passing here may still carry a signature that
			// does not verify.
			return Version == 2
				&& LicenseData != null
				&& !Signature.IsNullOrEmpty()
				&& !SignatureAlgorithm.IsNullOrEmpty()
				&& !PublicKeyFingerprint.IsNullOrEmpty();
		}

		/// <summary>
		/// Get validation error message if package is invalid
		/// </summary>
		/// <returns>Error message or null if valid</returns>
		public string GetValidationError()
		{
			// The checks run in the same order as IsValid, so only the first failing field is
			// reported.
			if (Version != 2)
				return $"Invalid version: expected 2, got {Version}";
			if (LicenseData == null)
				return "License data is null";
			if (Signature.IsNullOrEmpty())
				return "Signature is null or empty";
			if (SignatureAlgorithm.IsNullOrEmpty())
				return "Signature algorithm is null or empty";
			if (PublicKeyFingerprint.IsNullOrEmpty())
				return "Public key fingerprint is null or empty";
			return null;
		}

		/// <summary>
		/// Get JSON string of license data for signing/verification
		/// </summary>
		/// <returns>Compact JSON string of license data</returns>
		public string GetSignedDataJson()
		{
			// Signing and verifying must both use this compact form; indented JSON of the same
			// data would give different bytes and a different signature.
			if (LicenseData == null)
				throw new InvalidOperationException("License data is null");
			return LicenseData.ToJson(Formatting.None);
		}

		/// <summary>
		/// Create a deep clone of this license package
		/// </summary>
		public LicensePackage Clone()
		{
			// Use JSON serialization for deep clone
			return FromJson(ToJson());
		}

		/// <summary>
		/// Display license information for debugging
		/// </summary>
		public override string ToString()
		{
			// Only descriptive fields are printed; the signature itself is left out.
			var sb = new System.Text.StringBuilder();
			sb.AppendLine($"License Package v{Version}");
			sb.AppendLine($"  Algorithm: {SignatureAlgorithm}");
			sb.AppendLine($"  Key Fingerprint: {PublicKeyFingerprint}");

			if (LicenseData?.Product != null)
			{
				sb.AppendLine($"  Product: {LicenseData.Product.Name}");
				sb.AppendLine($"  Edition: {LicenseData.Product.Edition}");
			}

			if (LicenseData?.Company != null)
			{
				sb.AppendLine($"  Company: {LicenseData.Company.Name}");
			}

			return sb.ToString();
		}
	}
}
