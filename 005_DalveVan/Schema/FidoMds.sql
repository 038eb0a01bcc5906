-- FIDO metadata (MDS) tables read by 003_FidoMdsDbEf6 (FidoMdsDbContext), as its model maps them
-- (003_FidoMdsDbEf6/Model/FidoMdsModel.ssdl).
CREATE TABLE [dbo].[MetadataBlobPayload] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_MetadataBlobPayload] PRIMARY KEY,
    [LegalHeader] nvarchar(max) NULL,
    [SerialNumber] int NOT NULL,
    [NextUpdate] datetime NOT NULL,
    [LastChecked] datetime NULL
);
CREATE TABLE [dbo].[MetadataStatement] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_MetadataStatement] PRIMARY KEY,
    [LegalHeader] nvarchar(max) NULL,
    [Aaid] nvarchar(max) NULL,
    [Aaguid] nvarchar(max) NULL,
    [Description] nvarchar(max) NULL,
    [AuthenticatorVersion] bigint NOT NULL,
    [ProtocolFamily] nvarchar(max) NULL,
    [Schema] int NOT NULL,
    [IsKeyRestricted] bit NULL,
    [IsFreshUserVerificationRequired] bit NULL,
    [CryptoStrength] int NULL,
    [Icon] nvarchar(max) NULL,
    [AuthenticatorGetInfoJson] nvarchar(max) NULL,
    [Json] nvarchar(max) NULL
);
CREATE TABLE [dbo].[MetadataBlobPayloadEntry] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_MetadataBlobPayloadEntry] PRIMARY KEY,
    [Aaid] nvarchar(max) NULL,
    [Aaguid] nvarchar(max) NULL,
    [MetadataStatementId] int NULL CONSTRAINT [FK_MetadataBlobPayloadEntry_MetadataStatement] REFERENCES [MetadataStatement] ([Id]),
    [TimeOfLastStatusChange] datetime NOT NULL,
    [RogueListUrl] nvarchar(max) NULL,
    [RogueListHash] nvarchar(max) NULL,
    [MetadataBlobPayloadId] int NULL CONSTRAINT [FK_MetadataBlobPayloadEntry_MetadataBlobPayload] REFERENCES [MetadataBlobPayload] ([Id])
);
CREATE TABLE [dbo].[AttCertKeyId] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_AttCertKeyId] PRIMARY KEY,
    [Identifier] nvarchar(max) NULL,
    [MetadataBlobPayloadEntryId] int NULL CONSTRAINT [FK_AttCertKeyId_MetadataBlobPayloadEntry] REFERENCES [MetadataBlobPayloadEntry] ([Id])
);
CREATE TABLE [dbo].[AttestationRootCertificate] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_AttestationRootCertificate] PRIMARY KEY,
    [Certificate] nvarchar(max) NULL,
    [MetadataStatementId] int NULL CONSTRAINT [FK_AttestationRootCertificate_MetadataStatement] REFERENCES [MetadataStatement] ([Id])
);
CREATE TABLE [dbo].[AuthenticationAlgorithm] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_AuthenticationAlgorithm] PRIMARY KEY,
    [Algorithm] nvarchar(max) NULL,
    [MetadataStatementId] int NULL CONSTRAINT [FK_AuthenticationAlgorithm_MetadataStatement] REFERENCES [MetadataStatement] ([Id])
);
CREATE TABLE [dbo].[BiometricStatusReport] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_BiometricStatusReport] PRIMARY KEY,
    [CertLevel] int NOT NULL,
    [Modality] nvarchar(max) NULL,
    [EffectiveDate] datetime NULL,
    [CertificationDescriptor] nvarchar(max) NULL,
    [CertificateNumber] nvarchar(max) NULL,
    [CertificationPolicyVersion] nvarchar(max) NULL,
    [CertificationRequirementsVersion] nvarchar(max) NULL,
    [MetadataBlobPayloadEntryId] int NULL CONSTRAINT [FK_BiometricStatusReport_MetadataBlobPayloadEntry] REFERENCES [MetadataBlobPayloadEntry] ([Id])
);
CREATE TABLE [dbo].[RogueListEntry] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_RogueListEntry] PRIMARY KEY,
    [SecretKey] nvarchar(max) NULL,
    [EffectiveDate] datetime NOT NULL,
    [MetadataBlobPayloadEntryId] int NULL CONSTRAINT [FK_RogueListEntry_MetadataBlobPayloadEntry] REFERENCES [MetadataBlobPayloadEntry] ([Id])
);
CREATE TABLE [dbo].[StatusReport] (
    [Id] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_StatusReport] PRIMARY KEY,
    [Status] nvarchar(max) NULL,
    [EffectiveDate] datetime NULL,
    [AuthenticatorVersion] bigint NULL,
    [Certificate] nvarchar(max) NULL,
    [Url] nvarchar(max) NULL,
    [CertificationDescriptor] nvarchar(max) NULL,
    [CertificateNumber] nvarchar(max) NULL,
    [CertificationPolicyVersion] nvarchar(max) NULL,
    [CertificationRequirementsVersion] nvarchar(max) NULL,
    [MetadataBlobPayloadEntryId] int NULL CONSTRAINT [FK_StatusReport_MetadataBlobPayloadEntry] REFERENCES [MetadataBlobPayloadEntry] ([Id])
);
