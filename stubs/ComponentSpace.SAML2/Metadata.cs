// Stand-in for ComponentSpace SAML2, which no package registry serves. It holds only the metadata
// members 005 calls (Saml2Util.Helper): it reads a SAML 2.0 EntityDescriptor element
// (urn:oasis:names:tc:SAML:2.0:metadata) into objects - entity ID, SP SSO descriptors with their
// endpoints, NameID formats, key descriptors, requested attributes, and the organization.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ComponentSpace.SAML2.Metadata
{
    internal static class Md
    {
        public const string Ns = "urn:oasis:names:tc:SAML:2.0:metadata";
        public const string DsNs = "http://www.w3.org/2000/09/xmldsig#";

        public static IEnumerable<XmlElement> Children(XmlElement e, string name, string ns = Ns) =>
            e.ChildNodes.OfType<XmlElement>().Where(c => c.LocalName == name && c.NamespaceURI == ns);

        public static string Attr(XmlElement e, string name) => e.HasAttribute(name) ? e.GetAttribute(name) : null;

        public static bool Bool(XmlElement e, string name) => e.HasAttribute(name) && XmlConvert.ToBoolean(e.GetAttribute(name));

        public static IList<LocalizedName> Names(XmlElement e, string name) =>
            Children(e, name).Select(c => new LocalizedName { Name = c.InnerText.Trim(), Language = c.GetAttribute("xml:lang") }).ToList();
    }

    public class EntityIDType
    {
        public string URI { get; set; }
    }

    public class LocalizedName
    {
        public string Name { get; set; }
        public string Language { get; set; }
    }

    public class LocalizedURI
    {
        public string URI { get; set; }
        public string Language { get; set; }

        public override string ToString() => URI;
    }

    public class EndpointType
    {
        public string Binding { get; set; }
        public string Location { get; set; }
        public string ResponseLocation { get; set; }

        internal EndpointType(XmlElement e)
        {
            Binding = Md.Attr(e, "Binding");
            Location = Md.Attr(e, "Location");
            ResponseLocation = Md.Attr(e, "ResponseLocation");
        }
    }

    public class IndexedEndpointType : EndpointType
    {
        public int Index { get; set; }
        public bool IsDefault { get; set; }

        internal IndexedEndpointType(XmlElement e) : base(e)
        {
            Index = e.HasAttribute("index") ? XmlConvert.ToInt32(e.GetAttribute("index")) : 0;
            IsDefault = Md.Bool(e, "isDefault");
        }
    }

    public class KeyDescriptor
    {
        public string Use { get; set; }
        public XmlElement KeyInfo { get; set; }

        internal KeyDescriptor(XmlElement e)
        {
            Use = Md.Attr(e, "use");
            KeyInfo = Md.Children(e, "KeyInfo", Md.DsNs).FirstOrDefault();
        }
    }

    public class RequestedAttribute
    {
        public string Name { get; set; }
        public string NameFormat { get; set; }
        public string FriendlyName { get; set; }
        public bool IsRequired { get; set; }

        internal RequestedAttribute(XmlElement e)
        {
            Name = Md.Attr(e, "Name");
            NameFormat = Md.Attr(e, "NameFormat");
            FriendlyName = Md.Attr(e, "FriendlyName");
            IsRequired = Md.Bool(e, "isRequired");
        }
    }

    public class AttributeConsumingService
    {
        public IList<LocalizedName> ServiceNames { get; }
        public IList<RequestedAttribute> RequestedAttributes { get; }

        internal AttributeConsumingService(XmlElement e)
        {
            ServiceNames = Md.Names(e, "ServiceName");
            RequestedAttributes = Md.Children(e, "RequestedAttribute").Select(c => new RequestedAttribute(c)).ToList();
        }
    }

    public class SPSSODescriptor
    {
        public IList<KeyDescriptor> KeyDescriptors { get; }
        public IList<EndpointType> SingleLogoutServices { get; }
        public IList<string> NameIDFormats { get; }
        public IList<IndexedEndpointType> AssertionConsumerServices { get; }
        public IList<AttributeConsumingService> AttributeConsumingServices { get; }
        public bool AuthnRequestsSigned { get; set; }
        public bool WantAssertionsSigned { get; set; }

        internal SPSSODescriptor(XmlElement e)
        {
            KeyDescriptors = Md.Children(e, "KeyDescriptor").Select(c => new KeyDescriptor(c)).ToList();
            SingleLogoutServices = Md.Children(e, "SingleLogoutService").Select(c => new EndpointType(c)).ToList();
            NameIDFormats = Md.Children(e, "NameIDFormat").Select(c => c.InnerText.Trim()).ToList();
            AssertionConsumerServices = Md.Children(e, "AssertionConsumerService").Select(c => new IndexedEndpointType(c)).ToList();
            AttributeConsumingServices = Md.Children(e, "AttributeConsumingService").Select(c => new AttributeConsumingService(c)).ToList();
            AuthnRequestsSigned = Md.Bool(e, "AuthnRequestsSigned");
            WantAssertionsSigned = Md.Bool(e, "WantAssertionsSigned");
        }
    }

    public class Organization
    {
        public IList<LocalizedName> OrganizationNames { get; }
        public IList<LocalizedName> OrganizationDisplayNames { get; }
        public IList<LocalizedURI> OrganizationURLs { get; }

        internal Organization(XmlElement e)
        {
            OrganizationNames = Md.Names(e, "OrganizationName");
            OrganizationDisplayNames = Md.Names(e, "OrganizationDisplayName");
            OrganizationURLs = Md.Names(e, "OrganizationURL").Select(n => new LocalizedURI { URI = n.Name, Language = n.Language }).ToList();
        }
    }

    public class EntityDescriptor
    {
        public EntityIDType EntityID { get; set; }
        public IList<SPSSODescriptor> SPSSODescriptors { get; }
        public Organization Organization { get; set; }

        /// <summary>Reads an md:EntityDescriptor element; another element is refused.</summary>
        public EntityDescriptor(XmlElement element)
        {
            if (element == null || element.LocalName != "EntityDescriptor" || element.NamespaceURI != Md.Ns)
                throw new ArgumentException("The XML is not a SAML 2.0 metadata EntityDescriptor.", nameof(element));
            string id = Md.Attr(element, "entityID");
            EntityID = id == null ? null : new EntityIDType { URI = id };
            SPSSODescriptors = Md.Children(element, "SPSSODescriptor").Select(c => new SPSSODescriptor(c)).ToList();
            XmlElement org = Md.Children(element, "Organization").FirstOrDefault();
            Organization = org == null ? null : new Organization(org);
        }
    }
}
