/*
 * Entity for one entry of a metadata blob payload, linking to its payload and, optionally, to a
 * MetadataStatement. It owns key identifiers, biometric and status reports and rogue list entries.
 * Both foreign keys are nullable, so an entry can exist without either parent.
 */
using System;
using System.Collections.Generic;

namespace FidoMdsDbEf6 {
    
    public class MetadataBlobPayloadEntry
    {
        public int Id { get; set; }
        public string Aaid { get; set; }
        public string Aaguid { get; set; }
        public int? MetadataStatementId { get; set; }
        public DateTime TimeOfLastStatusChange { get; set; }
        public string RogueListUrl { get; set; }
        public string RogueListHash { get; set; }
        public int? MetadataBlobPayloadId { get; set; }

        /// <summary>
        /// Virtual navigation properties let Entity Framework proxies load them lazily.
        /// </summary>
        public virtual ICollection<AttCertKeyId> AttCertKeyIds { get; set; }
        public virtual ICollection<BiometricStatusReport> BiometricStatusReports { get; set; }
        public virtual MetadataBlobPayload MetadataBlobPayload { get; set; }
        public virtual MetadataStatement MetadataStatement { get; set; }
        public virtual ICollection<RogueListEntry> RogueListEntries { get; set; }
        public virtual ICollection<StatusReport> StatusReports { get; set; }

        public MetadataBlobPayloadEntry()
        {
            // Empty sets let new entries take children before being saved, without null checks.
            AttCertKeyIds = new System.Collections.Generic.HashSet<AttCertKeyId>();
            BiometricStatusReports = new System.Collections.Generic.HashSet<BiometricStatusReport>();
            RogueListEntries = new System.Collections.Generic.HashSet<RogueListEntry>();
            StatusReports = new System.Collections.Generic.HashSet<StatusReport>();
        }
    }
}
