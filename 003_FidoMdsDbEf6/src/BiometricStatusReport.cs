/*
 * Entity recording one biometric certification report; a MetadataBlobPayloadEntry can hold many of
 * these.
 */
using System;

namespace FidoMdsDbEf6
{
    public class BiometricStatusReport
    {
        public int Id { get; set; }
        public int CertLevel { get; set; }
        public string Modality { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public string CertificationDescriptor { get; set; }
        public string CertificateNumber { get; set; }
        public string CertificationPolicyVersion { get; set; }
        public string CertificationRequirementsVersion { get; set; }
        /// <summary>
        /// Null leaves the report attached to no entry, so it can be stored on its own.
        /// </summary>
        public int? MetadataBlobPayloadEntryId { get; set; }

        public virtual MetadataBlobPayloadEntry MetadataBlobPayloadEntry { get; set; }
    }
}
