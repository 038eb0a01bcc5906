/*
 * Entity storing one certificate as a string, optionally owned by a MetadataStatement through a
 * nullable key.
 */
namespace FidoMdsDbEf6
{
    public class AttestationRootCertificate
    {
        public int Id { get; set; }
        public string Certificate { get; set; }
        public int? MetadataStatementId { get; set; }

        public virtual MetadataStatement MetadataStatement { get; set; }
    }
}
