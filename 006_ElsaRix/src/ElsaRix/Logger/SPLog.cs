using System;
using System.IO;

namespace ElsaRix.Logger
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Trace log. While TraceOn is set, each Trace line goes to the callback given to the
    /// constructor, or, without one, to a daily file per category under the PathConfiguration
    /// folder ("Trace\category_yyyyMMdd.log" beside the program by default).
    /// </summary>
    public class SPLog
    {
        private static readonly object Locker = new object();
        private readonly OnLogError _onLog;

        public bool TraceOn { get; set; }
        public PathConfiguration Paths { get; } = new PathConfiguration();
        public LogStatistics Statistics { get; } = new LogStatistics();

        public SPLog()
        {
        }

        public SPLog(OnLogError onLog)
        {
            _onLog = onLog;
        }

        /// <summary>
        /// Writes one line; a null args array leaves the format text as it is.
        /// </summary>
        public void Trace(string category, string format, params object[] args)
        {
            if (!TraceOn)
                return;
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Statistics.IncrementTotalMessages();
            Statistics.LastLogTime = DateTime.UtcNow;
            Statistics.MessagesByLevel.AddOrUpdate(LogLevel.Trace, 1, (level, count) => count + 1);
            if (_onLog != null)
            {
                _onLog(message);
                return;
            }
            var folder = Paths.UseAppPath ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Paths.BaseLogPath) : Paths.BaseLogPath;
            var name = category;
            foreach (var c in Paths.InvalidFilenameChars)
                name = name.Replace(c, Paths.ReplacementFilenameChar);
            var file = Path.Combine(folder, name + Paths.FilenamePrefixSeparator + DateTime.Now.ToString(Paths.FilenameDateStampFormat) + Paths.FilenameExtension);
            lock (Locker)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }
    }
}
