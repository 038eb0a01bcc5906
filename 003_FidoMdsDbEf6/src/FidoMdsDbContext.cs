/*
 * Entity Framework 6 context exposing one DbSet per entity type of the metadata model. It reads
 * its connection string from application configuration. It rejects Code First model building, so
 * the mapping must come from that connection string.
 */
using System.Data.Entity;

namespace FidoMdsDbEf6
{
    using System.Data.Entity.Infrastructure;

    [DbConfigurationType("MfaDbEf6.MfaDbContextConfig, MfaDbEf6")]
    public class FidoMdsDbContext : DbContext
    {
        /// <summary>
        /// Gets its connection string from GetConnectionString, which falls back to the
        /// FidoMdsDbContext entry when kv-FidoMdsDbContext is absent; MetadataStatement.GetByAaguid
        /// builds its context through this constructor.
        /// </summary>
        public FidoMdsDbContext(string ignore) : base(GetConnectionString()) { }

        private static string GetConnectionString()
        {
            var winRmConnString = System.Configuration.ConfigurationManager.
                ConnectionStrings["kv-FidoMdsDbContext"];

            // Prefers the kv- entry; one of the two names must be configured, otherwise reading
            // ConnectionString on the null fallback throws.
            return winRmConnString == null
                ? System.Configuration.ConfigurationManager.ConnectionStrings["FidoMdsDbContext"].ConnectionString
                : System.Configuration.ConfigurationManager.ConnectionStrings["kv-FidoMdsDbContext"].ConnectionString;
        }

        /// <summary>
        /// Needs the kv-FidoMdsDbContext entry and has no fallback to the other name.
        /// </summary>
        public FidoMdsDbContext() : base("name=kv-FidoMdsDbContext")
        {
        }

#pragma warning disable 1591
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        #region  IDbSet Members
        public virtual DbSet<AttCertKeyId> AttCertKeyIds { get; set; }
        public virtual DbSet<AttestationRootCertificate> AttestationRootCertificates { get; set; }
        public virtual DbSet<AuthenticationAlgorithm> AuthenticationAlgorithms { get; set; }
        public virtual DbSet<BiometricStatusReport> BiometricStatusReports { get; set; }
        public virtual DbSet<MetadataBlobPayload> MetadataBlobPayloads { get; set; }
        public virtual DbSet<MetadataBlobPayloadEntry> MetadataBlobPayloadEntries { get; set; }
        public virtual DbSet<MetadataStatement> MetadataStatements { get; set; }
        public virtual DbSet<RogueListEntry> RogueListEntries { get; set; }
        public virtual DbSet<StatusReport> StatusReports { get; set; }
    #endregion

#pragma warning restore 1591
    }
}
