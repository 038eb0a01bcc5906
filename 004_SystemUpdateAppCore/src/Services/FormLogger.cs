/*
 * Routes the configuration library's log calls to the on-screen log list by passing each message,
 * with a ListBoxLog level, to the supplied delegate. Info, warning and error calls pass their
 * level straight through, while WriteFormattedLog translates the library's Level first.
 */
using ConfigurationManagementLib;
using System;
using System.Collections.Concurrent;
using static ConfigurationManagementLib.WebConfigMigrationHelper;

namespace SystemUpdateAppCore.Services
{
    public class FormLogger : ILogger
    {
        private readonly Action<string, ListBoxLog.Level> _addLog;
        private readonly ConcurrentQueue<(string message, ListBoxLog.Level level)> _logQueue;
        public FormLogger(
            ConcurrentQueue<(string message, ListBoxLog.Level level)> logQueue,
            Action<string, ListBoxLog.Level> addLogAction)
        {
            // The delegate decides where messages land and on which thread; every method here
            // calls it directly on the caller's thread.
            _addLog = addLogAction;
            _logQueue = logQueue;

        }
        public void LogInfo(string message)
        {
            _addLog(message, ListBoxLog.Level.Info);
        }

        public void LogError(string message)
        {
            _addLog(message, ListBoxLog.Level.Error);
        }

        public void LogWarning(string message)
        {
            _addLog(message, ListBoxLog.Level.Warning);
        }

        public void WriteFormattedLog(string message, Level level)
        {
            ListBoxLog.Level lbLevel = ConvertToListBoxLevel(level);
            _addLog(message, lbLevel);

        }

        /// <summary>
        /// Each level keeps its name; any value not listed falls back to Info instead of throwing.
        /// </summary>
        private static ListBoxLog.Level ConvertToListBoxLevel(Level level)
        {
            return level switch
            {
                Level.Critical => ListBoxLog.Level.Critical,
                Level.Error => ListBoxLog.Level.Error,
                Level.Warning => ListBoxLog.Level.Warning,
                Level.Info => ListBoxLog.Level.Info,
                Level.Verbose => ListBoxLog.Level.Verbose,
                Level.Debug => ListBoxLog.Level.Debug,
                _ => ListBoxLog.Level.Info // Default or fallback
            };
        }
    }
}
