using System.Collections.Generic;
using DalveVan.Database;
using DalveVan.Services.Notification;
using DalveVan.Services.Notification.Models;
using PelreZa.Services.Notification;
using Xunit;

namespace DalveVan.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void TemplateIsRenderedWithTheUsersTenantsAndOtpPlaceholders()
        {
            var values = new PlaceholderBuilder
            {
                User = new TablePartnerUser { FirstName = "Ann", LastName = "Lee", LoginName = "ann" },
                Tenant = new TablePartner { PartnerName = "Acme", DomainName = "acme.example" },
                Otp = "123456"
            }.ToDictionary();
            var service = new NotificationTemplateService();
            var body = service.RenderTemplate(new NotificationTemplate { Body = "Hi {{user.fullName}} of %TENANT.NAME%: <otp/><crlf/>{{missing}}" }, values);
            Assert.Equal("Hi Ann Lee of Acme: 123456\n{{missing}}", body);
            Assert.Equal("acme.example code", service.RenderSubject("{{tenant.domain}} code", values));
        }

        [Fact]
        public void RenderingLeavesTextAloneWithoutPlaceholdersAndKeepsCallersCrlf()
        {
            var service = new NotificationTemplateService();
            Assert.Equal("", service.RenderTemplate(new NotificationTemplate(), new Dictionary<string, string> { ["a"] = "1" }));
            Assert.Equal("{{a}}", service.RenderSubject("{{a}}", new Dictionary<string, string>()));
            Assert.Equal("1\r\n", service.RenderSubject("{{A}}{{crlf}}", new Dictionary<string, string> { ["a"] = "1", ["crlf"] = "\r\n" }));
        }
    }
}
