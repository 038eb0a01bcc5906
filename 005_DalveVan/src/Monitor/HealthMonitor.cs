/*
 * Answers a heartbeat request by setting the response status: 200 when the server is configured,
 * the database connects and, if enabled, the request's credentials pass. Otherwise it sets 500,
 * 403 or 503 with a short description. Each failure is traced through a shared static logger that
 * writes its messages as audit trace records. CheckHeartBeat opens and always closes its own
 * connection and writes no body; only the status code and description change.
 */
using DalveVan.Configuration;
using DalveVan.Constants;
using DalveVan.Database;
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace DalveVan.Monitor
{
    using DalveVan.Services.Audit;
    using DalveVan.Utility;
    /// <summary>
    /// HealthMonitor
    /// checks whether the web server is up for heartbeat requests to "/api/monitor/heartbeat"
    /// Call from command line:     
    /// >curl -k https://{host:port}/api/monitor/heartbeat
    /// </summary>
    public class HealthMonitor
    {
        
        private const string HEARTBEAT = "heartbeat";
        /// <summary>
        /// Created once in the static constructor; its trace lines go to AuditService as
        /// ServerAdmin trace records with ActionRequired severity.
        /// </summary>
        private static readonly ElsaRix.Logger.SPLog Log;

        static HealthMonitor()
        {           
            Log = new ElsaRix.Logger.SPLog(
                    (string errorMessage) =>
                    {
                        AuditService.WriteAuditRecord(
                            AuditAction.Trace,
                            AuditResultCode.SystemTrace,
                            AuditSeverity.ActionRequired,
                            AuditType.ServerAdmin,
                            errorMessage
                        );
                    }
            );
            // Tracing is switched on, so every Log.Trace call below reaches the audit log.
            Log.TraceOn = true;
        }

        /// <summary>
        /// Called in Response to HTTP request from /api/monitor/heartbeat/
        /// Implement in Global.asax for web service heartbeat health monitoring
        /// </summary>
        /// <param name="httpContext"></param>
        public static void CheckHeartBeat(HttpContext httpContext)
        {
            // Starts at 200; every later branch either keeps it or overwrites it before returning.
            httpContext.Response.StatusCode = 200;
            httpContext.Response.StatusDescription = "OK.";

            // Checked before any connection is created, so a missing server secret gives 500
            // without touching the database or the finally block.
            if (string.IsNullOrEmpty(SyleLioConfiguration.GetAppSecrets("Connection.Server")))
            {
                httpContext.Response.StatusCode = 500;
                httpContext.Response.StatusDescription = "Server is not configured.";
                Log.Trace(HEARTBEAT, httpContext.Response.StatusDescription);
                return;
            }

            Connection conn = new Connection();
            try
            {
                // A failed Connect gives 503; the opened connection only shows the database is
                // reachable, and no query runs here.
                if (conn.Connect())
                {
                    conn.OpenConnection();

                    // Check if we should even run the credentials check
                    bool checkCredentials = SyleLioConfiguration.GetConfigParameterBool("Authorization.CheckHeartbeatVerifyCreds", false);
                    if (!checkCredentials)
                    {
                        // Don't need to check auth
                        return;
                    }

                    var sb = new StringBuilder();
                    string createdPartnerApiKeyName;
                    string createdPartnerApiKeyValue;
                    // Missing or unreadable credentials in the request headers give 403 before any
                    // server check runs.
                    if (!Util.GetHttpHeaderCreds(httpContext, out createdPartnerApiKeyName, out createdPartnerApiKeyValue))
                    {
                        // Authorization header not created for request
                        httpContext.Response.StatusCode = 403;
                        httpContext.Response.StatusDescription = "Server credentials invalid or failed.";
                        Log.Trace(HEARTBEAT, "{0}\n{1}", httpContext.Response.StatusDescription, sb.ToString());
                        return;
                    }
                    else
                    {
                        var apis = new AuthServerApi()
                        {
                            IpAddressData = httpContext.GetIPAddress()
                        };

                        // The key name and value from the headers are checked against the database
                        // with the caller's IP attached, and a failure gives 403.
                        if (!apis.CheckServer(conn, createdPartnerApiKeyName, createdPartnerApiKeyValue, true))
                        {
                            // Invalid server credentials supplied in authorization header
                            httpContext.Response.StatusCode = 403;
                            httpContext.Response.StatusDescription = "Server credentials invalid or failed.";
                            Log.Trace(HEARTBEAT, httpContext.Response.StatusDescription);
                            return;
                        }
                    }
                }
                else
                {
                    // DB Connection failure
                    httpContext.Response.StatusCode = 503;
                    httpContext.Response.StatusDescription = "Server connection invalid or failed.";
                    Log.Trace(HEARTBEAT, httpContext.Response.StatusDescription);
                    return;
                }
            }
            catch (Exception ex) 
            {
                // Any exception, including one from Connect or CheckServer, becomes 503, and only
                // the message is traced.
                httpContext.Response.StatusCode = 503;
                httpContext.Response.StatusDescription = "Server exception occurred.";
                Log.Trace(HEARTBEAT, "Server exception: {0}", ex.Message);
                return;
            }
            finally
            {
                // Runs on every path after the connection object exists, including the early
                // returns inside the try.
                conn.CloseConnection();
                conn.Dispose();
            }

        }

    }
}
