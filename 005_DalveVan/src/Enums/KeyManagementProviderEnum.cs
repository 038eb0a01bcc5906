/*
 * Key storage providers with explicit values 0 to 10; each non-None member carries a Description
 * naming its storage.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum KeyManagementProviderEnum
    {
        None = 0,

        [Description("SyleLioLocalKeyStorage")]
        SyleLioLocal = 1,

        /// <summary>
        /// Its Description marks this as the remote counterpart of SyleLioLocal at 1.
        /// </summary>
        [Description("SyleLioRemoteKeyStorage")]
        SyleLio = 2,

        [Description("SafeNetKeyStorage")]
        SafeNet = 3,

        [Description("FutureExKeyStorage")]
        FutureEx = 4,

        [Description("nCipherKeyStorage")]
        nCipher = 5,

        [Description("TownsendKeyStorage")]
        Townsend = 6,

        [Description("CloudHsmKeyStorage")]
        CloudHsm = 7,

        [Description("KmsKeyStorage")]
        Kms = 8,

        [Description("Pkcs11KeyStorage")]
        Pkcs11 = 9,

        [Description("YubiHsmKeyStorage")]
        YubiHsm = 10
    }
}
