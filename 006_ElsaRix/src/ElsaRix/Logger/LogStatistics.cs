/*
 * Holds logging counters: a message total, a start time that defaults to construction time in UTC,
 * the last log time and per-level counts in a concurrent dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ElsaRix.Logger
{
    /// <summary>
    /// Tracks logging statistics
    /// </summary>
    public class LogStatistics
    {
        private long _totalMessages;

        public long TotalMessages
        {
            get { return _totalMessages; }
            set { _totalMessages = value; }
        }
        public DateTime StartTime { get; set; } = DateTime.UtcNow;
        public DateTime? LastLogTime { get; set; }
        public ConcurrentDictionary<LogLevel, long> MessagesByLevel { get; } = new ConcurrentDictionary<LogLevel, long>();

        internal void IncrementTotalMessages()
        {
            // The increment is atomic, unlike the plain setter, so concurrent loggers lose no
            // counts.
            Interlocked.Increment(ref _totalMessages);
        }
    }
}
