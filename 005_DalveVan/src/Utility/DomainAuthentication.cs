/*
 * Checks a Windows user name and password by asking the operating system for a network logon, then
 * closes the token it receives. When no domain is given, the check runs against the local machine.
 * A second method reads the name of the identity already attached to a Web Forms page, or returns
 * an empty string when there is none.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Web;
using System.Web.UI;

namespace DalveVan.Utility;

public class DomainAuthentication
{
    private const int LOGON32_PROVIDER_DEFAULT = 0;

    private const int LOGON32_LOGON_NETWORK = 3;

    [DllImport("advapi32.dll", SetLastError = true)]
    public static extern bool LogonUser(string pszUsername, string pszDomain, string pszPassword,
        int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public extern static bool CloseHandle(IntPtr handle);

    public static bool AuthenticateUser(string domain, string user, string password, out string errorMsg)
    {
        var token = IntPtr.Zero;
        errorMsg = string.Empty;
        var AuthenticatedUser = false;
        try
        {
            if (string.IsNullOrEmpty(domain)) domain = Environment.MachineName;

            AuthenticatedUser = LogonUser(user, domain, password, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT,
                ref token);
            // GetLastWin32Error returns the logon failure's code only because LogonUser is
            // imported with SetLastError = true. The failure is reported as a number, not as text.
            if (!AuthenticatedUser)
                errorMsg = $@"Error logging in user, error code: {Marshal.GetLastWin32Error()}";
        }
        catch (Exception ex)
        {
            errorMsg = "Exception impersonating user: " + ex.Message;
        }
        finally
        {
            // The token is closed whether the logon succeeded, failed or threw, and only the
            // true/false result is returned to the caller.
            if (token != IntPtr.Zero) CloseHandle(token);
        }

        return AuthenticatedUser;
    }

    public static string GetWidowsUserIdentity(Page page)
    {
        if (page.User != null && page.User.Identity != null) return page.User.Identity.Name;
        return string.Empty;
    }
}
