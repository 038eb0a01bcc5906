/*
 * Plain data holder that reports logger settings: minimum level, cache size, a per-level enabled
 * map that starts empty, and console and trace-compatibility flags.
 */
using System.Collections.Generic;

namespace ElsaRix.Logger
{
    /// <summary>
    /// Represents logging statistics
    /// </summary>
    public class LoggingStatistics
    {
        public LogLevel MinimumLogLevel { get; set; }
        public int CacheSize { get; set; }
        public Dictionary<LogLevel, bool> EnabledLevels { get; set; } = new Dictionary<LogLevel, bool>();
        public bool ConsoleLoggingEnabled { get; set; }
        public bool TraceCompatibilityEnabled { get; set; }
    }
}
