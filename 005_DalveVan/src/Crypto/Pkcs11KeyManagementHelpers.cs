/*
 * Recovers a data key by decrypting a stored wrapped copy with a key kept on a PKCS#11 token. The
 * settings come either as separate arguments or from a KeyManagement object. The steps run in this
 * order: check the inputs, resolve the mechanism, load the library, find the slot by token label,
 * open a read-only session, log in, find the key by label, decrypt, then log out and dispose the
 * session and library.
 */
using System;
using System.Collections.Generic;
using DalveVan.Extensions;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace DalveVan.Crypto
{
    public class Pkcs11KeyManagementHelpers : LastErrorBase
    {
        private const string DefaultMechanism = "CKM_AES_KEY_WRAP";

        public static byte[] GetPkcs11Key(KeyManagement km)
        {
            if (km == null)
            {
                throw new ArgumentNullException("km");
            }

            // The null check above comes first, so these property reads cannot fail on a null
            // object.
            return GetPkcs11Key(km.MPkcs11LibraryPath, km.MPkcs11TokenLabel, km.MPkcs11Pin, km.MPkcs11KeyLabel, km.MPkcs11WrappedKey, km.MPkcs11Mechanism);
        }

        public static byte[] GetPkcs11Key(string libraryPath, string tokenLabel, string pin, string keyLabel, string wrappedKeyHex, string mechanismName)
        {
            if (libraryPath.IsNullOrEmpty())
            {
                throw new ArgumentException("PKCS#11 library path is not set.", "libraryPath");
            }
            if (tokenLabel.IsNullOrEmpty())
            {
                throw new ArgumentException("PKCS#11 token label is not set.", "tokenLabel");
            }
            if (keyLabel.IsNullOrEmpty())
            {
                throw new ArgumentException("PKCS#11 key label is not set.", "keyLabel");
            }
            if (wrappedKeyHex.IsNullOrEmpty())
            {
                throw new ArgumentException("PKCS#11 wrapped data key is not set.", "wrappedKeyHex");
            }

            // The inputs are converted before the library is loaded, so an unknown mechanism name
            // fails without touching the token.
            var wrappedKey = wrappedKeyHex.ToByte();
            var mechanism = ResolveMechanism(mechanismName);

            var factories = new Pkcs11InteropFactories();
            using (var library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, libraryPath, AppType.MultiThreaded))
            {
                var slot = FindSlot(library, tokenLabel);
                using (var session = slot.OpenSession(SessionType.ReadOnly))
                {
                    // Logout sits in a finally block, so the session is logged out even when the
                    // key search or decryption throws; the using blocks then dispose the session
                    // and the library.
                    session.Login(CKU.CKU_USER, pin);
                    try
                    {
                        var keyObject = FindKey(session, keyLabel);
                        var mechanismParams = factories.MechanismFactory.Create(mechanism);
                        // The decrypted bytes go straight back to the caller.
                        return session.Decrypt(mechanismParams, keyObject, wrappedKey);
                    }
                    finally
                    {
                        session.Logout();
                    }
                }
            }
        }

        private static ISlot FindSlot(IPkcs11Library library, string tokenLabel)
        {
            foreach (var slot in library.GetSlotList(SlotsType.WithTokenPresent))
            {
                var info = slot.GetTokenInfo();
                // Both labels are trimmed before an ordinal comparison because PKCS#11 token
                // labels are fixed-width and blank-padded; the first slot whose token matches is
                // returned.
                if (string.Equals(info.Label?.Trim(), tokenLabel.Trim(), StringComparison.Ordinal))
                {
                    return slot;
                }
            }

            throw new InvalidOperationException($"PKCS#11 token with label '{tokenLabel}' was not found.");
        }

        private static IObjectHandle FindKey(ISession session, string keyLabel)
        {
            var attributes = new List<IObjectAttribute>
            {
                session.Factories.ObjectAttributeFactory.Create(CKA.CKA_LABEL, keyLabel)
            };

            // Only the label is matched, so when several objects share it the first handle in the
            // result is used.
            var handles = session.FindAllObjects(attributes);
            if (handles.Count == 0)
            {
                throw new InvalidOperationException($"PKCS#11 key with label '{keyLabel}' was not found on the token.");
            }

            return handles[0];
        }

        private static CKM ResolveMechanism(string mechanismName)
        {
            CKM mechanism;
            // A null or empty name falls back to CKM_AES_KEY_WRAP; parsing ignores case, so
            // ckm_aes_key_wrap resolves to the same value.
            var candidate = mechanismName.IsNullOrEmpty() ? DefaultMechanism : mechanismName.Trim();

            if (Enum.TryParse(candidate, true, out mechanism))
            {
                return mechanism;
            }

            throw new ArgumentException($"Unsupported or unknown PKCS#11 mechanism '{mechanismName}'.", "mechanismName");
        }
    }
}
