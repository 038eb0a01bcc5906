using System;
using System.IO;
using System.Linq;
using ElnoLia.TwilioServer;
using Xunit;

namespace ElnoLiaTwilioServer.Tests
{
    // Runs against stubs/TwilioStandIn, started beforehand (stubs/TwilioStandIn/run.sh); TWILIO_STANDIN_URL and
    // TWILIO_STANDIN_ACCOUNTS (SID:TOKEN) point at it and default to its own defaults.
    public class TwilioRestClientTests
    {
        static readonly string[] Account = (Environment.GetEnvironmentVariable("TWILIO_STANDIN_ACCOUNTS")
            ?? "AC0123456789abcdef0123456789abcdef:standin-auth-token").Split(',')[0].Split(':');

        static TwilioRestClient Client(string token = null) => new TwilioRestClient(Account[0], token ?? Account[1])
        {
            ApiBaseUrl = Environment.GetEnvironmentVariable("TWILIO_STANDIN_URL") ?? "http://127.0.0.1:18470"
        };

        static readonly Random Numbers = new Random();

        static string NewNumber() => "+1555" + Numbers.Next(1000000, 9999999);

        static string TwimlFile(string twiml)
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "call.xml"), twiml);
            return new Uri(Path.Combine(dir, "call.xml")).AbsoluteUri;
        }

        [Fact]
        public void SendsSmsThenListsItByRecipientAndDateRangeAndGetsIt()
        {
            var client = Client();
            var to = NewNumber();
            var sent = client.SendSMS("5555550101", to, "Your code is 123456", null);

            var list = client.GetSMSMessages(new SMSMessageFilter
            {
                To = to,
                MessageDateStart = DateTime.UtcNow.AddDays(-1), MessageDateStartOperator = LogicalOperator.EqualityOperator.GreaterOrEqual,
                MessageDateEnd = DateTime.UtcNow.AddDays(1), MessageDateEndOperator = LogicalOperator.EqualityOperator.LessOrEqual
            });
            Assert.Equal(sent.Sid, Assert.Single(list).Sid);
            Assert.Equal(1, list.ItemCount);
            Assert.Equal("Your code is 123456", client.GetSMSMessageForSid(sent.Sid).Body);
            // Both bounds of a range reach the server, so a range that ends yesterday leaves today's message out.
            Assert.Empty(client.GetSMSMessages(new SMSMessageFilter
            {
                To = to,
                MessageDateStart = DateTime.UtcNow.AddDays(-2), MessageDateStartOperator = LogicalOperator.EqualityOperator.GreaterOrEqual,
                MessageDateEnd = DateTime.UtcNow.AddDays(-1), MessageDateEndOperator = LogicalOperator.EqualityOperator.LessOrEqual
            }));
        }

        [Fact]
        public void PlacesCallThenListsItByCalledAndStatusAndGetsIt()
        {
            var client = Client();
            var called = NewNumber();
            var call = client.PlaceCall("5555550103", called, TwimlFile("<Response><Say>Hello</Say><Pause length=\"2\"/></Response>"));

            var list = client.GetPhoneCalls(new PhoneCallFilter { Called = called, Status = 4, CallStartTimeStart = DateTime.UtcNow.AddDays(-1), CallStartDateStartOperator = LogicalOperator.EqualityOperator.GreaterThan });
            Assert.Equal(call.Sid, Assert.Single(list).Sid);
            var got = client.GetPhoneCall(call.Sid);
            Assert.Equal(called, got.Called);
            Assert.Equal(2, got.Duration);
        }

        [Fact]
        public void CallRecordingIsListedByCallThenDeleted()
        {
            var client = Client();
            var call = client.PlaceCall("5555550103", NewNumber(), TwimlFile("<Response><Record timeout=\"3\"/></Response>"));
            var filter = new RecordingFilter { CallSid = call.Sid, DateCreatedStart = DateTime.UtcNow.AddDays(-1), DateCreatedStartOperator = LogicalOperator.EqualityOperator.GreaterOrEqual };

            var recording = Assert.Single(client.GetRecordings(filter));
            Assert.Equal(3, client.GetRecordingForSid(recording.Sid).Duration);
            Assert.True(client.DeleteRecordingForSid(recording.Sid));
            Assert.Empty(client.GetRecordings(filter));
        }

        [Fact]
        public void UnreachableCallUrlLeavesAnErrorNotification()
        {
            var client = Client();
            var call = client.PlaceCall("5555550103", NewNumber(), "http://127.0.0.1:1/Listener.aspx");

            var notification = client.GetNotifications(new NotificationFilter { Log = 0, MessageDateStart = DateTime.UtcNow.AddDays(-1), MessageDateStartOperator = LogicalOperator.EqualityOperator.GreaterOrEqual })
                .Single(n => n.CallSid == call.Sid);
            Assert.Equal(11200, client.GetNotificationForSid(notification.Sid).ErrorCode);
            Assert.Contains(client.GetNotifications(new NotificationFilter { MessageDateStart = DateTime.UtcNow.AddDays(-1), MessageDateEnd = DateTime.UtcNow.AddDays(1) }),
                n => n.Sid == notification.Sid);
        }

        [Fact]
        public void SetsAccountFriendlyNameAndReadsItBack()
        {
            var client = Client();
            var name = "Partner " + NewNumber();
            Assert.Equal(name, client.SetAccountFriendlyName(name).FriendlyName);
            var account = client.GetAccount();
            Assert.Equal(name, account.FriendlyName);
            Assert.Equal(AccountStatusCodes.Active, account.StatusCode);
        }

        [Fact]
        public void AddsCallerIdThenListsItByNumber()
        {
            var client = Client();
            var number = NewNumber();
            var added = client.AddCallerId(new OutgoingCallerId { PhoneNumber = number, FriendlyName = "Front desk" });

            var listed = Assert.Single(client.GetOutgoingCallerIds(new OutgoingCallerId { PhoneNumber = number }));
            Assert.Equal(added.Sid, listed.Sid);
            Assert.Equal("Front desk", listed.FriendlyName);
        }

        [Fact]
        public void WrongTokenIsRefusedAsNotAuthorized()
        {
            var e = Assert.Throws<ServiceException>(() => Client("wrong-token").GetAccount());
            Assert.Equal(ServiceError.NotAuthorized, e.ServiceError);
        }
    }
}
