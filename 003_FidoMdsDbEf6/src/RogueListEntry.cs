/*
 * Entity holding one rogue list record with its key value and effective date, optionally tied to a
 * MetadataBlobPayloadEntry.
 */
using System;

namespace FidoMdsDbEf6
{
    public class RogueListEntry
    {
        public int Id { get; set; }
        public string SecretKey { get; set; }
        public DateTime EffectiveDate { get; set; }
        public int? MetadataBlobPayloadEntryId { get; set; }

        public virtual MetadataBlobPayloadEntry MetadataBlobPayloadEntry { get; set; }
    }
}
