using System;
using DalveVan.Authentication;
using DalveVan.Enums;
using DalveVan.Saml2Util;
using DalveVan.Utility;
using Xunit;

namespace DalveVan.Tests
{
    public class SamlTests
    {
        private const string Metadata =
            "<md:EntityDescriptor xmlns:md=\"urn:oasis:names:tc:SAML:2.0:metadata\" xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\" entityID=\"https://sp.example/saml\">" +
            "<md:SPSSODescriptor AuthnRequestsSigned=\"true\" protocolSupportEnumeration=\"urn:oasis:names:tc:SAML:2.0:protocol\">" +
            "<md:KeyDescriptor use=\"signing\"><ds:KeyInfo><ds:X509Data><ds:X509Certificate> MIIsign </ds:X509Certificate></ds:X509Data></ds:KeyInfo></md:KeyDescriptor>" +
            "<md:KeyDescriptor><ds:KeyInfo><ds:X509Data><ds:X509Certificate>MIIboth</ds:X509Certificate></ds:X509Data></ds:KeyInfo></md:KeyDescriptor>" +
            "<md:SingleLogoutService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect\" Location=\"https://sp.example/slo-r\"/>" +
            "<md:SingleLogoutService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST\" Location=\"https://sp.example/slo-p\" ResponseLocation=\"https://sp.example/slo-resp\"/>" +
            "<md:NameIDFormat>urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress</md:NameIDFormat>" +
            "<md:AssertionConsumerService index=\"0\" Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect\" Location=\"https://sp.example/acs-r\"/>" +
            "<md:AssertionConsumerService index=\"1\" isDefault=\"true\" Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST\" Location=\"https://sp.example/acs\"/>" +
            "<md:AttributeConsumingService index=\"0\"><md:ServiceName xml:lang=\"en\">Sample SP</md:ServiceName>" +
            "<md:RequestedAttribute Name=\"urn:oid:0.9.2342.19200300.100.1.3\" FriendlyName=\"mail\" isRequired=\"true\"/></md:AttributeConsumingService>" +
            "</md:SPSSODescriptor>" +
            "<md:Organization><md:OrganizationName xml:lang=\"en\">Sample</md:OrganizationName><md:OrganizationDisplayName xml:lang=\"en\">Sample Inc</md:OrganizationDisplayName>" +
            "<md:OrganizationURL xml:lang=\"en\">https://sp.example/</md:OrganizationURL></md:Organization>" +
            "<md:ContactPerson contactType=\"support\"><md:GivenName>Sue</md:GivenName></md:ContactPerson>" +
            "<md:ContactPerson contactType=\"technical\"><md:SurName>Tech</md:SurName><md:EmailAddress>mailto:tech@sp.example</md:EmailAddress></md:ContactPerson>" +
            "</md:EntityDescriptor>";

        [Fact]
        public void AuthContextFollowsTheCapturedFactors()
        {
            var amr = SamlAuthContextMapper.ResolveAmr(new[] { " PWD", "otp", "pwd", "" });
            Assert.Equal(new[] { "pwd", "otp", "mfa" }, amr);
            Assert.Equal(AuthMethodReference.AcrMultiFactor, SamlAuthContextMapper.ResolveAcr(amr));

            var none = SamlAuthContextMapper.ResolveAmr(null);
            Assert.Equal(new[] { "pwd" }, none);
            Assert.Equal(AuthMethodReference.AcrPassword, SamlAuthContextMapper.ResolveAcr(none));
            Assert.Equal(AuthMethodReference.AcrMultiFactor, SamlAuthContextMapper.ResolveAcr(new[] { "otp", "mfa" }));
        }

        [Fact]
        public void ChannelAmrComesFromPushMethodBeforeDeviceType()
        {
            Assert.Equal("sms", SamlAuthContextMapper.ResolveChannelAmr(DeviceTypesEnum.CellPhoneSMS, null, null));
            Assert.Equal("tel", SamlAuthContextMapper.ResolveChannelAmr(DeviceTypesEnum.CellPhoneSMS, null, SendPushMessageDeliveryMethod.PushVoice));
            Assert.Equal("hwk", SamlAuthContextMapper.ResolveChannelAmr(DeviceTypesEnum.CellPhoneVoice, null, SendPushMessageDeliveryMethod.PushPasskeyExpected));
            Assert.Equal("hwk", SamlAuthContextMapper.ResolveChannelAmr(DeviceTypesEnum.FIDO, null, null));
        }

        [Fact]
        public void NameIdsArePersistentPerServiceProviderOrTransient()
        {
            var id = SamlNameIdGenerator.GeneratePersistentNameId(3, 42, "https://sp.example/saml");
            Assert.Equal(43, id.Length);
            Assert.DoesNotContain("+", id);
            Assert.DoesNotContain("/", id);
            Assert.Equal(id, SamlNameIdGenerator.GeneratePersistentNameId(3, 42, "https://sp.example/saml"));
            Assert.NotEqual(id, SamlNameIdGenerator.GeneratePersistentNameId(3, 42, "https://other.example/saml"));
            Assert.Throws<ArgumentNullException>(() => SamlNameIdGenerator.GeneratePersistentNameId(3, 42, ""));

            Assert.Equal("_transient_abc", SamlNameIdGenerator.GenerateTransientNameIdFromSession("_session_abc"));
            Assert.Equal(SamlNameIdGenerator.GenerateTransientNameIdFromSession("s1"), SamlNameIdGenerator.GenerateTransientNameIdFromSession("s1"));
            Assert.Equal(33, SamlNameIdGenerator.GenerateTransientNameIdFromSession("s1").Length);
        }

        [Fact]
        public void ServiceProviderMetadataIsRead()
        {
            var sp = Helper.GetStructuredServiceProviderMetadata(Metadata);
            Assert.Equal("https://sp.example/saml", sp.EntityID);
            Assert.Equal("Sample SP", sp.ServiceName);
            Assert.Equal("https://sp.example/acs", sp.AssertionConsumingService);
            Assert.Equal(1, sp.AssertionConsumerServices[1].Index);
            Assert.Equal("https://sp.example/slo-p", sp.SingleLogoutServiceURL);
            Assert.Equal("https://sp.example/slo-resp", sp.SingleLogoutServices[1].ResponseLocation);
            Assert.Equal(new[] { "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress" }, sp.NameIDFormats);
            Assert.Equal(new[] { "MIIsign", "MIIboth" }, sp.SigningCertificates);
            Assert.Equal(new[] { "MIIboth" }, sp.EncryptionCertificates);
            Assert.Equal("MIIsign", sp.Certificate);
            Assert.True(sp.AuthnRequestsSigned);
            Assert.False(sp.WantAssertionsSigned);
            Assert.True(sp.Attributes[0].Required);
            Assert.Equal("mail", sp.Attributes[0].FriendlyName);
            Assert.Equal("Sample Inc", sp.OrganizationDisplayName);
            Assert.Equal("https://sp.example/", sp.OrganizationURL);
            Assert.Equal("Tech", sp.ContactName);
            Assert.Equal("tech@sp.example", sp.ContactEmail);
        }

        [Fact]
        public void MetadataWithoutSpDescriptorFallsBackToEntityId()
        {
            var sp = Helper.GetStructuredServiceProviderMetadata(
                "<EntityDescriptor xmlns=\"urn:oasis:names:tc:SAML:2.0:metadata\" entityID=\"urn:sp:bare\"/>");
            Assert.Equal("urn:sp:bare", sp.ServiceName);
            Assert.Equal("not provided - contact service provider documentation", sp.AssertionConsumingService);
            Assert.Empty(sp.SigningCertificates);
            Assert.Null(sp.OrganizationName);
        }
    }
}
