using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;
using DalveVan.Configuration;
using DalveVan.Database;
using DalveVan.Extensions;
using QRCoder;

namespace DalveVan {
	// QrCodeUtil.cs
	internal static class QrCodeUtil {
		/// <summary>
		/// Get the URL for an Otpauth QR Code
		/// </summary>
		/// <param name="account">Oath Account</param>
		/// <param name="secret">Secret</param>
		/// <param name="oathType">Oath Type [Timebased/OTP]</param>
		/// <param name="oathTimeWindow">Oath Time Window</param>
		/// <param name="oathOtpDigits">Oath Otp Length</param>
		/// <param name="algorithm">Digest Algorithm [SHA1/SHA256/SHA512]</param>
		/// <returns></returns>
		public static string GetOtpauthUrl(string account, string secret, string oathType, int oathTimeWindow,
			int oathOtpDigits, string algorithm, Constants.MobileUsage usage) {
			if (!usage.HasOath()) {
				return null;
			}
			var issuer = SyleLioConfiguration.MobileProvisioningIssuer().UrlEncode();
			var s = new StringBuilder("otpauth://");
			s.Append(oathType).Append("/");
			s.Append(HttpUtility.UrlEncode(account));
			s.Append("?secret=").Append(secret);
			s.Append("&issuer=").Append(issuer);
			s.Append("&period=").Append(oathTimeWindow);
			s.Append("&digits=").Append(oathOtpDigits);
			s.Append("&algorithm=").Append(algorithm);
			return s.ToString();
		}

		/// <summary>
		/// Get the URL from which to retrieve an Otpauth QR image
		/// </summary>
		/// <param name="urlroot">QR code URL root - default=https://chart.googleapis.com/chart?</param>
		/// <param name="account">Oath Account</param>
		/// <param name="secret">Secret</param>
		/// <param name="oathType">Oath Type [Timebased/OTP]</param>
		/// <param name="oathTimeWindow">Oath Time Window</param>
		/// <param name="oathOtpDigits">Oath Otp Length</param>
		/// <param name="algorythm">Digest Algorithm [SHA1/SHA256]</param>
		/// <returns></returns>
		public static string GetQrCodeUrl(string account, string secret, string oathType, int oathTimeWindow,
			int oathOtpDigits,
			string algorythm, Constants.MobileUsage usage, string urlroot = "https://chart.googleapis.com/chart?") {
			// https://developers.google.com/chart/infographics/docs/qr_codes#qr-code-data
			return urlroot + GetQrCodeUrlQuery(account, secret, oathType, oathTimeWindow, oathOtpDigits, algorythm,
				usage);
		}

		/// <summary>
		/// Query part of the Url required to obtain an Otpauth QR image
		/// Suitable for HTML manipulation
		/// Requires that the QrCode Url ROOT is prepended to produce full url
		/// https://developers.google.com/chart/infographics/docs/qr_codes#qr-code-data
		/// </summary>
		/// <param name="account">Oath Account</param>
		/// <param name="secret">Secret</param>
		/// <param name="oathType">Oath Type [Timebased/OTP]</param>
		/// <param name="oathTimeWindow">Oath Time Window</param>
		/// <param name="oathOtpDigits">Oath Otp Length</param>
		/// <param name="algorythm">Digest Algorithm [SHA1/SHA256]</param>
		/// <returns></returns>
		private static string GetQrCodeUrlQuery(string account, string secret, string oathType, int oathTimeWindow,
			int oathOtpDigits,
			string algorythm, Constants.MobileUsage usage) {
			var url = GetOtpauthUrl(account, secret, oathType, oathTimeWindow, oathOtpDigits, algorythm, usage);
			url = HttpUtility.UrlEncode(url);
			return "chs=200x200&chld=M%7C0&cht=qr&chl=" + url;
		}

		public static string GetSpQrCodeUrl(TableDevice device, string urlRoot = "https://chart.googleapis.com/chart?") {
			return urlRoot + GetMobileQrCodeUrlQuery(device);
		}

		private static string GetMobileQrCodeUrlQuery(TableDevice device) {
			var url = device.GetMobileActivationUrl();
			url = url.UrlEncode();
			return "chs=200x200&chld=M%7C0&cht=qr&chl=" + url;
		}

		/// <summary>
		/// render supplied content into a base64 encoded qr code png image
		/// </summary>
		/// <param name="content">qr code data</param>
		/// <returns>returns data uri image format</returns>
		public static string RenderQrCodeBase64(string content) {
			if (string.IsNullOrEmpty(content)) {
				return string.Empty;
			}

			var qrGenerator = new QRCodeGenerator();
			var qrCodeData = qrGenerator.CreateQrCode(
				content,
				QRCodeGenerator.ECCLevel.Q
			);
			var qrCode = new QRCoder.QRCode(qrCodeData);

			using (var qrBitmap = qrCode.GetGraphic(20)) {
#pragma warning disable CA1416 // Validate platform compatibility
				using (var stream = new MemoryStream()) {
					qrBitmap.Save(stream, ImageFormat.Png);
					var qrData = stream.ToArray();
					return "data:image/png;base64," + Convert.ToBase64String(qrData);
				}
#pragma warning restore CA1416 // Validate platform compatibility
			}
		}
	}
}
