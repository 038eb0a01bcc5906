using System;
using System.Collections.Generic;
using System.Linq;
using DalveVan.Constants;
using DalveVan.Enums;

namespace DalveVan.Authentication
{
	/// <summary>
	/// Maps authentication factors captured during local authentication
	/// into SAML <c>AuthnContextClassRef</c> and AMR (authentication method reference) values.
	///
	///  - Multiple distinct factors add the "mfa" marker to the AMR set
	///  - Multiple factors (or the "mfa" marker) promote the ACR to MobileTwoFactorContract
	/// </summary>
	public static class SamlAuthContextMapper
	{
		/// <summary>
		/// Builds the final AMR (Authentication Method Reference) value set that should be
		/// emitted in the SAML response, given the raw authenticator type tokens captured
		/// during the auth flow.
		///
		///  - Skips blank tokens.
		///  - Trims whitespace, lower-cases for consistency.
		///  - De-duplicates.
		///  - If multiple distinct factors are present, ensures "mfa" is one of them.
		///  - Falls back to "pwd" if no factors were captured.
		/// </summary>
		public static IReadOnlyList<string> ResolveAmr(IEnumerable<string> capturedTokens)
		{
			// Order is kept from the captured tokens, so the first factor seen stays first in the
			// emitted AMR list.
			var resolved = new List<string>();

			if (capturedTokens != null)
			{
				foreach (var raw in capturedTokens)
				{
					if (string.IsNullOrWhiteSpace(raw)) continue;

					// Tokens are lower-cased invariantly, so "PWD" and "pwd" count as one factor
					// and later "mfa" checks can use ordinal equality.
					var token = raw.Trim().ToLowerInvariant();
					// The list check keeps insertion order; a duplicate token after trimming and
					// lower-casing is dropped.
					if (!resolved.Contains(token))
						resolved.Add(token);
				}
			}

			// Fallback: don't emit an empty AMR value; default to Password when nothing else is captured.
			if (resolved.Count == 0)
				resolved.Add("pwd");

			// Ensure the "mfa" marker is added when multiple factors are present.
			if (HasMultipleFactors(resolved) && !resolved.Contains("mfa"))
				resolved.Add("mfa");

			// The result always holds at least one token; with two or more real factors it also
			// ends with "mfa". For example, " OTP", "pwd", "otp" gives pwd-free input ["otp",
			// "pwd"] and then ["otp", "pwd", "mfa"].
			return resolved;
		}

		/// <summary>
		/// Computes the final AuthnContextClassRef (ACR) URN given the resolved AMR set.
		/// Returns MobileTwoFactorContract when the "mfa" marker or multiple factors are present,
		/// otherwise Password.
		/// </summary>
		public static string ResolveAcr(IReadOnlyList<string> resolvedAmr)
		{
			if (resolvedAmr != null)
			{
				// An "mfa" marker alone is enough to promote the ACR, even when only one real
				// factor is listed.
				bool hasMfaMarker = resolvedAmr.Contains("mfa");
				bool hasMultiple  = HasMultipleFactors(resolvedAmr);

				if (hasMfaMarker || hasMultiple)
					return "urn:oasis:names:tc:SAML:2.0:ac:classes:MobileTwoFactorContract";
			}

			// Null or single-factor input without "mfa" falls back to Password, matching the "pwd"
			// fallback in ResolveAmr.
			return "urn:oasis:names:tc:SAML:2.0:ac:classes:Password";
		}

		/// <summary>
		/// True for any AMR token that is a placeholder ("amr" or "acr").
		/// </summary>
		public static bool IsAmrPlaceholderValue(string attributeValue)
		{
			// Null, empty or whitespace input is never a placeholder.
			if (string.IsNullOrWhiteSpace(attributeValue)) return false;
			var trimmed = attributeValue.Trim();
			return trimmed.Equals("amr", StringComparison.OrdinalIgnoreCase)
			    || trimmed.Equals("acr", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Callers pass lists that may still contain "mfa"; it is filtered before counting so
		/// ["pwd", "mfa"] counts as one factor, not two.
		/// </summary>
		private static bool HasMultipleFactors(IReadOnlyList<string> tokens)
		{
			// "mfa" is a marker, not a factor of its own; exclude it from the count.
			int distinctRealFactors = tokens.Where(t => !string.Equals(t, "mfa", StringComparison.OrdinalIgnoreCase))
			                                .Distinct(StringComparer.OrdinalIgnoreCase)
			                                .Count();
			// Two is the threshold: ["pwd", "otp"] counts 2 and is multi-factor, ["pwd"] counts 1
			// and is not.
			return distinctRealFactors >= 2;
		}

		/// <summary>
		/// Maps a device type and delivery mechanism to the SAML AMR token.
		///
		///  - Push with FIDO or passwordless mobile usage  → fido
		///  - Push by voice  → tel
		///  - Any other push delivery  → hwk
		///  - DeviceType=CellPhoneSMS  → sms
		///  - DeviceType=CellPhoneVoice / CellPhoneVoiceNoOTP  → tel
		///  - Hardware tokens, cards, FIDO keys  → hwk
		///  - Otherwise  → otp
		/// </summary>
		public static string ResolveChannelAmr(DeviceTypesEnum deviceType,
		                                       MobileUsage mobileUsage,
		                                       SendPushMessageDeliveryMethod? pushDeliveryMethod)
		{
			// Integrated mobile push: derive AMR from mobileUsage + push delivery method.
			if (pushDeliveryMethod != null)
			{
				// FIDO or passwordless usage takes precedence over the delivery method, so a voice
				// push with FIDO still yields "fido".
				if (mobileUsage != null && (mobileUsage.HasPushWithFido() || mobileUsage.HasPasswordless()))
					return "fido";

				// Only PushVoice maps to "tel"; every other delivery method, including values
				// added to the enum later, falls to "hwk".
				switch (pushDeliveryMethod.Value)
				{
					case SendPushMessageDeliveryMethod.PushVoice:
						return "tel";
					case SendPushMessageDeliveryMethod.PushSmsQuestion:
					case SendPushMessageDeliveryMethod.PushAppQuestion:
					case SendPushMessageDeliveryMethod.PushPasskeyExpected:
					default:
						return "hwk";
				}
			}

			// The device type is consulted only when no push delivery method was given.
			switch (deviceType)
			{
				case DeviceTypesEnum.CellPhoneSMS:
					return "sms";
				case DeviceTypesEnum.CellPhoneVoice:
				case DeviceTypesEnum.CellPhoneVoiceNoOTP:
					return "tel";
				case DeviceTypesEnum.FOB:
				case DeviceTypesEnum.ElectronicCard:
				case DeviceTypesEnum.SmartCard:
				case DeviceTypesEnum.MatrixCard:
				case DeviceTypesEnum.FIDO:
				case DeviceTypesEnum.Treo:
					return "hwk"; // hardware key possession factor
				// Any device type not listed above, including ones added later, is reported as
				// "otp".
				default:
					return "otp";
			}
		}

		/// <summary>
		/// Derives the EAM AuthenticationContextClass from a resolved AMR token.
		/// </summary>
		public static string ResolveEamAcr(string amrToken)
		{
			return "possessionorinherence";
		}
	}
}
