namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Defines the types of update operations available
    /// </summary>
    public enum SystemUpdateOptions
    {
        /// <summary>
        /// The controller's dialogs treat NewInstallation as a configuration sync for a
        /// side-by-side install.
        /// </summary>
        InPlace,
        NewInstallation,
        MaintenanceRelease,
        KeyRotation
    }
}
