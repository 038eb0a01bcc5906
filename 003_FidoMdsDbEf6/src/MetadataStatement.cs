/*
 * Entity for one authenticator metadata statement, keeping its descriptive fields and the full
 * JSON text, with child certificates and algorithms and the payload entries that point to it. A
 * static helper looks up a statement by Aaguid using its own short-lived context.
 */
using System.Collections.Generic;
using System.Linq;

namespace FidoMdsDbEf6
{
    public class MetadataStatement
    {
        public static MetadataStatement GetByAaguid(string aaguid)
        {
            // The context is disposed before returning, so the result is detached and this query
            // does not load its navigation collections.
            using (var ctx = new FidoMdsDbContext(string.Empty))
            {
                // No ordering is applied, so if several rows share the Aaguid, this code does not
                // fix which one comes back; null when none match.
                return ctx.MetadataStatements.Where(mds => mds.Aaguid == aaguid).FirstOrDefault();
            }
        }

        public int Id { get; set; }
        public string LegalHeader { get; set; }
        public string Aaid { get; set; }
        public string Aaguid { get; set; }
        public string Description { get; set; }
        public long AuthenticatorVersion { get; set; }
        public string ProtocolFamily { get; set; }
        public int Schema { get; set; }
        public bool? IsKeyRestricted { get; set; }
        public bool? IsFreshUserVerificationRequired { get; set; }
        public int? CryptoStrength { get; set; }
        public string Icon { get; set; }
        public string AuthenticatorGetInfoJson { get; set; }
        public string Json { get; set; }

        public virtual ICollection<AttestationRootCertificate> AttestationRootCertificates { get; set; }
        public virtual ICollection<AuthenticationAlgorithm> AuthenticationAlgorithms { get; set; }
        public virtual ICollection<MetadataBlobPayloadEntry> MetadataBlobPayloadEntries { get; set; }

        public MetadataStatement()
        {
            AttestationRootCertificates = new System.Collections.Generic.HashSet<AttestationRootCertificate>();
            AuthenticationAlgorithms = new System.Collections.Generic.HashSet<AuthenticationAlgorithm>();
            MetadataBlobPayloadEntries = new System.Collections.Generic.HashSet<MetadataBlobPayloadEntry>();
        }
    }
}
