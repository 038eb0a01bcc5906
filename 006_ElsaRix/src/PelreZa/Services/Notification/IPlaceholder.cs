namespace PelreZa.Services.Notification
{
    /// <summary>
    /// The user values that PlaceholderBuilder puts into a notification.
    /// </summary>
    public interface IPlaceholderUser
    {
        string FirstName { get; }
        string LastName { get; }
        string LoginName { get; }
        string Email { get; }
        string CellPhone { get; }
        string AdminPrivilege { get; }
        string SuperAdminPrivilege { get; }
    }

    /// <summary>
    /// The tenant values that PlaceholderBuilder puts into a notification.
    /// </summary>
    public interface IPlaceholderTenant
    {
        string PartnerName { get; }
        string DomainName { get; }
    }

    /// <summary>
    /// The token values that PlaceholderBuilder puts into a notification.
    /// </summary>
    public interface IPlaceholderToken
    {
        short DeviceType { get; }
        string UniqueIdentifier { get; }
        string PrintedSerialNumber { get; }
        string MobileActivationUrl { get; }
    }
}
