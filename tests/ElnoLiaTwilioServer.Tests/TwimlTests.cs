using System.Linq;
using System.Web;
using System.Xml.Linq;
using ElnoLia.TwilioServer;
using Xunit;

namespace ElnoLiaTwilioServer.Tests
{
    public class TwimlTests
    {
        [Fact]
        public void VoiceResponseRendersEachVerbWithItsAttributes()
        {
            var response = new Response();
            response.AddSay("Your code is 1 2 3");
            response.AddPause(2);
            response.AddPlay("http://localhost/tone.mp3", new PlayLoop(3));
            response.AddGather(new GatherNumDigits(4), new GatherAction("http://localhost/digits?a=1&b=2"));
            response.AddRedirect("http://localhost/next", new RedirectMethod(HttpMethod.Get));
            response.Render();

            var root = XDocument.Parse(response.Xml).Root;
            Assert.Equal("Response", root.Name.LocalName);
            Assert.Equal(Common.ApiVersion, (string)root.Attribute("version"));
            var verbs = root.Elements().ToList();
            Assert.Equal(new[] { "Say", "Pause", "Play", "Gather", "Redirect" }, verbs.Select(v => v.Name.LocalName));
            Assert.Equal("Your code is 1 2 3", verbs[0].Value);
            Assert.Equal("2", (string)verbs[1].Attribute("length"));
            Assert.Equal("3", (string)verbs[2].Attribute("loop"));
            Assert.Equal("http://localhost/tone.mp3", verbs[2].Value);
            Assert.Equal("4", (string)verbs[3].Attribute("numDigits"));
            Assert.Equal("http://localhost/digits?a=1&b=2", (string)verbs[3].Attribute("action"));
            Assert.Equal("GET", (string)verbs[4].Attribute("method"));
            Assert.Equal("http://localhost/next", verbs[4].Value);
        }

        [Fact]
        public void SmsResponseAllowsOnlySmsAndRedirect()
        {
            var response = new Response(true);
            response.AddSms("Reply", new SmsTo("+15550001111"));
            var ex = Assert.Throws<TwilioException>(() => response.AddSay("no"));
            Assert.Contains("Say is not allowed within Response", ex.Message);
        }

        [Fact]
        public void AttributeValuesOutsideTheirRangeAreRefused()
        {
            Assert.Throws<TwilioException>(() => new PauseLength(61));
            Assert.Throws<TwilioException>(() => new Response().AddPause(0));
            Assert.Throws<TwilioException>(() => new PlayLoop(Common.MaxPlayLoop + 1));
            Assert.Throws<TwilioException>(() => new GatherNumDigits(0));
        }

        [Fact]
        public void InboundSmsIsLoadedFromTheQueryString()
        {
            var request = new HttpRequest("", "http://localhost/sms", "SmsSid=SM123&SmsMessageSid=SM123&AccountSid=AC1&From=%2B15551234567&To=%2B15557654321&Body=STOP&FromCity=Austin");
            var values = SmsRequestValues.Load(request);
            Assert.Equal(("SM123", "SM123"), (values.SmsSid, values.SmsMessageSid));
            Assert.Equal("AC1", values.AccountSid);
            Assert.Equal("+15551234567", values.From);
            Assert.Equal("+15557654321", values.To);
            Assert.Equal("STOP", values.Body);
            Assert.Equal("Austin", values.FromCity);
            Assert.Null(values.ToZip);
        }
    }
}
