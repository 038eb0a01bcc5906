namespace DalveVan.Utility
{
    /// <summary>
    /// License format identification.
    /// </summary>
    public enum LicenseFormat
    {
        /// <summary>
        /// Crypto_Licensing format (V1).
        /// Base64-encoded comma-separated fields with RSA signature.
        /// </summary>
        CryptoLicensing = 1,

        /// <summary>
        /// V2 license format.
        /// JSON with signature.
        /// </summary>
        PelreZa = 2
    }

    /// <summary>
    /// License format version indicator.
    /// Specifies whether to use V1 or V2 format.
    /// </summary>
    public enum LicenseVersion
    {
        /// <summary>
        /// V1 format with comma-separated fields.
        /// </summary>
        V1_CommaSeparated = 1,

        /// <summary>
        /// V2 format with JSON serialization.
        /// </summary>
        V2_Json = 2
    }
}
