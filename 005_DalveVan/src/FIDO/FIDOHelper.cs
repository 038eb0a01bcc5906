/*
 * Parses raw FIDO U2F binary responses into FIDOEnrollmentResponse and FIDOSignResponse objects by
 * walking an offset through fixed-size and length-prefixed fields. It also reads the issuer of an
 * encoded certificate. Enrollment parsing uses GetCertificateSize to find where the certificate
 * ends and treats the rest as the signature. Enrollment errors reach the caller, while
 * sign-parsing failures become null.
 */
using System;
using Org.BouncyCastle.X509;
using static DalveVan.Extensions.StringExtensions;

namespace DalveVan.FIDO
{
    /// <summary>
    /// part of the U2F and FIDO universal authentication framework
    /// </summary>
    public class FIDOHelper
    {
        /// <summary>
        /// Process an FIDO enrollment response object
        /// </summary>
        /// <param name="RawResponse"></param>
        /// <returns></returns>
        public static FIDOEnrollmentResponse processEnrollmentResponsePayload(byte[] RawResponse)
        {
            // Layout: reserved byte, 65-byte public key, handle length byte, key handle, DER
            // certificate, then the signature. With a 64-byte handle the certificate starts at
            // 1+65+1+64 = 131.
            var enrollmentResponse = new FIDOEnrollmentResponse();

            try
            {
                int offset = 0;

                if ((RawResponse == null) || (RawResponse.Length == 0))
                {
                    return null;
                }

                enrollmentResponse.ReservedRaw = RawResponse[offset];
                offset++;

                // A short input skips the copy but still advances the offset, so truncated data
                // later fails inside GetCertificateSize.
                if ((offset + enrollmentResponse.PublicKeyRaw.Length) <= RawResponse.Length)
                {
                    Array.Copy(RawResponse, offset, enrollmentResponse.PublicKeyRaw, 0, enrollmentResponse.PublicKeyRaw.Length);
                }
                offset += 65;

                if ((offset + 1) <= RawResponse.Length)
                {
                    enrollmentResponse.KeyHandleLengthRaw = RawResponse[offset];
                }
                offset += 1;

                enrollmentResponse.KeyHandleRaw = new byte[enrollmentResponse.KeyHandleLengthRaw];
                if ((offset + enrollmentResponse.KeyHandleLengthRaw) <= RawResponse.Length)
                {
                    Array.Copy(RawResponse, offset, enrollmentResponse.KeyHandleRaw, 0, enrollmentResponse.KeyHandleLengthRaw);
                }
                offset += ((short)enrollmentResponse.KeyHandleLengthRaw);

                var attestationCertLenth = GetCertificateSize(RawResponse, offset);
                
                // The size includes the certificate's tag and length bytes, so the whole encoding
                // must fit in the bytes from offset onward.
                if ((attestationCertLenth + (ulong)offset) > (ulong)RawResponse.Length)
                {
                    throw new Exception("No attestation cert");
                }

                enrollmentResponse.AttestationCertRaw = new byte[attestationCertLenth];
                Array.Copy(RawResponse, offset, enrollmentResponse.AttestationCertRaw, 0, enrollmentResponse.AttestationCertRaw.Length);
                offset += ((int)attestationCertLenth);

                var LengthLeft = RawResponse.Length - offset;

                // At least one byte must follow the certificate as the signature.
                if (LengthLeft <= 0) { throw new Exception("No ECDSA"); }

                enrollmentResponse.ECDSARaw = new byte[LengthLeft];

                Array.Copy(RawResponse, offset, enrollmentResponse.ECDSARaw, 0, enrollmentResponse.ECDSARaw.Length);
            }
            catch (Exception e)
            {
                throw e;
            }

            return enrollmentResponse;
        }

        /// <summary>
        /// Layout: user presence byte, 4-byte counter, then the signature. A 75-byte payload yields
        /// a 70-byte signature from offset 5. Null input, payloads of 5 bytes or fewer, and any
        /// exception return null.
        /// </summary>
        public static FIDOSignResponse ProcessSignResponsePayload(byte[] RawResponse)
        {
            var signResponse = new FIDOSignResponse();

            try
            {
                short offset = 0;

                if (RawResponse == null)
                {
                    return null;
                }

                if (RawResponse.Length == 0)
                {
                    return null;
                }

                // ValidateSignature on the result refuses to run while this copy is null.
                signResponse.ResponsePayLoad = new byte[RawResponse.Length];
                Array.Copy(RawResponse, 0, signResponse.ResponsePayLoad, 0, signResponse.ResponsePayLoad.Length);

                signResponse.UserPresence = RawResponse[offset];
                offset += 1;

                if ((offset + 4) <= RawResponse.Length)
                {
                    Array.Copy(RawResponse, offset, signResponse.Counter, 0, signResponse.Counter.Length);
                }
                offset += 4;

                var LengthLeft = RawResponse.Length - offset;

                if (LengthLeft <= 0)
                {
                    return null;
                }

                signResponse.ECDSARaw = new byte[LengthLeft];
                Array.Copy(RawResponse, offset, signResponse.ECDSARaw, 0, LengthLeft);
            }
            catch (Exception)
            {
                return null;
            }

            return signResponse;
        }

        /// <summary>
        /// Returns the issuer distinguished name, or the exception message if parsing fails, so
        /// callers get a string either way. Decoding happens outside the try, so its exceptions
        /// propagate.
        /// </summary>
        public static string GetCertificateStringShort(string attestationCertB64)
        {
            var rawCert = attestationCertB64.FromBase64ForUrl();

            string issuer;

            try
            {
                var parser = new X509CertificateParser();
                var cert = parser.ReadCertificate(rawCert);

                issuer = cert.IssuerDN.ToString();

            }
            catch (Exception crap)
            {
                issuer = crap.Message;
            }

            return issuer;
        }

        /// <summary>
        /// Returns the total length of the DER element at dataIdx, header included; anything but
        /// the 0x30 tag throws ArgumentException.
        /// </summary>
        private static UInt64 GetCertificateSize(byte[] data, int dataIdx)
        {
            if (data[dataIdx] != 0x30)
            {
                throw new ArgumentException(
                    "Invalid attestation certificate data in registration data.");
            }

            int idx = dataIdx + 1;

            ulong length;

            // long form length
            if ((data[idx] & 0x80) != 0)
            {
                // Long form: the low seven bits count the big-endian length bytes that follow. For
                // 30 82 01 F4 the value is 500 and the total 500+2+2 = 504.
                int lengthBytes = data[idx] & 0x7f;
                length = 0;
                idx++;

                for (int i = 0; i < lengthBytes; i++)
                {
                    int shiftLen = (lengthBytes - i - 1) * 8;

                    length |= (UInt64)data[idx + i] << shiftLen;
                }

                length += (UInt64)2 + (UInt64)lengthBytes;
            }
            else
            {
                // Short form: the byte is the content length, plus tag and length byte, so 30 45
                // gives 69+2 = 71.
                length = data[idx];
                length += 2;
            }

            return length;
        }
    }
}
