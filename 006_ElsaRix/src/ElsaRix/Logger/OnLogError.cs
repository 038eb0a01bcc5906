/*
 * Defines a void callback type that takes one error message string.
 */
namespace ElsaRix.Logger
{
    /// <summary>
    /// Handlers receive only the text, with no exception object attached.
    /// </summary>
    public delegate void OnLogError(string errorMessage);
}
