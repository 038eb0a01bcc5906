/*
 * Entity for one status report of a MetadataBlobPayloadEntry, holding the status text and optional
 * certification details; an entry can hold many.
 */
using System;

namespace FidoMdsDbEf6
{
    public class StatusReport
    {
        public int Id { get; set; }
        public string Status { get; set; }
        public DateTime? EffectiveDate { get; set; }
        /// <summary>
        /// Nullable, unlike MetadataStatement.AuthenticatorVersion, so a report need not name a
        /// version.
        /// </summary>
        public long? AuthenticatorVersion { get; set; }
        public string Certificate { get; set; }
        public string Url { get; set; }
        public string CertificationDescriptor { get; set; }
        public string CertificateNumber { get; set; }
        public string CertificationPolicyVersion { get; set; }
        public string CertificationRequirementsVersion { get; set; }
        public int? MetadataBlobPayloadEntryId { get; set; }

        public virtual MetadataBlobPayloadEntry MetadataBlobPayloadEntry { get; set; }
    }
}
