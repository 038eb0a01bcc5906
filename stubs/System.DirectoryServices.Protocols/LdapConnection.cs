// Stand-in for System.DirectoryServices.Protocols (Mono 6.8 leaves LdapConnection unimplemented): the members
// that 005's Util.AuthenticateLdapUser calls. Bind does a real LDAP v3 simple bind through Mono's Novell.Directory.Ldap.
using System;
using System.Net;
using Ldap = Novell.Directory.Ldap;

namespace System.DirectoryServices.Protocols
{
    public enum AuthType
    {
        Basic = 1
    }

    public class LdapSessionOptions
    {
        public bool SecureSocketLayer { get; set; }
        public int ProtocolVersion { get; set; } = 3;
    }

    public class LdapException : Exception
    {
        public LdapException(int errorCode, string message) : base(message) => ErrorCode = errorCode;

        public int ErrorCode { get; }
    }

    public class LdapConnection : IDisposable
    {
        private readonly string _server;
        private Ldap.LdapConnection _connection;

        /// <summary>server is "host" or "host:port"; without a port, 636 with SecureSocketLayer and 389 without.</summary>
        public LdapConnection(string server) => _server = server;

        public LdapSessionOptions SessionOptions { get; } = new LdapSessionOptions();

        public AuthType AuthType { get; set; }

        public void Bind(NetworkCredential credential)
        {
            var colon = _server.LastIndexOf(':');
            var host = colon < 0 ? _server : _server.Substring(0, colon);
            var port = colon < 0 ? (SessionOptions.SecureSocketLayer ? 636 : 389) : int.Parse(_server.Substring(colon + 1));
            try
            {
                _connection = new Ldap.LdapConnection { SecureSocketLayer = SessionOptions.SecureSocketLayer };
                _connection.Connect(host, port);
                _connection.Bind(SessionOptions.ProtocolVersion, credential.UserName, credential.Password);
            }
            catch (Ldap.LdapException ex)
            {
                throw new LdapException(ex.ResultCode, ex.LdapErrorMessage ?? ex.Message);
            }
        }

        public void Dispose()
        {
            if (_connection != null && _connection.Connected)
                _connection.Disconnect();
        }
    }
}
