/*
 * Wraps one shared SPLog trace writer, on by default, so any caller can switch tracing and write
 * username-prefixed messages under one fixed source name.
 */
using ElsaRix.Logger;

namespace ConfigurationManagementLib;

public class Logging
{
    // Trace
    private static readonly SPLog Log;
    private static object _locker;

    static Logging()
    {
        Log = new SPLog();
        _locker = new object();
        Log.TraceOn = true;
    }

    public static void SetTrace(bool traceOn)
    {
        Log.TraceOn = traceOn;
    }

    public static bool WriteTraceFile(string username, string message)
    {
        try
        {
            Log.Trace("ConfigurationManagementMigration", username + " | " + message, null);
        }
        catch
        {
            // A failing trace write is reported as false instead of thrown, so logging does not
            // interrupt the caller.
            return false;
        }
        return true;
    }
}
