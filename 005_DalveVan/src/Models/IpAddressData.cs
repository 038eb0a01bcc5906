/*
 * Holds a caller's IPv4 and IPv6 address strings, sorting a single address into one of them;
 * ToString prefers IPv6 and falls back to IPv4, which may be null.
 */
using System.Net;
using System.Net.Sockets;
using DalveVan.Extensions;

namespace DalveVan.Models
{
    public class IpAddressData
    {
        public IpAddressData() {}

        public IpAddressData(string ipAddress)
        {
            if (ipAddress.IsNullOrEmpty()) return;

            // Text over 15 characters, the longest dotted IPv4 form, or text that parses as an
            // IPv6 address is stored as IPv6, so '::1' lands in IPv6.
            if (ipAddress.Length > 15
                || (IPAddress.TryParse(ipAddress, out var parsed) && parsed.AddressFamily == AddressFamily.InterNetworkV6))
            {
                IPv6 = ipAddress;
            }
            else
            {
                IPv4 = ipAddress;
            }
        }

        public IpAddressData(string ipv4, string ipv6)
        {
            IPv4 = ipv4;
            IPv6 = ipv6;
        }

        public string IPv4 { get; set; }
        public string IPv6 { get; set; }

        public override string ToString()
        {
            if (IPv6.IsNullOrEmpty())
            {
                return IPv4;
            }

            return IPv6;
        }
    }
}
