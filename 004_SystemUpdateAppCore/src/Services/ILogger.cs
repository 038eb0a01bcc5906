/*
 * Logging abstraction with info, warning and error methods plus one that takes an explicit level
 * from the web.config migration helper.
 */
using ConfigurationManagementLib;

namespace SystemUpdateAppCore.Services
{
    /// <summary>
    /// Abstraction for logging operations
    /// </summary>
    public interface ILogger
    {
        void LogInfo(string message);
        void LogError(string message);
        void LogWarning(string message);
        void WriteFormattedLog(string message, WebConfigMigrationHelper.Level level);
    }
}
