/*
 * Entity for one metadata blob payload with its serial number and update times, owning its
 * entries. The constructor starts the collection empty, so a new payload never holds null.
 */
using System;
using System.Collections.Generic;

namespace FidoMdsDbEf6
{
    public class MetadataBlobPayload
    {
        public int Id { get; set; }
        public string LegalHeader { get; set; }
        public int SerialNumber { get; set; }
        public DateTime NextUpdate { get; set; }
        public DateTime? LastChecked { get; set; }

        public virtual ICollection<MetadataBlobPayloadEntry> MetadataBlobPayloadEntries { get; set; }

        public MetadataBlobPayload()
        {
            MetadataBlobPayloadEntries = new HashSet<MetadataBlobPayloadEntry>();
        }
    }
}
