/*
 * Holds a parsed FIDO U2F enrollment response and checks its attestation signature.
 * FIDOHelper.processEnrollmentResponsePayload fills the raw properties first. ValidateSignature
 * then parses the attestation certificate, records its transports in Transports, and verifies the
 * rebuilt signed message with the certificate's public key.
 */
using DalveVan.Configuration;
using DalveVan.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace DalveVan.FIDO
{
    /// <summary>
    /// part of the U2F and FIDO universal authentication framework
    /// </summary>
    public class FIDOEnrollmentResponse
    {
        /// <summary>
        /// The parser copies PublicKeyRaw.Length bytes into this buffer but always advances its
        /// offset by 65, so any replacement array must also be 65 bytes to keep later fields
        /// aligned.
        /// </summary>
        private byte[] _mPublicKey = new byte[65];

        /// <summary>
        /// Set only by ValidateSignature; it stays empty until that runs.
        /// </summary>
        private string _mTransports = string.Empty;

        /// <summary>
        /// constructor
        /// </summary>
        public FIDOEnrollmentResponse()
        {
            // ValidateSignature reads AttestationCertRaw, KeyHandleRaw and ECDSARaw, so parsing
            // must fill them before it is called.
            ECDSARaw = null;
            AttestationCertRaw = null;
            KeyHandleRaw = null;
            KeyHandleLengthRaw = 0;
            ReservedRaw = 0;
        }

        public byte ReservedRaw { get; set; }

        public byte[] PublicKeyRaw
        {
            get { return _mPublicKey; }
            set { _mPublicKey = value; }
        }

        public byte KeyHandleLengthRaw { get; set; }

        public byte[] KeyHandleRaw { get; set; }

        public byte[] AttestationCertRaw { get; set; }

        public byte[] ECDSARaw { get; set; }

        public string Transports
        {
            get { return _mTransports; }
        }

        /// <summary>
        /// GetExtensionValue returns the DER octet string wrapping the extension, and its contents
        /// are parsed again as a bit string whose first data byte is mapped to names. A missing
        /// extension, unexpected types, an empty bit string or any exception yield an empty string,
        /// not the usb default.
        /// </summary>
        public string ParseTransportsExtension(X509Certificate cert)
        {
            var transports = string.Empty;

            try
            {
                var objId = new DerObjectIdentifier("1.3.6.1.4.1.45724.2.1.1");

                var extVal = cert.GetExtensionValue(objId);

                if (extVal != null)
                {
                    Asn1OctetString str = Asn1Object.FromByteArray(
                          extVal.GetDerEncoded()) as Asn1OctetString;

                    if (str != null)
                    {
                        var berString = Asn1Object.FromByteArray(str.GetOctets()) as DerBitString;

                        if (berString != null)
                        {
                            var transportBytes = berString.GetBytes();

                            transports = CreateTransportString(transportBytes[0]);
                        }
                    }
                }
            }
            catch
            {
                //catch no exceptions here. The extension may not exist or cannot be processed.
            }

            return transports;
        }

        /// <summary>
        /// Only the top four bits count: 0x80 bt, 0x40 ble, 0x20 usb, 0x10 nfc, joined in that
        /// order. For example 0xA0 gives bt,usb.
        /// </summary>
        public string CreateTransportString(byte transports)
        {
            var transportString = new List<string>();

            if ((transports & ((byte)128)) == ((byte)128))
            {
                transportString.Add("bt");
            }

            if ((transports & ((byte)64)) == ((byte)64))
            {
                transportString.Add("ble");
            }

            if ((transports & ((byte)32)) == ((byte)32))
            {
                transportString.Add("usb");
            }

            if ((transports & ((byte)16)) == ((byte)16))
            {
                transportString.Add("nfc");
            }

            // With none of those bits set, as for 0x0F, the result falls back to usb.
            if (!transportString.Any())
            {
                return "usb";
            }

            return string.Join(",", transportString);
        }

        /// <summary>
        /// Transports is set before verification, so it changes even when the signature fails.
        /// Parsing and verification exceptions reach the caller.
        /// </summary>
        public bool ValidateSignature(byte[] AppIdHash, byte[] ChallengeHash, ref string results)
        {
            results = string.Empty;

            var parser = new X509CertificateParser();

            var cert = parser.ReadCertificate(AttestationCertRaw);

            if (!cert.IsValidNow)
            {
                // A setting equal to TRUE, ignoring case, lets an expired or not-yet-valid
                // certificate through; otherwise this throws.
                var ignoreErrors = SyleLioConfiguration.IgnoreLoginU2FBadCert;

                if ((!ignoreErrors.IsNullOrEmpty()) && (ignoreErrors.ToUpper() == "TRUE"))
                {

                }
                else
                {
                    throw new Exception(string.Format("Attestation certificate not valid at this time. Certificate started {0} " +
                    "expired on {1}", cert.NotBefore.ToString(CultureInfo.CurrentCulture), cert.NotAfter.ToString(CultureInfo.CurrentCulture)));
                }
            }

            _mTransports = ParseTransportsExtension(cert);

            int byteOffset = 0;

            // Signed message: zero byte, application hash, challenge hash, key handle, public key.
            // With 32-byte hashes and a 64-byte handle that is 1+32+32+64+65 = 194 bytes.
            var data = new byte[1 + AppIdHash.Length + ChallengeHash.Length + KeyHandleRaw.Length + PublicKeyRaw.Length];

            data[byteOffset] = 0;
            byteOffset++;
            Array.Copy(AppIdHash, 0, data, byteOffset, AppIdHash.Length);
            byteOffset += AppIdHash.Length;

            Array.Copy(ChallengeHash, 0, data, byteOffset, ChallengeHash.Length);
            byteOffset += ChallengeHash.Length;

            Array.Copy(KeyHandleRaw, 0, data, byteOffset, KeyHandleRaw.Length);
            byteOffset += KeyHandleRaw.Length;

            Array.Copy(PublicKeyRaw, 0, data, byteOffset, PublicKeyRaw.Length);

            // The signer applies SHA-256 itself and expects ECDSARaw to be DER-encoded.
            var verifier = SignerUtilities.GetSigner("SHA-256withECDSA");

            verifier.Init(false, cert.GetPublicKey());
            verifier.BlockUpdate(data, 0, data.Length);

            return verifier.VerifySignature(ECDSARaw);
        }
    }
}
