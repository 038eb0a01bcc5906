/*
 * Entity holding one identifier string, optionally linked to a MetadataBlobPayloadEntry by its
 * nullable foreign key.
 */
namespace FidoMdsDbEf6
{
    public class AttCertKeyId
    {
        public int Id { get; set; }
        public string Identifier { get; set; }
        public int? MetadataBlobPayloadEntryId { get; set; }

        public virtual MetadataBlobPayloadEntry MetadataBlobPayloadEntry { get; set; }
    }
}
