using System;
using System.Text;

namespace DalveVan.Utility
{
	/// <summary>
	/// Converts dotted IPv4 text to the IPv4-mapped IPv6 form used for comparison with IPv6
	/// addresses.
	/// </summary>
	public static class IpAddressUtil
	{
		/// <summary>
		/// Takes an IPv4 address and returns the 
		/// equivalent IPv6 mapped IPv4 address.
		/// 
		/// This will map the following address for example:
		/// 8.8.8.8 -&gt; ::ffff:0808:0808
		/// 
		/// 127.0.0.1 -&gt; ::1
		/// </summary>
		/// <param name="ipv4"></param>
		/// <returns></returns>
		public static string Ipv4ToIpv6(string ipv4)
		{
			// If there is already a ':' present in the address
			// then this is already an IPv6 address so we can just
			// return this and no conversion is required.
			if (ipv4.Contains(":"))
				return ipv4;

			// Special case  - 127.0.0.1 is simply ::1 in IPv6
			if (ipv4.Equals("127.0.0.1"))
				return "::1";

			// Split the octets into an array
			string[] ipv4Octets = ipv4.Split('.');

			// The mapped address must contain 4 octets
			if (ipv4Octets.Length != 4)
				return null;

			// Store our octets as parsed integers
			short octet1;
			// The short type lets values up to 32767 and negative values parse; the range 0 to 255
			// is not checked.
			short octet2;
			short octet3;
			short octet4;

			// Convert our octets into short values
			if (!short.TryParse(ipv4Octets[0], out octet1) ||
			    !short.TryParse(ipv4Octets[1], out octet2) ||
			    !short.TryParse(ipv4Octets[2], out octet3) ||
			    !short.TryParse(ipv4Octets[3], out octet4))
				return null; // Stop if we can't parse the octets

			// Octets 1 and 2 form the hex group 5 for the mapped address
			int ipv6Octet5 = ((ushort)(octet1) << 8) | (ushort)octet2;

			// Octets 3 and 4 form the hex group 6 for the mapped address
			int ipv6Octet6 = ((ushort)(octet3) << 8) | (ushort)octet4;

			// Use StringBuilder as an efficient string concatenator
			StringBuilder convertedAddress = new StringBuilder("::ffff");

			// Concatenate everything together
			convertedAddress.Append(':')
							.Append(ipv6Octet5.ToString("x4"))
							.Append(':')
							.Append(ipv6Octet6.ToString("x4"));

			return convertedAddress.ToString();
		}
	}
}
