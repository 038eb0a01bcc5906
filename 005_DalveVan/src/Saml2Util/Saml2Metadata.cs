using System.Collections.Generic;

namespace DalveVan.Saml2Util
{
    /// <summary>
    /// SAML2 service provider metadata attribute.
    /// </summary>
    public class Saml2SPMetaDataAttribute
    {
        /// <summary>
        /// Name.
        /// </summary>
        public string Name;

        /// <summary>
        /// Name format.
        /// </summary>
        public string NameFormat;

        /// <summary>
        /// Friendly name.
        /// </summary>
        public string FriendlyName;

        /// <summary>
        /// Attribute required in assertion.
        /// </summary>
        public bool Required;

        /// <summary>
        /// Suggested placeholder when entering value (e.g. single attribute value).
        /// </summary>
        public string SuggestedPlaceholder;
    };

    /// <summary>
    /// SAML2 service provider endpoint.
    /// </summary>
    public class Saml2Endpoint
    {
        /// <summary>
        /// The endpoint location.
        /// </summary>
        public string Location;

        /// <summary>
        /// The endpoint binding.
        /// </summary>
        public string Binding;

        /// <summary>
        /// The endpoint response location.
        /// </summary>
        public string ResponseLocation;

        /// <summary>
        /// The index.
        /// </summary>
        public int Index;

        /// <summary>
        /// Whether it's the default endpoint.
        /// </summary>
        public bool IsDefault;
    };

    /// <summary>
    /// SAML2 service provider metadata.
    /// </summary>
    public class Saml2SPMetaData
    {
        /// <summary>
        /// EntityID.
        /// </summary>
        public string EntityID;

        /// <summary>
        /// Service name.
        /// </summary>
        public string ServiceName;

        /// <summary>
        /// Audience.
        /// </summary>
        public string Audience;

        /// <summary>
        /// AssertionConsumingService.
        /// </summary>
        public string AssertionConsumingService;

        /// <summary>
        /// Assertion consuming service binding.
        /// </summary>
        public string AssertionConsumingServiceBinding;

        /// <summary>
        /// Assert consumer services.
        /// </summary>
        public List<Saml2Endpoint> AssertionConsumerServices;

        /// <summary>
        /// Single logout service URL.
        /// </summary>
        public string SingleLogoutServiceURL;

        /// <summary>
        /// Single logout service binding.
        /// </summary>
        public string SingleLogoutServiceBinding;

        /// <summary>
        /// Single logout services.
        /// </summary>
        public List<Saml2Endpoint> SingleLogoutServices;

        /// <summary>
        /// Name ID formats.
        /// </summary>
        public List<string> NameIDFormats;

        /// <summary>
        /// Certificate.
        /// </summary>
        public string Certificate;

        /// <summary>
        /// Certificate use, Signing or Encryption, or null if not specified.
        /// </summary>
        public string CertificateUse;

        /// <summary>
        /// Set of certificates for signing.
        /// </summary>
        public List<string> SigningCertificates;

        /// <summary>
        /// Set of certificates for encryption.
        /// </summary>
        public List<string> EncryptionCertificates;

        /// <summary>
        /// Authn requests signed.
        /// </summary>
        public bool AuthnRequestsSigned;

        /// <summary>
        /// Assertions must be signed.
        /// </summary>
        public bool WantAssertionsSigned;

        /// <summary>
        /// Attributes requested.
        /// </summary>
        public IList<Saml2SPMetaDataAttribute> Attributes;

        /// <summary>
        /// Organization name.
        /// </summary>
        public string OrganizationName;

        /// <summary>
        /// Organization display name.
        /// </summary>
        public string OrganizationDisplayName;

        /// <summary>
        /// Organization URL.
        /// </summary>
        public string OrganizationURL;

        /// <summary>
        /// Contact name.
        /// </summary>
        public string ContactName;

        /// <summary>
        /// Contact email.
        /// </summary>
        public string ContactEmail;
    }
}
