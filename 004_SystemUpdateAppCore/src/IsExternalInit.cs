// net48 lacks the type the compiler needs for `init` accessors (UpdateContext).
namespace System.Runtime.CompilerServices
{
    internal static class IsExternalInit
    {
    }
}
