using System;
using System.Net.Sockets;

namespace DalveVan.UserServicesCode
{
    /// <summary>
    /// SNTP client (RFC 4330): asks a time server on UDP port 123 for its transmit time.
    /// </summary>
    public class NTPClient
    {
        private const long NtpToUnixSeconds = 2208988800L;
        private readonly string _host;
        private readonly byte[] _data = new byte[48];

        public NTPClient(string host)
        {
            _host = host;
        }

        /// <summary>
        /// Queries the server. The parameter asks to set the machine clock, which this client never does.
        /// </summary>
        public void Connect(bool updateSystemTime)
        {
            Array.Clear(_data, 0, _data.Length);
            _data[0] = 0x1B; // LI 0, version 3, mode 3 (client)
            using (var udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = 5000;
                udp.Connect(_host, 123);
                udp.Send(_data, _data.Length);
                System.Net.IPEndPoint remote = null;
                var reply = udp.Receive(ref remote);
                if (reply.Length < 48) throw new Exception("Invalid NTP reply from " + _host);
                Array.Copy(reply, _data, 48);
            }
        }

        /// <summary>
        /// Server transmit time in seconds since 1970-01-01 UTC.
        /// </summary>
        public int EpochTime
        {
            get
            {
                long seconds = ((long)_data[40] << 24) | ((long)_data[41] << 16) | ((long)_data[42] << 8) | _data[43];
                return (int)(seconds - NtpToUnixSeconds);
            }
        }
    }
}
