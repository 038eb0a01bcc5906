using System;

namespace DalveVan.Domain.Common.Entities
{
    public abstract class AuditableEntity : DomainEntity
    {
        public DateTime CreateDate { get; set; }

        public int CreateUserId { get; set; }

        public DateTime? LastAccessDate { get; set; }

        /// <summary>
        /// Gets or sets the last client ip in V4 or V6 format.
        /// </summary>
        public string LastAccessIPAddress { get; set; }
    }
}
