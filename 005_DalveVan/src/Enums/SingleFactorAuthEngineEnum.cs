namespace DalveVan.Enums
{
    /// <summary>
    /// Engine for single-factor SSO sign-in; NA while single factor is not allowed. Kept apart from
    /// the AuthenticationEngineEnum codes.
    /// </summary>
    public enum SingleFactorAuthEngineEnum
    {
        NA = -1
    }
}
