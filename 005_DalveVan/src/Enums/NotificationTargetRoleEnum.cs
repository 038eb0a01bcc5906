using System.ComponentModel;


namespace DalveVan.Enums
{
    /// <summary>
    /// Specifies the intended recipient role for notification templates.
    /// </summary>
    public enum NotificationTargetRoleEnum
    {
        /// <summary>
        /// Template available for all recipient types.
        /// </summary>
        [Description("All")]
        All = 0,

        /// <summary>
        /// Template targeted at end users/enrolled users.
        /// </summary>
        [Description("User")]
        User = 1,

        /// <summary>
        /// Template targeted at administrators.
        /// </summary>
        [Description("Admin")]
        Admin = 2,

        /// <summary>
        /// Template targeted at super administrators/developers.
        /// </summary>
        [Description("Super Admin")]
        SuperAdmin = 3
    }
}
