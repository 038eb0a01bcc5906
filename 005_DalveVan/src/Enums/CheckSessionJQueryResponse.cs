/*
 * Session check results: success, expired session, or IP violation.
 */
namespace DalveVan.Enums
{
    public enum CheckSessionJQueryResponse
    {
        Success = 0,
        SessionExpired = 1,
        IPViolation = 2
    }
}
