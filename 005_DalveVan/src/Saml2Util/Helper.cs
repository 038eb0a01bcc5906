/*
 * Builds and reads SAML 2.0 metadata, and the URLs around it, for an identity provider that serves
 * many partners. Identity-provider URLs (issuer, login start page, metadata, logout) come from a
 * root URL plus a partner's domain name; partner ids are turned into domains through the partner
 * database. Service-provider metadata XML is parsed with ComponentSpace's EntityDescriptor into a
 * Saml2SPMetaData. That object then seeds a TablePartnerSSOApps record, including an attribute
 * list whose values come from the attribute-name-to-placeholder mapping. A separate path creates
 * self-signed RSA certificates and returns them as password-protected PFX bytes. Every member is
 * static, and the only shared field is the default root URL.
 */
using ComponentSpace.SAML2.Metadata;
using DalveVan.Configuration;
using DalveVan.Database;
using DalveVan.Extensions;
using DalveVan.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;

namespace DalveVan.Saml2Util
{
    /// <summary>
    /// Stateless helper. Callers use the static members directly, and nothing here must be called
    /// in a set order.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Fallback root for CreateIdPIssuerName when the IdpRootUrl configuration value is empty.
        /// Within this class only that method reads it; the start-up and metadata URL builders
        /// repeat the same literal instead.
        /// </summary>
        protected static string _defaultIdpUrl = "https://sso.idp.example/";

        /// <summary>
        /// HTML-encodes the value and wraps it in double quotes, so that quotes, ampersands and
        /// angle brackets in it cannot end the XML attribute it is placed into. A null input
        /// encodes to null, and the concatenation yields a bare pair of quotes.
        /// </summary>
        protected static string CreateQuotedString(string inval)
        {
            return "\"" + HttpUtility.HtmlEncode(inval) + "\"";
        }

        /// <summary>
        /// Trims every trailing slash and then appends the fixed logout page path, so roots "X/"
        /// and "X" both give "X/SAML/SLOService.aspx". A null root gives just the path, because
        /// concatenating null adds nothing.
        /// </summary>
        public static string GetSingleLogoutUrl(string ssoRootUrl)
        {
            return ssoRootUrl?.TrimEnd('/') + "/SAML/SLOService.aspx";
        }


        /// <summary>
        /// Exports the Identity Provider Meta-data for the given X.509 Signing Cert (*NOT* a PFX with a private key, but a CER export with only the public key)
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="bas64Cert"></param>
        /// <returns></returns>
        public static string ExportIdentityProviderMetadata(string ssoRootUrl, string domain, string bas64Cert,string supportEmail)
        {
            // Assembles the metadata by string concatenation rather than with an XML writer, so
            // element order, namespaces and spacing are exactly as written below. The returned
            // string is not parsed or validated here, so every inserted value must already be
            // valid in its XML position.
            StringBuilder sb = new StringBuilder();

            // The entity id uses the hex text of the domain's SHA-1 digest rather than the domain
            // itself. It has the same shape as CreateIdPIssuerName's output (root, slash, hex,
            // slash), so the two agree whenever ssoRootUrl equals the configured root.
            string sha1Hash = SyleLioEncryptionUtility.CreateSha1Hash(domain, true).ToHex();
            string baseUrl = CreateQuotedString(ssoRootUrl?.TrimEnd('/') + "/" + sha1Hash + "/");

            // Both single sign-on bindings point at root + "/login/" + domain, the same path
            // CreateIdPStartUpUrl builds. The domain is only HTML-encoded by CreateQuotedString,
            // not URL-encoded.
            string serviceProviderInitiatelUrl = CreateQuotedString(ssoRootUrl?.TrimEnd('/')+ "/login/" + domain);
            string singleLogoutUrl = CreateQuotedString(GetSingleLogoutUrl(ssoRootUrl));

            sb.Append("<?xml version=\"1.0\" ?>");
            sb.Append("<EntityDescriptor xmlns=\"urn:oasis:names:tc:SAML:2.0:metadata\" entityID=" + baseUrl + " >");
            // WantAuthnRequestsSigned is fixed to true, so every service provider reading this
            // metadata is told its AuthnRequests must be signed.
            sb.Append("<IDPSSODescriptor xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\" protocolSupportEnumeration=\"urn:oasis:names:tc:SAML:2.0:protocol\" WantAuthnRequestsSigned=\"true\">");
            sb.Append("<KeyDescriptor use=\"signing\">");
            sb.Append("<ds:KeyInfo xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">");
            sb.Append("<ds:X509Data>");
            // The certificate text goes in verbatim, so it must be the bare base64 body of the
            // public certificate, without PEM header or footer lines.
            sb.Append("<ds:X509Certificate>" + bas64Cert + "</ds:X509Certificate> ");
            sb.Append("</ds:X509Data>");
            sb.Append("</ds:KeyInfo>");
            sb.Append("</KeyDescriptor>");
            // Four NameID formats are advertised, and a service provider may request any of them;
            // the values here must stay in step with what the login flow can actually issue.
            sb.Append("<NameIDFormat>urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress</NameIDFormat>");
            sb.Append("<NameIDFormat>urn:oasis:names:tc:SAML:2.0:nameid-format:persistent</NameIDFormat>");
            sb.Append("<NameIDFormat>urn:oasis:names:tc:SAML:2.0:nameid-format:transient</NameIDFormat>");
            sb.Append("<NameIDFormat>urn:oasis:names:tc:SAML:2.0:nameid-format:unspecified</NameIDFormat>");
            sb.Append("<SingleSignOnService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect\" Location=" + serviceProviderInitiatelUrl + " />");
            sb.Append("<SingleSignOnService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST\" Location=" + serviceProviderInitiatelUrl + " />");
            // Both logout bindings share the single URL from GetSingleLogoutUrl, so a change to
            // that path changes every published logout endpoint.
            sb.Append("<SingleLogoutService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST\" Location=" + singleLogoutUrl + " />");
            sb.Append("<SingleLogoutService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect\" Location=" + singleLogoutUrl + " />");
            sb.Append("</IDPSSODescriptor>");
            sb.Append("<ContactPerson contactType=\"technical\">");
            sb.Append("<SurName>Support</SurName>");
            // Only the email is encoded here; the contact surname is fixed text.
            sb.Append("<EmailAddress>" + HttpUtility.HtmlEncode(supportEmail) + "</EmailAddress>");
            sb.Append("</ContactPerson>");
            sb.Append("</EntityDescriptor>");

            return sb.ToString();
        }

        /// <summary>
        /// Gets the Issuer Name (IDP issuer) for the specified partner.
        /// </summary>
        /// <param name="partnerId"></param>
        /// <returns></returns>
        public static string GetIdpIssuerName(int partnerId)
        {
            // Opens its own database connection through GetDomainName(int). When the partner is
            // missing or the lookup fails, the domain is an empty string and an issuer is still
            // built from it, so the result never signals the failure.
            string domain = GetDomainName(partnerId);
            return CreateIdPIssuerName(domain);
        }

        /// <summary>
        /// Same lookup as GetIdpIssuerName. An unknown partner yields an empty domain, so the URL
        /// ends in "login/".
        /// </summary>
        public static string GetIdpStartUpUrl(int partnerId)
        {
            string domain = GetDomainName(partnerId);
            return CreateIdPStartUpUrl(domain);
        }

        /// <summary>
        /// Same lookup as GetIdpIssuerName. An unknown partner yields an empty domain, so the URL
        /// ends in "meta/".
        /// </summary>
        public static string GetIdpMetaDataUrl(int partnerId)
        {
            string domain = GetDomainName(partnerId);
            return CreateIdPMetaDataUrl(domain);
        }


        /// <summary>
        /// Uses the caller's open connection and leaves it open, unlike GetDomainName(Connection,
        /// int), which closes it. A missing partner or any exception falls through to the literal
        /// domain "unknown", so root "X/" gives "X/login/unknown".
        /// </summary>
        public static string GetIdpStartUpUrl(Connection conn, int partnerId)
        {
            try
            {
                InterfacePartner x = new InterfacePartner();
                TablePartner partner = x.GetPartner(conn, partnerId);
                if (partner != null)
                {
                    return CreateIdPStartUpUrl(partner.DomainName);
                }
            }
            catch
            {
            }

            return CreateIdPStartUpUrl("unknown");
        }

        /// <summary>
        /// Same pattern as the connection overload of GetIdpStartUpUrl: the caller's connection
        /// stays open, and a missing partner or any error gives "X/meta/unknown" for root "X/".
        /// </summary>
        public static string GetIdpMetaDataUrl(Connection conn, int partnerId)
        {
            try
            {
                InterfacePartner x = new InterfacePartner();
                TablePartner partner = x.GetPartner(conn, partnerId);
                if (partner != null)
                {
                    return CreateIdPMetaDataUrl(partner.DomainName);
                }
            }
            catch
            {
            }

            return CreateIdPMetaDataUrl("unknown");
        }




        /// <summary>
        /// Picks the configured IdpRootUrl when it is non-empty, else _defaultIdpUrl, then makes
        /// sure there is a trailing slash and appends the domain's SHA-1 hex and a final slash. For
        /// example, root "X" and domain "d1" give "X/" + hex of d1 + "/". If the configuration read
        /// or the hashing throws, the catch returns whatever was built so far, which can be the
        /// bare root without any hash.
        /// </summary>
        public static string CreateIdPIssuerName(string domainName)
        {
            string issuerName = _defaultIdpUrl;
            try
            {
                //Check for other URL
                var configUrl = SyleLioConfiguration.IdpRootUrl;
                if (!string.IsNullOrEmpty(configUrl))
                {
                    issuerName = configUrl;
                }
                // Adds a slash only when none is present, so "X" and "X/" both become "X/"; a root
                // that ends in several slashes keeps them all.
                if (!issuerName.EndsWith("/")) {
                    issuerName = issuerName + "/";
                }


                // The hash must be computed exactly as in ExportIdentityProviderMetadata, or the
                // issuer stops matching the entityID published in the metadata.
                string sha1Hash = SyleLioEncryptionUtility.CreateSha1Hash(domainName, true).ToHex();

                issuerName += sha1Hash;
                issuerName += "/";
            }
            catch
            {
            }

            return issuerName;
        }

        /// <summary>
        /// Same root selection and slash handling as CreateIdPIssuerName, but starting from its own
        /// copy of the default literal, so changing _defaultIdpUrl does not affect it. The domain
        /// is appended as given: root "X" and domain "d1" give "X/login/d1", and a null domain
        /// leaves "X/login/".
        /// </summary>
        public static string CreateIdPStartUpUrl(string domainName)
        {
            string startUpUrl = "https://sso.idp.example/";
            try
            {
                //Check for other URL
                var configUrl = SyleLioConfiguration.IdpRootUrl;
                if (!string.IsNullOrEmpty(configUrl))
                {
                    startUpUrl = configUrl;
                }


                if (!startUpUrl.EndsWith("/")) {
                    startUpUrl = startUpUrl + "/";
                }

                startUpUrl += "login/";
                startUpUrl += domainName;
            }
            catch
            {
            }

            return startUpUrl;
        }

        /// <summary>
        /// Same construction as CreateIdPStartUpUrl with "meta/" as the path segment: root "X" and
        /// domain "d1" give "X/meta/d1". An exception leaves the partial string built so far.
        /// </summary>
        public static string CreateIdPMetaDataUrl(string domainName)
        {
            string metaDataUrl = "https://sso.idp.example/";
            try
            {
                //Check for other URL
                var configUrl = SyleLioConfiguration.IdpRootUrl;
                if (!string.IsNullOrEmpty(configUrl))
                {
                    metaDataUrl = configUrl;
                }

                if (!metaDataUrl.EndsWith("/")) {
                    metaDataUrl = metaDataUrl + "/";
                }

                metaDataUrl += "meta/";
                metaDataUrl += domainName;
            }
            catch
            {
            }

            return metaDataUrl;
        }


        /// <summary>
        /// Keeps whitespace nodes as received, as XML signature checks on the document require.
        /// Malformed XML throws from LoadXml, and nothing here catches it.
        /// </summary>
        public static EntityDescriptor GetServiceProviderMetadata(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml(xml);

            return new EntityDescriptor(doc.DocumentElement);

        }

        /// <summary>
        /// Parses SP metadata XML and extracts structured information for admin UI display
        /// </summary>
        /// <param name="xml">SP metadata XML</param>
        /// <returns>Structured SP metadata object</returns>
        public static Saml2SPMetaData GetStructuredServiceProviderMetadata(string xml)
        {
            // Only the XML load can throw out of this method. After that, each section below has
            // its own try, so a missing or malformed part leaves only its own fields at their
            // defaults. Every section looks at the first SPSSODescriptor only.
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml(xml);

            EntityDescriptor entityDescriptor = new EntityDescriptor(doc.DocumentElement);
            Saml2SPMetaData spMetaData = new Saml2SPMetaData();

            // Extract EntityID
            try
            {
                // A missing entity id throws inside the try and leaves EntityID null, which later
                // fallbacks then see.
                spMetaData.EntityID = entityDescriptor.EntityID.URI;
            }
            catch (Exception) { }

            // Extract ServiceName (display name)
            try
            {
                // Any break in this index chain (no SP descriptor, no AttributeConsumingService,
                // no ServiceName) falls back to the entity id. PopulatePartnerSSOAppsFromMetadata
                // detects that fallback by comparing the two values.
                spMetaData.ServiceName = entityDescriptor.SPSSODescriptors[0].AttributeConsumingServices[0].ServiceNames[0].Name;
            }
            catch (Exception)
            {
                spMetaData.ServiceName = spMetaData.EntityID;
            }

            // Extract AssertionConsumerService URLs
            spMetaData.AssertionConsumerServices = new List<Saml2Endpoint>();
            try
            {
                // Copies every assertion consumer endpoint, keeping index and default flag so the
                // primary choice below can use them.
                foreach (IndexedEndpointType acs in entityDescriptor.SPSSODescriptors[0].AssertionConsumerServices)
                {
                    spMetaData.AssertionConsumerServices.Add(new Saml2Endpoint
                    {
                        Location = acs.Location,
                        Binding = acs.Binding,
                        Index = acs.Index,
                        IsDefault = acs.IsDefault
                    });
                }

                // Set primary ACS (prefer default, or first one)
                Saml2Endpoint primaryAcs = spMetaData.AssertionConsumerServices.Find(a => a.IsDefault) 
                    ?? (spMetaData.AssertionConsumerServices.Count > 0 ? spMetaData.AssertionConsumerServices[0] : null);
                // The primary endpoint is the first one flagged default, else the first listed,
                // else the explanatory text. For example, [index 0 POST, index 1 isDefault] picks
                // index 1's location. With an empty list, the text is stored and the binding
                // becomes null.
                spMetaData.AssertionConsumingService = primaryAcs?.Location ?? "not provided - contact service provider documentation";
                spMetaData.AssertionConsumingServiceBinding = primaryAcs?.Binding;
            }
            catch (Exception)
            {
                // Reached when there is no SP descriptor at all: the text is stored and the
                // binding is left unset.
                spMetaData.AssertionConsumingService = "not provided - contact service provider documentation";
            }

            // Extract SLO Service URLs
            spMetaData.SingleLogoutServices = new List<Saml2Endpoint>();
            try
            {
                // Logout endpoints are copied with their ResponseLocation as well, even though
                // only Location and Binding are promoted below.
                foreach (EndpointType slo in entityDescriptor.SPSSODescriptors[0].SingleLogoutServices)
                {
                    spMetaData.SingleLogoutServices.Add(new Saml2Endpoint
                    {
                        Location = slo.Location,
                        Binding = slo.Binding,
                        ResponseLocation = slo.ResponseLocation
                    });
                }

                // Set primary SLO (prefer POST binding, then Redirect)
                Saml2Endpoint primarySlo = spMetaData.SingleLogoutServices.Find(s => s.Binding?.Contains("HTTP-POST") ?? false)
                    ?? spMetaData.SingleLogoutServices.Find(s => s.Binding?.Contains("HTTP-Redirect") ?? false)
                    ?? (spMetaData.SingleLogoutServices.Count > 0 ? spMetaData.SingleLogoutServices[0] : null);
                // The choice goes by binding, not by order. For example, [Redirect, POST] selects
                // the POST endpoint. Contains is an ordinal, case-sensitive match on the binding
                // URI. With no endpoints, both fields stay null.
                spMetaData.SingleLogoutServiceURL = primarySlo?.Location;
                spMetaData.SingleLogoutServiceBinding = primarySlo?.Binding;
            }
            catch (Exception) { }

            // Extract NameID Formats
            spMetaData.NameIDFormats = new List<string>();
            try
            {
                // Formats are copied as listed, duplicates included.
                foreach (string nameIdFormat in entityDescriptor.SPSSODescriptors[0].NameIDFormats)
                {
                    spMetaData.NameIDFormats.Add(nameIdFormat);
                }
            }
            catch (Exception) { }

            // Extract Certificates (Signing and Encryption)
            spMetaData.SigningCertificates = new List<string>();
            spMetaData.EncryptionCertificates = new List<string>();
            try
            {
                // Each KeyDescriptor's certificate is read from its raw KeyInfo XML by XPath. The
                // inner try means a KeyInfo that cannot be read skips only that descriptor, while
                // the outer try stops the whole loop if the descriptor list itself cannot be read.
                foreach (KeyDescriptor keyDesc in entityDescriptor.SPSSODescriptors[0].KeyDescriptors)
                {
                    string certData = null;
                    
                    // Try to get certificate from KeyInfo
                    try
                    {
                        if (keyDesc.KeyInfo != null)
                        {
                            // XPath resolves prefixes only through this manager, so "ds" matches
                            // the XML-DSig namespace whatever prefix the document itself uses.
                            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                            nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                            // The ".//" search finds the element at any depth under KeyInfo, such
                            // as inside X509Data. Only the first match is taken, so any further
                            // certificates in the same KeyInfo are ignored.
                            var certNode = keyDesc.KeyInfo.SelectSingleNode(".//ds:X509Certificate", nsmgr);
                            if (certNode != null)
                            {
                                // Trim removes the surrounding whitespace and newlines common in
                                // pretty-printed metadata; line breaks inside the base64 are kept.
                                certData = certNode.InnerText?.Trim();
                            }
                        }
                    }
                    catch (Exception) { }

                    if (!string.IsNullOrEmpty(certData))
                    {
                        // A descriptor without a use attribute counts for both purposes, so its
                        // certificate lands in both lists. The use value is compared
                        // case-sensitively.
                        if (keyDesc.Use == "signing" || string.IsNullOrEmpty(keyDesc.Use))
                        {
                            spMetaData.SigningCertificates.Add(certData);
                        }
                        if (keyDesc.Use == "encryption" || string.IsNullOrEmpty(keyDesc.Use))
                        {
                            spMetaData.EncryptionCertificates.Add(certData);
                        }
                    }

                    // Use first available certificate as primary
                    if (string.IsNullOrEmpty(spMetaData.Certificate) && !string.IsNullOrEmpty(certData))
                    {
                        spMetaData.Certificate = certData;
                        spMetaData.CertificateUse = keyDesc.Use;
                    }
                }
            }
            catch (Exception) { }

            // Extract Request/Response Settings
            try
            {
                // These are read separately, so a failure on one flag leaves the other flag's
                // value intact.
                spMetaData.AuthnRequestsSigned = entityDescriptor.SPSSODescriptors[0].AuthnRequestsSigned;
            }
            catch (Exception) { }

            try
            {
                spMetaData.WantAssertionsSigned = entityDescriptor.SPSSODescriptors[0].WantAssertionsSigned;
            }
            catch (Exception) { }

            // Extract AttributeConsumingService requested attributes
            spMetaData.Attributes = new List<Saml2SPMetaDataAttribute>();
            try
            {
                // Each requested attribute gets its placeholder suggestion at parse time, so
                // GenerateAttributeListXml can normally use it as is.
                foreach (RequestedAttribute attr in entityDescriptor.SPSSODescriptors[0].AttributeConsumingServices[0].RequestedAttributes)
                {
                    Saml2SPMetaDataAttribute attrData = new Saml2SPMetaDataAttribute
                    {
                        Name = attr.Name,
                        NameFormat = attr.NameFormat,
                        FriendlyName = attr.FriendlyName,
                        Required = attr.IsRequired,
                        // Suggest a placeholder based on the attribute name/friendlyName
                        SuggestedPlaceholder = MapAttributeToPlaceholder(attr.Name, attr.FriendlyName)
                    };
                    spMetaData.Attributes.Add(attrData);
                }
            }
            catch (Exception) { }

            // Extract Organization info
            try
            {
                // Only the first organization name and the first display name are taken. The
                // null-conditional Count treats a missing list the same as an empty one.
                if (entityDescriptor.Organization != null)
                {
                    spMetaData.OrganizationName = entityDescriptor.Organization.OrganizationNames?.Count > 0 
                        ? entityDescriptor.Organization.OrganizationNames[0].Name 
                        : null;
                    spMetaData.OrganizationDisplayName = entityDescriptor.Organization.OrganizationDisplayNames?.Count > 0 
                        ? entityDescriptor.Organization.OrganizationDisplayNames[0].Name 
                        : null;
                    // URL is complex type, extract ToString()
                    try
                    {
                        // The nested try keeps the names already set if reading the URL fails. The
                        // stored text is whatever the URL object's ToString returns.
                        if (entityDescriptor.Organization.OrganizationURLs?.Count > 0)
                        {
                            var orgUrl = entityDescriptor.Organization.OrganizationURLs[0];
                            spMetaData.OrganizationURL = orgUrl?.ToString();
                        }
                    }
                    catch { }
                }
            }
            catch (Exception) { }

            // Extract Contact info
            try
            {
                // Contacts are read by XPath over the whole document rather than through
                // EntityDescriptor, so "//" also finds ContactPerson elements nested inside role
                // descriptors. Only elements in the metadata namespace bound to "md" match.
                var nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
                
                var contactNodes = doc.SelectNodes("//md:ContactPerson", nsmgr);
                if (contactNodes != null && contactNodes.Count > 0)
                {
                    XmlNode technicalContact = null;
                    
                    // Prefer technical contact type
                    foreach (XmlNode contact in contactNodes)
                    {
                        // Exact, case-sensitive comparison; the first technical contact in
                        // document order wins.
                        if (contact.Attributes?["contactType"]?.Value == "technical")
                        {
                            technicalContact = contact;
                            break;
                        }
                    }
                    
                    // Fall back to first contact
                    var selectedContact = technicalContact ?? contactNodes[0];
                    
                    var givenNameNode = selectedContact.SelectSingleNode("md:GivenName", nsmgr);
                    var surNameNode = selectedContact.SelectSingleNode("md:SurName", nsmgr);
                    var emailNode = selectedContact.SelectSingleNode("md:EmailAddress", nsmgr);
                    
                    // Given name is preferred and the surname is used only when it is absent; the
                    // two are never joined. For example, GivenName "Ann" with SurName "Lee" gives
                    // "Ann".
                    spMetaData.ContactName = givenNameNode?.InnerText ?? surNameNode?.InnerText;
                    // Removes every "mailto:" occurrence, so "mailto:x" becomes "x".
                    spMetaData.ContactEmail = emailNode?.InnerText?.Replace("mailto:", "");
                }
            }
            catch (Exception) { }

            return spMetaData;
        }

        /// <summary>
        /// Populates TablePartnerSSOApps from structured SP metadata
        /// </summary>
        /// <param name="xml">SP metadata XML</param>
        /// <param name="partnerId">Partner ID</param>
        /// <param name="idpIssuer">Optional IdP issuer URL</param>
        /// <returns>Populated TablePartnerSSOApps object</returns>
        public static TablePartnerSSOApps PopulatePartnerSSOAppsFromMetadata(string xml, int partnerId, string idpIssuer = null)
        {
            // XML load errors from the parser propagate to the caller; anything absent from the
            // metadata arrives as null or a default value.
            Saml2SPMetaData spMetaData = GetStructuredServiceProviderMetadata(xml);
            
            // Issuer and audience both take the entity id, so an SP without one yields a record
            // with both null.
            TablePartnerSSOApps ssoApp = new TablePartnerSSOApps
            {
                PartnerId = partnerId,
                SSOSPIssuer = spMetaData.EntityID,
                SSOAudienceURI = spMetaData.EntityID
            };

            // Set app name with fallbacks:
            // 1. Explicit ServiceName (if distinct from EntityID)
            // 2. Organization display name
            // 3. Extracted hostname from EntityID URL
            // 4. EntityID (last resort)
            if (!string.IsNullOrEmpty(spMetaData.ServiceName) && spMetaData.ServiceName != spMetaData.EntityID)
            {
                // A ServiceName equal to EntityID means the parser fell back, so it is not treated
                // as a real service name.
                ssoApp.SSOAppName = spMetaData.ServiceName;
            }
            else if (!string.IsNullOrEmpty(spMetaData.OrganizationDisplayName))
            {
                ssoApp.SSOAppName = spMetaData.OrganizationDisplayName;
            }
            else if (!string.IsNullOrEmpty(spMetaData.EntityID))
            {
                // Try to extract hostname from EntityID URL
                try
                {
                    var entityUri = new System.Uri(spMetaData.EntityID);
                    ssoApp.SSOAppName = entityUri.Host.Replace("www.", "");
                }
                catch
                {
                    ssoApp.SSOAppName = spMetaData.EntityID;
                }
            }

            // Set URLs
            ssoApp.SSOAssertionConsumerServiceURL = spMetaData.AssertionConsumingService;
            // Logout URL and binding stay null when the metadata lists no logout endpoint.
            ssoApp.SSOSPLogoutURL = spMetaData.SingleLogoutServiceURL;
            ssoApp.SSOSPLogoutBinding = spMetaData.SingleLogoutServiceBinding;

            // Set IdP information
            if (!string.IsNullOrEmpty(idpIssuer))
            {
                // With no issuer argument, SSOIdPIssuer keeps whatever default TablePartnerSSOApps
                // gives it.
                ssoApp.SSOIdPIssuer = idpIssuer;
            }

            // Set signing options
            ssoApp.SSORequireSignedLogoutRequests = spMetaData.AuthnRequestsSigned;
            ssoApp.SSOSignLogoutResponses = spMetaData.WantAssertionsSigned;

            // Set assertion timespan based on typical values
            ssoApp.SSOAssertionTimeSpanHHMMSS = "00:20:00";

            ssoApp.SSOAllowableInitiation = 0;

            // Generate AttributeList XML from extracted attributes
            if (spMetaData.Attributes?.Count > 0)
            {
                // Set only when at least one requested attribute was parsed; otherwise the field
                // keeps its default rather than getting an empty list.
                ssoApp.SSOAttributeListValuePairs = GenerateAttributeListXml(spMetaData.Attributes);
            }

            return ssoApp;
        }

        /// <summary>
        /// Generates a SyleLio AttributeList XML from SAML metadata attributes
        /// </summary>
        /// <param name="attributes">List of SAML attributes from SP metadata</param>
        /// <returns>XML string in SyleLio AttributeList format</returns>
        private static string GenerateAttributeListXml(IList<Saml2SPMetaDataAttribute> attributes)
        {
            // Returns null for an empty input, so no empty AttributeList element is ever produced.
            if (attributes == null || attributes.Count == 0)
                return null;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<AttributeList>");
            sb.AppendLine("  <attributes>");

            foreach (var attr in attributes)
            {
                // Use the suggested placeholder, or map from attribute name
                string placeholder = !string.IsNullOrEmpty(attr.SuggestedPlaceholder) 
                    ? attr.SuggestedPlaceholder 
                    : MapAttributeToPlaceholder(attr.Name, attr.FriendlyName);

                // Use friendlyName if available, otherwise use the attribute name
                string attrName = !string.IsNullOrEmpty(attr.FriendlyName) ? attr.FriendlyName : attr.Name;

                sb.AppendLine("    <attr>");
                sb.AppendLine("      <name>" + System.Web.HttpUtility.HtmlEncode(attrName) + "</name>");
                sb.AppendLine("      <value>" + System.Web.HttpUtility.HtmlEncode(placeholder) + "</value>");
                sb.AppendLine("    </attr>");
            }

            sb.AppendLine("  </attributes>");
            sb.AppendLine("</AttributeList>");

            return sb.ToString();
        }

        /// <summary>
        /// Maps SAML attribute URIs and OIDs to SyleLio placeholder values.
        /// Supports common federation profiles: eduPerson, SAML 1.1/2.0, AD FS, Azure AD.
        /// </summary>
        /// <param name="attributeName">The full SAML Name URI or OID (e.g., urn:oid:..., http://...)</param>
        /// <param name="friendlyName">The friendly name from metadata (optional)</param>
        /// <returns>SyleLio placeholder or original name if not mapped</returns>
        public static string MapAttributeToPlaceholder(string attributeName, string friendlyName)
        {
            // When both inputs are empty, attributeName comes back unchanged (null or empty).
            // Otherwise three lookups run in order: the name as an OID or URI, then the friendly
            // name, then the name again as a friendly name. For example, Name "EmailAddress" fails
            // the URI rules, because it has no slash before the suffix, but matches the
            // friendly-name list and gives "_email".
            if (string.IsNullOrEmpty(attributeName) && string.IsNullOrEmpty(friendlyName))
                return attributeName;

            // First, check OID/URI patterns (most specific and reliable)
            string result = MapOidOrClaimToPlaceholder(attributeName);
            if (result != null) return result;

            // Fall back to friendly name mapping
            if (!string.IsNullOrEmpty(friendlyName))
            {
                result = MapFriendlyNameToPlaceholder(friendlyName);
                if (result != null) return result;
            }

            // Also try the attribute name as a friendly name (some IDPs use it that way)
            if (!string.IsNullOrEmpty(attributeName))
            {
                result = MapFriendlyNameToPlaceholder(attributeName);
                if (result != null) return result;
            }

            // No match found — return original name so user can edit manually
            return attributeName ?? friendlyName;
        }

        /// <summary>
        /// Maps an attribute Name (OID or URI) to a SyleLio placeholder.
        /// </summary>
        private static string MapOidOrClaimToPlaceholder(string attributeNameOrOid)
        {
            // Checks run from top to bottom and the first match wins, so their order settles
            // overlaps between categories. Null means no match, which lets the caller fall back to
            // friendly-name mapping.
            if (string.IsNullOrEmpty(attributeNameOrOid))
                return null;

            // Normalize: trim, lowercase for comparison
            string normalized = attributeNameOrOid.Trim();
            // Invariant lowercasing makes every comparison case-insensitive, so
            // "/Claims/EmailAddress" and "/claims/emailaddress" match alike.
            string lower = normalized.ToLowerInvariant();

            // === EMAIL ===
            // OIDs: eduPerson mail (0.9.2342.19200300.100.1.3), mail (1.2.840.113549.1.9.1), SAML mail
            if (lower == "0.9.2342.19200300.100.1.3"       // RFC 2798 (X.520 0.9.2342...) mail
                || lower == "1.2.840.113549.1.9.1"          // PKCS#9 emailAddress
                || lower == "urn:oid:0.9.2342.19200300.100.1.3"
                || lower == "urn:oid:1.2.840.113549.1.9.1")
                return "_email";

            // URIs: SAML1.1 emailaddress, SAML2.0 emailaddress, AD FS mail/emailaddress
            if (lower.EndsWith("/emailaddress")                          // original check
                || lower.EndsWith("/mail")                              // AD FS / some IDPs
                || lower.EndsWith("/email")                             // generic
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress"  // SAML1.1
                || lower == "http://schemas.xmlsoap.org/claims/emailaddress"                       // ADFS 1.0/2.0
                || lower == "urn:oasis:names:tc:saml:1.1:nameid-format:emailaddress"               // NameID Format
                || lower == "urn:mace:dir:attribute-def:mail")          // eduPerson / MACE Dir
                return "_email";

            // === GIVEN NAME (First Name) ===
            // OIDs: givenName (2.5.4.42), eduPerson givenName
            if (lower == "2.5.4.42" || lower == "urn:oid:2.5.4.42")
                return "_givenname";

            // Suffix rules match only after a slash: ".../claims/givenname" ends with "/givenname"
            // but not with "/name", so it lands here and not in the full-name rules.
            if (lower.EndsWith("/givenname")                              // original check
                || lower.EndsWith("/firstname")                           // some formats
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname"  // SAML1.1
                || lower == "http://schemas.xmlsoap.org/claims/givenname"                       // ADFS 1.0/2.0
                || lower == "urn:mace:dir:attribute-def:givenname")      // eduPerson / MACE Dir
                return "_givenname";

            // === SURNAME (Last Name) ===
            // OIDs: surname (2.5.4.4)
            if (lower == "2.5.4.4" || lower == "urn:oid:2.5.4.4")
                return "_surname";

            // The short "/sn" suffix matches any URI whose last segment is exactly "sn".
            if (lower.EndsWith("/surname")                               // original check
                || lower.EndsWith("/lastname")                           // some formats
                || lower.EndsWith("/sn")                                 // some formats (basic)
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/surname"  // SAML1.1
                || lower == "http://schemas.xmlsoap.org/claims/surname"                       // ADFS 1.0/2.0
                || lower == "urn:mace:dir:attribute-def:sn")             // eduPerson / MACE Dir
                return "_surname";

            // === DISPLAY NAME / FULL NAME ===
            // OIDs: displayName (2.16.840.1.113730.3.1.241), commonName (2.5.4.3)
            if (lower == "2.16.840.1.113730.3.1.241" || lower == "2.5.4.3"
                || lower == "urn:oid:2.16.840.1.113730.3.1.241"
                || lower == "urn:oid:2.5.4.3")
                return "_fullname";

            // "/name" is a broad suffix, so any URI ending in the segment "name" maps to
            // "_fullname". "/nameidentifier" and "/nameid" do not end in "/name", so they pass
            // through to the federated-id rules below.
            if (lower.EndsWith("/displayname")                            // original check
                || lower.EndsWith("/commonname")                          // SAML/AD FS
                || lower.EndsWith("/cn")                                  // eduPerson / OID-like
                || lower.EndsWith("/name")                                // some formats
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name"   // SAML1.1
                || lower == "http://schemas.microsoft.com/identity/claims/displayname"     // Azure AD
                || lower == "urn:mace:dir:attribute-def:displayname"    // eduPerson / MACE Dir
                || lower == "urn:mace:dir:attribute-def:cn")             // eduPerson / MACE Dir
                return "_fullname";

            // === USERNAME ===
            // OIDs: uid (0.9.2342.19200300.100.1.1), eduPersonPrincipalName (1.3.6.1.4.1.5923.1.1.1.6)
            if (lower == "0.9.2342.19200300.100.1.1"                      // uid
                || lower == "1.3.6.1.4.1.5923.1.1.1.6"                   // eduPersonPrincipalName
                || lower == "urn:oid:0.9.2342.19200300.100.1.1"
                || lower == "urn:oid:1.3.6.1.4.1.5923.1.1.1.6")
                return "_username";

            // User principal and account-name claims all map to "_username"; "/upn" and
            // "/windowsaccountname" are caught by their suffix before the exact-URI comparisons.
            if (lower.EndsWith("/uid")                                     // original check
                || lower.EndsWith("/userid")                              // some formats
                || lower.EndsWith("/username")                            // some formats
                || lower.EndsWith("/upn")                                 // AD FS / Azure AD UPN
                || lower.EndsWith("/samaccountname")                      // AD-specific
                || lower.EndsWith("/windowsaccountname")                  // AD FS / MACE
                || lower.EndsWith("/edupersonprincipalname")             // eduPerson / MACE Dir
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/upn"  // SAML1.1
                || lower == "http://schemas.microsoft.com/ws/2008/06/identity/claims/windowsaccountname" // AD FS
                || lower == "http://schemas.xmlsoap.org/claims/samaccountname"         // ADFS 1.0/2.0
                || lower == "urn:mace:dir:attribute-def:uid"           // MACE Dir
                || lower == "urn:mace:dir:attribute-def:edupersonprincipalname")
                return "_username";

            // === PHONE / TELEPHONE NUMBER ===
            // OIDs: telephoneNumber (2.5.4.20), mobile (0.9.2342.19200300.100.1.41)
            if (lower == "2.5.4.20" || lower == "0.9.2342.19200300.100.1.41"
                || lower == "urn:oid:2.5.4.20"
                || lower == "urn:oid:0.9.2342.19200300.100.1.41")
                return "_phone";

            // Mobile, home and other phone numbers are all folded into the single "_phone"
            // placeholder.
            if (lower.EndsWith("/telephonenumber")                        // original check
                || lower.EndsWith("/phone")                               // some formats
                || lower.EndsWith("/mobile")                              // some formats
                || lower.EndsWith("/mobilephone")                         // AD FS
                || lower.EndsWith("/homephone")                           // AD FS
                || lower.EndsWith("/otherphone")                          // AD FS
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/mobilephone"  // SAML1.1
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/homephone"   // SAML1.1
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/otherphone" // SAML1.1
                || lower == "urn:mace:dir:attribute-def:telephonenumber" // eduPerson / MACE Dir
                || lower == "urn:mace:dir:attribute-def:mobile")
                return "_phone";

            // === GROUPS ===
            // OIDs: isMemberOf (1.3.6.1.4.1.5923.1.1.1.7), member (2.5.4.31), AD FS groups
            if (lower == "1.3.6.1.4.1.5923.1.1.1.7"                      // isMemberOf
                || lower == "2.5.4.31"                                    // member
                || lower == "1.2.840.113556.1.2.102"                     // AD FS memberOf OID
                || lower == "urn:oid:1.3.6.1.4.1.5923.1.1.1.7"
                || lower == "urn:oid:2.5.4.31"
                || lower == "urn:oid:1.2.840.113556.1.2.102")
                return "_groups";

            // Entitlement and group-membership URIs both map to "_groups"; there is no separate
            // placeholder for entitlements.
            if (lower.EndsWith("/group")                                   // original check
                || lower.EndsWith("/groups")                              // some formats
                || lower.EndsWith("/memberof")                            // some formats
                || lower.EndsWith("/edupersonentitlement")               // eduPerson
                || lower == "http://schemas.xmlsoap.org/claims/group"    // ADFS 1.0/2.0
                || lower == "http://schemas.microsoft.com/ws/2008/06/identity/claims/groups"      // AD FS
                || lower == "http://schemas.microsoft.com/ws/2008/06/identity/claims/groupsid"   // AD FS
                || lower == "urn:mace:dir:attribute-def:edupersonentitlement" // eduPerson / MACE Dir
                || lower == "urn:mace:dir:attribute-def:ismemberof")    // MACE Dir
                return "_groups";

            // === ROLE ===
            if (lower.EndsWith("/role")                                    // original check
                || lower.EndsWith("/roles")                               // some formats
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/role"             // SAML1.1
                || lower == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role")         // AD FS
                return "_role";

            // === ORGANIZATION ===
            // OIDs: organizationName (2.5.4.10), organizationalUnitName (2.5.4.11),
            //        eduPerson (1.3.6.1.4.1.5923.1.1.1.5)
            if (lower == "2.5.4.10" || lower == "2.5.4.11"                // organizationName
                || lower == "1.3.6.1.4.1.5923.1.1.1.5"                   // eduPerson
                || lower == "urn:oid:2.5.4.10"
                || lower == "urn:oid:2.5.4.11"
                || lower == "urn:oid:1.3.6.1.4.1.5923.1.1.1.5")
                return "_organization";

            // "/o" and "/ou" match any URI whose last segment is exactly "o" or "ou", and both map
            // to the same "_organization" placeholder.
            if (lower.EndsWith("/organization")                              // original check
                || lower.EndsWith("/organizationname")                    // some formats
                || lower.EndsWith("/company")                             // some formats
                || lower.EndsWith("/o")                                   // basic
                || lower.EndsWith("/ou")                                  // basic
                || lower == "http://schemas.xmlsoap.org/claims/company"  // ADFS 1.0/2.0
                || lower == "urn:mace:dir:attribute-def:o"             // MACE Dir
                || lower == "urn:mace:dir:attribute-def:ou")
                return "_organization";

            // === FEDRATED ID / SUBJECT PRINCIPAL ===
            if (lower.EndsWith("/nameidentifier")                          // original check
                || lower.EndsWith("/nameid")                              // some formats
                || lower.EndsWith("/subject")                             // some formats
                || lower == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier") // SAML1.1
                return "_fedid";

            // === ADMIN / PRIVILEGED ROLE ===
            if (lower.EndsWith("/adminrole")                                // original check
                || lower.EndsWith("/isadmin")                             // some formats
                || lower.EndsWith("/administrator"))                     // some formats
                return "_adminrole";

            // No match found
            return null;
        }

        /// <summary>
        /// Maps a friendly name (human-readable short name) to a SyleLio placeholder.
        /// Uses case-insensitive comparison.
        /// </summary>
        private static string MapFriendlyNameToPlaceholder(string name)
        {
            // Friendly names are trimmed, lowercased and compared by exact equality, except for
            // email, which also matches by substring, so "workemailaddress" gives "_email". A
            // friendly name of "nameid" gives "_username" here, while a URI ending in "/nameid"
            // gives "_fedid" in MapOidOrClaimToPlaceholder.
            if (string.IsNullOrEmpty(name))
                return null;

            // Normalize: trim, lowercase for comparison
            string normalized = name.Trim().ToLowerInvariant();

            // === EMAIL ===
            if (normalized == "mail" || normalized == "email" || normalized == "emailaddress"
                || normalized == "e-mail" || normalized == "user.email" || normalized == "useremail"
                || normalized.Contains("emailaddress") || normalized.Contains("e-mail"))
                return "_email";

            // === GIVEN NAME (First Name) ===
            if (normalized == "givenname" || normalized == "firstname" || normalized == "first_name"
                || normalized == "gn" || normalized == "given_name" || normalized == "user.firstname"
                || normalized == "first" || normalized == "fname")
                return "_givenname";

            // === SURNAME (Last Name) ===
            if (normalized == "surname" || normalized == "lastname" || normalized == "last_name"
                || normalized == "sn" || normalized == "familyname" || normalized == "family_name"
                || normalized == "user.lastname" || normalized == "last" || normalized == "lname")
                return "_surname";

            // === DISPLAY NAME / FULL NAME ===
            if (normalized == "displayname" || normalized == "fullname" || normalized == "full_name"
                || normalized == "display_name" || normalized == "cn" || normalized == "commonname"
                || normalized == "common_name" || normalized == "name" || normalized == "user.name"
                || normalized == "user.displayname")
                return "_fullname";

            // === USERNAME ===
            if (normalized == "uid" || normalized == "userid" || normalized == "user_id" || normalized == "username"
                || normalized == "user_name" || normalized == "loginname" || normalized == "login_name"
                || normalized == "login" || normalized == "samaccountname" || normalized == "sam_account_name"
                || normalized == "account" || normalized == "accountname"
                || normalized == "upn" || normalized == "userprincipalname" || normalized == "user_principal_name"
                || normalized == "user.username" || normalized == "user.login"
                || normalized == "edupersonprincipalname" || normalized == "eppn" || normalized == "windowsaccountname"
                || normalized == "nameid")
                return "_username";

            // === PHONE / TELEPHONE NUMBER ===
            if (normalized == "phone" || normalized == "telephone" || normalized == "telephonenumber"
                || normalized == "telephone_number" || normalized == "mobile" || normalized == "mobilephone"
                || normalized == "mobile_phone" || normalized == "cellphone" || normalized == "cell_phone"
                || normalized == "phonenumber" || normalized == "phone_number" || normalized == "user.phone"
                || normalized == "homephone" || normalized == "workphone" || normalized == "officephone")
                return "_phone";

            // === GROUPS ===
            if (normalized == "group" || normalized == "groups" || normalized == "memberof"
                || normalized == "member_of" || normalized == "groupmembership" || normalized == "group_membership"
                || normalized == "user.groups" || normalized == "edupersonentitlement"
                || normalized == "ismemberof" || normalized == "is_member_of")
                return "_groups";

            // The primary-group names give the singular "_group", distinct from "_groups" above.
            if (normalized == "primarygroup" || normalized == "primary_group"
                || normalized == "maingroup")
                return "_group";

            // === ROLE ===
            if (normalized == "role" || normalized == "roles"
                || normalized == "userrole" || normalized == "user_role"
                || normalized == "user.roles" || normalized == "user.role")
                return "_role";

            // The primary-role names give "_ssorole"; the ssorole family just below gives the
            // plural "_ssoroles", and plain role names give "_role".
            if (normalized == "primaryrole" || normalized == "primary_role"
                || normalized == "mainrole")
                return "_ssorole";

            if (normalized == "ssorole" || normalized == "ssoroles"
                || normalized == "sso_role" || normalized == "sso_roles")
                return "_ssoroles";

            // === ORGANIZATION ===
            if (normalized == "organization" || normalized == "organizationname"
                || normalized == "organization_name" || normalized == "org"
                || normalized == "company" || normalized == "companyname"
                || normalized == "company_name" || normalized == "o"
                || normalized == "ou" || normalized == "organizationalunit"
                || normalized == "organizational_unit" || normalized == "department"
                || normalized == "user.organization" || normalized == "user.company"
                || normalized == "tenant" || normalized == "tenantname")
                return "_organization";

            // === FEDRATED ID / SUBJECT PRINCIPAL ===
            if (normalized == "fedid" || normalized == "federatedid" || normalized == "federated_id"
                || normalized == "subject" || normalized == "subjectid" || normalized == "subject_id"
                || normalized == "nameidentifier" || normalized == "name_identifier"
                || normalized == "persistentid" || normalized == "persistent_id"
                || normalized == "transientid" || normalized == "transient_id")
                return "_fedid";

            // === ADMIN / PRIVILEGED ===
            if (normalized == "adminrole" || normalized == "admin_role"
                || normalized == "isadmin" || normalized == "is_admin"
                || normalized == "administrator" || normalized == "isadministrator")
                return "_adminrole";

            // AD group names get their own "_adgroups" placeholder instead of "_groups".
            if (normalized == "adgroups" || normalized == "ad_groups"
                || normalized == "activedirectorygroups" || normalized == "active_directory_groups")
                return "_adgroups";

            // No match found
            return null;
        }

        /// <summary>
        /// Gets the domain name for a partner from the database.
        /// </summary>
        /// <param name="conn">Established database connection</param>
        /// <param name="partnerId">Partner ID</param>
        /// <returns>Domain name string, or empty string if not found</returns>
        public static string GetDomainName(Connection conn, int partnerId)
        {
            // The finally block closes the given connection on every path, including success, so
            // the caller cannot keep using it afterwards. A found partner's DomainName is returned
            // as stored, which may be null; an empty string means the partner was missing or the
            // lookup threw.
            string domain = string.Empty;

            try
            {
                InterfacePartner x = new InterfacePartner();
                TablePartner partner = x.GetPartner(conn, partnerId);
                if (partner != null)
                {
                    return partner.DomainName;
                }
            }
            catch { /* Swallow - caller just gets empty string */ }
            finally
            {
                conn.CloseConnection();
            }

            return domain;
        }

        /// <summary>
        /// Gets the domain name for a partner.  Opens a new database connection.
        /// </summary>
        /// <param name="partnerId">Partner ID</param>
        /// <returns>Domain name string, or empty string if not found</returns>
        public static string GetDomainName(int partnerId)
        {
            // Opens a fresh connection for a single lookup. If Connect returns false, the empty
            // string is returned without any query. The finally block closes and disposes the
            // connection, after the inner overload has already closed it on the success path.
            string domain = string.Empty;

            Connection conn = new Connection();
            try
            {
                if (conn.Connect(false))
                {
                    conn.OpenConnection();
                    return GetDomainName(conn, partnerId);
                }
            }
            catch { /* Swallow - caller just gets empty string */ }
            finally
            {
                conn.CloseConnection();
                conn.Dispose();
            }

            return domain;
        }

        /// <summary>
        /// Builds a self signed certificate suitable for use by a server.
        /// The certificate is exported as PKCS#12 with its private key, protected with the given password.
        /// </summary>
        /// <param name="org">The organization to appear in the "O" name of the organization</param>
        /// <param name="commonName">The domain of the service to see in the certificate</param>
        /// <param name="alternativeSubject">A domain to apply to the cert as an alternate value - good for SNI multi-domain scenarios</param>
        /// <param name="password">The password protecting the exported PFX.</param>
        /// <param name="validYears">How many years the certificate should be valid.</param>
        /// <param name="trace">Collected trace of this process for logging or debugging</param>
        /// <returns></returns>
        public static byte[] BuildSelfSignedServerSaml2Pfx(string org, string commonName, string alternativeSubject, string password, int validYears, out string trace)
        {
            // A non-empty alternative name becomes a one-item list; otherwise the list stays null
            // and no SAN extension is added. The common name doubles as the friendly name.
            List<string> alternativeSubjectList = null;
            if (!string.IsNullOrEmpty(alternativeSubject))
                alternativeSubjectList = new List<string>() { alternativeSubject };

            return BuildSelfSignedServerSaml2Pfx(org, commonName, commonName, alternativeSubjectList, password, validYears,
                out trace);
        }
        
        
        public static byte[] BuildSelfSignedServerSaml2Pfx(string org, string commonName, string friendlyName, List<string> alternativeSubjectList, string password, int validYears, out string trace)
        {
            // Each step appends a token ending in "-" to trace, so after a failure the last token
            // shows how far the build got, followed by the exception message.
            trace = "start-";
            try
            {
                trace += "org=" + org + " cn=" + commonName + "-";

                StringBuilder distinguishedName = new StringBuilder();
                // Builds the subject as "O=..., CN=...": org "Acme" with common name "d1" gives
                // "O=Acme, CN=d1". Empty values are replaced by the literal text "Org" and
                // "commonName".
                distinguishedName.Append(!string.IsNullOrEmpty(org) ? "O=" + org : "O=Org");
                distinguishedName.Append(!string.IsNullOrEmpty(commonName)? ", CN=" + commonName : ", CN=commonName");
                X500DistinguishedName dn = new X500DistinguishedName(distinguishedName.ToString());
                trace += "dn=" + dn.Name + "-";

                //Generate new crypto container so that default isn't trampled on.
                CspParameters cspParams = new CspParameters(24, "Microsoft Enhanced RSA and AES Cryptographic Provider",
                    Guid.NewGuid().ToString())
                {
                    Flags = CspProviderFlags.UseMachineKeyStore //Create the key container in the machine key store
                };

                // The key is created in a new container named by a fresh GUID in the machine key
                // store, so concurrent calls never share a key. Because PersistKeyInCsp is false,
                // the container is removed when the provider is disposed at the end of the using
                // block, after Export has already copied the private key into the PFX.
                using (RSA rsaKeyProvider = new RSACryptoServiceProvider(2048, cspParams))
                {
                    ((RSACryptoServiceProvider)rsaKeyProvider).PersistKeyInCsp = false;
                    trace += $"pk.keysize={rsaKeyProvider.KeySize}-";
                    //Provide the private key, subject name and hash algorithm to the X509 certificate request.
                    CertificateRequest request = new CertificateRequest(dn, rsaKeyProvider,
                        HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);
                    trace += $"request.Hash={request.HashAlgorithm}-";

                    // The key-usage extension is non-critical and allows signing and both kinds of
                    // encipherment, so one certificate can serve as both a signing and an
                    // encryption key.
                    request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DigitalSignature, false));
                    trace += $"request.CertificateExtensions.Cout={request.CertificateExtensions.Count}-";

                    if (alternativeSubjectList != null)
                    {
                        var sanBuilder = new SubjectAlternativeNameBuilder();
                        foreach (string dns in alternativeSubjectList)
                        {
                            // Each entry is added as a DNS name; AddDnsName rejects a null or
                            // empty entry by throwing, which the outer catch turns into a null
                            // result.
                            sanBuilder.AddDnsName(dns);
                        }
                        request.CertificateExtensions.Add(sanBuilder.Build());
                    }

                    // Validity starts at the current UTC time and ends validYears later. A
                    // negative validYears puts the end before the start, so CreateSelfSigned
                    // throws, and the catch returns null with the message in trace.
                    DateTimeOffset certificateBeginDate = DateTimeOffset.UtcNow;
                    DateTimeOffset certificateEndDate = certificateBeginDate.AddYears(validYears);

                    trace += $"request.CreateSelfSigned()-";
                    X509Certificate2 certificate = request.CreateSelfSigned(certificateBeginDate, certificateEndDate);
                    // An empty friendlyName falls back to the common name.
                    certificate.FriendlyName = string.IsNullOrEmpty(friendlyName) ? commonName : friendlyName;

                    //Exports x.509 certificate as PKCS#12 with private key but protected with a crypto password
                    trace += $"request.Export()-";
                    // The PFX contains the certificate and its private key, encrypted with the
                    // given password.
                    return certificate.Export(X509ContentType.Pfx, password);
                }
            }
            catch (Exception e)
            {
                // Every failure ends here, so callers detect it by a null return and read the
                // cause from trace, not from an exception.
                trace += "Exception=" + e.Message;
            }

            return null;
        }
    }
}
