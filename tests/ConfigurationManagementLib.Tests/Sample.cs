using System;
using System.IO;
using System.Xml;

namespace ConfigurationManagementLib.Tests
{
    /// <summary>Builds sample installations (MfaServer, Saml2Idp, ApiServer) in temporary folders.</summary>
    internal static class Sample
    {
        public const string Iv = "000102030405060708090A0B0C0D0E0F";
        public const string Key = "00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF";

        public const string Secrets = "<add key='Connection.Database' value='AuthDb'/><add key='Connection.Server' value='db1'/>"
            + "<add key='Connection.Username' value='sa'/><add key='Connection.Password' value='pw'/>"
            + "<add key='System.IV' value='" + Iv + "'/><add key='System.Salt' value='AB'/>"
            + "<add key='System.KeyType' value='SyleLioLocal'/><add key='System.Key' value='" + Key + "'/>";

        public const string Json = "{'ConnectionStrings':{'MFA':'Data Source=x;Initial Catalog=y;uid=u;pwd=p','FIDOMDS':'Data Source=x'},"
            + "'AppSettings':{'KeyManagement':{'IV':'','Salt':'','KeyType':'','SyleLioLocal':{'Key':''}}}}";

        public static string Temp()
        {
            var dir = Path.Combine(Path.GetTempPath(), "cml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Config(string settings, string secrets,
            string conn = "<add name='MFA' connectionString='Data Source=old;Initial Catalog=Old;uid=a;pwd=b' providerName='System.Data.SqlClient'/>")
        {
            return $"<configuration><appSettings>{settings}</appSettings><appSecrets>{secrets}</appSecrets><connectionStrings>{conn}</connectionStrings></configuration>";
        }

        /// <summary>An installation folder with MfaServer and Saml2Idp web.config files and, if given, ApiServer/appsettings.json.</summary>
        public static string Installation(string config, string json = null)
        {
            var root = Temp();
            foreach (var site in new[] { "MfaServer", "Saml2Idp" })
                Write(Path.Combine(root, site, "web.config"), config);
            if (json != null)
                Write(Path.Combine(root, "ApiServer", "appsettings.json"), json);
            return root;
        }

        public static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public static string Value(string file, string xpath)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc.SelectSingleNode(xpath)?.Value;
        }
    }
}
