/*
 * Immutable progress snapshot passed through IProgress; the percentage is not range-checked and
 * Details defaults to an empty string.
 */
namespace SystemUpdateAppCore.Models
{
    /// <summary>
    /// Represents progress information for the update process
    /// </summary>
    public readonly struct ProgressInfo
    {
        public ProgressInfo(int percentage, string message, string details = "")
        {
            Percentage = percentage;
            Message = message;
            Details = details;
        }

        public int Percentage { get; }
        public string Message { get; }
        public string Details { get; }
    }
}
