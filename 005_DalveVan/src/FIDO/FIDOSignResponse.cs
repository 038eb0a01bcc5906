/*
 * Holds the parsed fields of a FIDO U2F sign response and verifies its signature.
 * FIDOHelper.ProcessSignResponsePayload fills UserPresence, Counter, ECDSARaw and ResponsePayLoad
 * first. ValidateSignature then rebuilds the signed message from the caller's application and
 * challenge hashes plus those fields. It checks that message against a caller-supplied public key
 * on the P-256 curve.
 */
using System;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace DalveVan.FIDO
{
    /// <summary>
    /// part of the U2F and FIDO universal authentication framework
    /// </summary>
    public class FIDOSignResponse
    {
        /// <summary>
        /// The parser copies the four counter bytes in received order, and ValidateSignature places
        /// them into the message unchanged.
        /// </summary>
        private byte[] _mCounter = new byte[4];

        public FIDOSignResponse()
        {
            ECDSARaw = null;
            UserPresence = 0;
            ResponsePayLoad = null;
        }

        public byte[] ResponsePayLoad { get; set; }

        public byte UserPresence { get; set; }

        public byte[] Counter
        {
            get { return _mCounter; }
            set { _mCounter = value; }
        }

        public byte[] ECDSARaw { get; set; }


        /// <summary>
        /// Both hashes must be exactly 32 bytes, and bapubkey must be a point encoding the curve
        /// accepts, such as the 65-byte uncompressed form. Otherwise an exception is thrown. A
        /// wrong signature returns false, and every exception reaches the caller.
        /// </summary>
        public bool ValidateSignature(byte[] bapubkey, byte[] bahashchallenge, byte[] bahashappid)
        {
            var U2F_REQUEST_USER_PRESENCE_SIGN_PREFIX = new byte[] { ((byte)'E'), ((byte)'C'), ((byte)'S'),
                ((byte)'1'), ((byte)' '), 0, 0, 0 };

            try
            {
                // Both stay null until ProcessSignResponsePayload fills this object.
                if ((ResponsePayLoad == null) || (ECDSARaw == null))
                {
                    throw new Exception("Invalid FIDOSignResponse object. Did you call processSignResponsePayload() first");
                }

                if (bapubkey == null)
                {
                    throw new Exception("pubkey object is null.");
                }

                if (bahashappid == null)
                {
                    throw new Exception("appid object is null.");
                }

                if (bahashappid.Length != 32)
                {
                    throw new Exception("appid object is not 32 bytes.");
                }

                if (bahashchallenge == null)
                {
                    throw new Exception("challenge object is null.");
                }

                if (bahashchallenge.Length != 32)
                {
                    throw new Exception("challenge object is not 32 bytes.");
                }

                var data = new byte[bapubkey.Length - 1 + U2F_REQUEST_USER_PRESENCE_SIGN_PREFIX.Length];

                Array.Copy(U2F_REQUEST_USER_PRESENCE_SIGN_PREFIX, 0, data, 0, U2F_REQUEST_USER_PRESENCE_SIGN_PREFIX.Length);

                Array.Copy(bapubkey, 1, data, U2F_REQUEST_USER_PRESENCE_SIGN_PREFIX.Length, bapubkey.Length - 1);

                // P-256 parameters, which DecodePoint uses to turn bapubkey into a curve point.
                var ecP = SecNamedCurves.GetByName("secp256r1");

                var ecPspec = new ECDomainParameters(ecP.Curve, ecP.G, ecP.N, ecP.H);
                var ecPub = new ECPublicKeyParameters(ecP.Curve.DecodePoint(bapubkey), ecPspec);

                // Signed message: application hash, presence byte, counter, challenge hash,
                // 32+1+4+32 = 69 bytes.
                var inputData2 = new byte[bahashappid.Length + 1 + 4 + bahashchallenge.Length];

                var offset2 = 0;

                Buffer.BlockCopy(bahashappid, 0, inputData2, offset2, bahashappid.Length);

                offset2 += bahashappid.Length;
                inputData2[offset2] = UserPresence;
                offset2 += 1; // Users presence

                Buffer.BlockCopy(_mCounter, 0, inputData2, offset2, _mCounter.Length);

                offset2 += _mCounter.Length; // The counter.

                Buffer.BlockCopy(bahashchallenge, 0, inputData2, offset2, bahashchallenge.Length);

                var testarray = new byte[64];

                Array.Copy(ECDSARaw, 8, testarray, 0, 40);
                
                // The signer hashes the 69 bytes with SHA-256 itself and expects ECDSARaw to be
                // DER-encoded.
                var verify2 = SignerUtilities.GetSigner("SHA-256withECDSA");

                verify2.Init(false, ecPub);
                verify2.BlockUpdate(inputData2, 0, inputData2.Length);

                try
                {
                    return verify2.VerifySignature(ECDSARaw);
                }
                catch (Exception e2)
                {
                    throw e2;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
