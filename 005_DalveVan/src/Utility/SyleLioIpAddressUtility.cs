using DalveVan.Extensions;
using DalveVan.Models;
using System;
using System.Net;
using System.Web;

namespace DalveVan.Utility
{
    public static class SyleLioIpAddressUtility
    {
        public static IpAddressData GetIPAddress(this HttpContext context)
        {
            return GetIpAddressData(context);
        }

        private static IpAddressData GetIpAddressData(HttpContext context)
        {
            string ip = string.Empty, ipv6 = string.Empty;

            if (context != null)
            {
                string stAddress = GetIpAddress(context);
                //primary check on IPV6 is the address length, after that we are looking for the colon, but if this is an exchange server is will have added a port also.
                if (stAddress.Length > 15 || stAddress.Contains(":"))
                {
                    ip = GetIp4Address();
                    ipv6 = stAddress;
                }
                else
                {
                    ip = stAddress == "localhost" ? GetIp4Address() : stAddress;
                    ipv6 = string.Empty;
                }
            }

            return new IpAddressData(ip, ipv6);
        }

        private static string GetIp4Address()
        {
            string ip = string.Empty;
            // The translation into a string representation can then be sent to the client that originated the connection
            // https://stackoverflow.com/questions/3795460/get-the-original-client-ip-address-using-the-socket-object-in-c-sharp
            if (HttpContext.Current.Request.UserHostAddress != null) //Gets the host IP
            {
                foreach (IPAddress addressIp in Dns.GetHostAddresses(HttpContext.Current.Request.UserHostAddress))
                {
                    if (addressIp.AddressFamily.ToString().Equals("InterNetwork", StringComparison.OrdinalIgnoreCase))
                    {
                        ip = addressIp.ToString();
                        break;
                    }
                }
            }

            if (!ip.IsNullOrEmpty()) return ip;
            foreach (IPAddress addressIp in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (addressIp.AddressFamily.ToString().Equals("InterNetwork", StringComparison.OrdinalIgnoreCase))
                {
                    ip = addressIp.ToString();
                    break;
                }
            }
            return ip;
        }

        private static string GetIpAddress(HttpContext context)
        {
            // There are different headers in context depending on the server type
            // This code snippet should handle both Apache and IIS
            string ipAddress = null;
            try
            {
                // Looking for HTTP_X_FORWARDED_FOR variable in Request object.
                // If this variable is set means Request was made using a Proxy so this is the actual user IP
                if (!context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].IsNullOrEmpty())
                {
                    string[] ipArray = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].Split(',');

                    if (ipArray.Length > 0)
                    {
                        ipAddress = ipArray[0];
                    }
                }
                // In case the IP is null try to get it from REMOTE_ADDR and not from HTTP_X_FORWARDED_FOR
                else if (!context.Request.ServerVariables["REMOTE_ADDR"].IsNullOrEmpty())
                {
                    ipAddress = context.Request.ServerVariables["REMOTE_ADDR"];
                }
            }
            catch (Exception)
            {
                ipAddress = "111.111.111.111";
            }

            return (ipAddress == "::1" ? "localhost" : RemoveIpAddressPort(ipAddress));
        }

        private static string RemoveIpAddressPort(string ip)
        {
            // Usually address follows the format of 1.2.3.4:12356 this will remove port from the end chopping it off.
            if (ip.IsNullOrEmpty()) return ip;
            string[] ipArray = ip.Split(':');

            if (ipArray.Length == 2)
            {
                ip = ipArray[0];
            }

            return ip;
        }
    }
}
