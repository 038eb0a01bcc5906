/*
 * Declares an empty internal class with no members or behavior yet.
 */
namespace ConfigurationManagementLib
{
    class WebConfigComparer_dotnet_fwk
    {
    }
}
