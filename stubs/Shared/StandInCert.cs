// Shared by the stand-ins (for tests and tries; not part of the product): a self-signed server
// certificate, made at first start and kept as PEM in the stand-in's data folder.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

static class StandInCert
{
    public static X509Certificate2 LoadOrMake(string crt, string key, string subject, params string[] dnsNames)
    {
        if (!File.Exists(crt) || !File.Exists(key))
        {
            using var rsa = RSA.Create(2048);
            var req = new CertificateRequest(subject, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            foreach (var name in dnsNames)
                san.AddDnsName(name);
            san.AddIpAddress(IPAddress.Loopback);
            req.CertificateExtensions.Add(san.Build());
            req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            req.CertificateExtensions.Add(new X509KeyUsageExtension(
                X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyCertSign, true));
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
            using var c = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
            File.WriteAllText(crt, c.ExportCertificatePem() + "\n");
            File.WriteAllText(key, rsa.ExportPkcs8PrivateKeyPem() + "\n");
        }
        var pem = X509Certificate2.CreateFromPemFile(crt, key);
        return X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pkcs12), null);
    }
}
