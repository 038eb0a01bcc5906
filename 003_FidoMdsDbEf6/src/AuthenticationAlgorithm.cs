/*
 * Entity storing one algorithm name as text, optionally tied to a MetadataStatement by a nullable
 * key.
 */
namespace FidoMdsDbEf6
{
    public class AuthenticationAlgorithm
    {
        public int Id { get; set; }
        public string Algorithm { get; set; }
        public int? MetadataStatementId { get; set; }

        public virtual MetadataStatement MetadataStatement { get; set; }
    }
}
