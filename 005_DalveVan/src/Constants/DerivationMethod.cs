namespace DalveVan.Constants
{
    /// <summary>
    /// How a device's serial number or secret key is derived ([Device].[... Derivation Method]).
    /// </summary>
    public static class DerivationMethod
    {
        public const int None = 0;
    }
}
