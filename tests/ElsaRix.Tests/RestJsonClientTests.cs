using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ElsaRix.JsonObject.Push.FIDO.V2;
using ElsaRix.RestClient;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElsaRix.Tests
{
    // Runs against stubs/ApiServerStandIn (test.sh starts it), found at APISERVER_STANDIN_URL; the api key is the one
    // the stand-in is given (STANDIN_API_KEY_ID, STANDIN_API_KEY).
    public class RestJsonClientTests
    {
        private static readonly string BaseUrl = Environment.GetEnvironmentVariable("APISERVER_STANDIN_URL") ?? "http://127.0.0.1:15080/";
        private static readonly string KeyId = Environment.GetEnvironmentVariable("STANDIN_API_KEY_ID") ?? "standin-key-id";
        private static readonly string Key = Environment.GetEnvironmentVariable("STANDIN_API_KEY") ?? "StandIn#Key1";
        private const string OptionsPath = "api/fido/v2/assertion/options";

        private static AssertionOptionsRequest Request => new AssertionOptionsRequest { FidoType = "Fido2Push" };

        private static JToken Received(string authorization)
        {
            using (var web = new WebClient())
                return JArray.Parse(web.DownloadString(BaseUrl + "received")).Last(r => (string)r["authorization"] == authorization);
        }

        [Fact]
        public async Task ApiServerRequestSendsBearerTokenAndReadsOptions()
        {
            var token = Guid.NewGuid().ToString("N");
            var options = await RestJsonClient.SendApiServerRequest<AssertionOptionsRequest, AssertionOptionsResponse>(
                BaseUrl + OptionsPath, Request, token);

            Assert.Equal(32, options.Challenge.Data.Length);
            Assert.Equal("public-key", Assert.Single(options.AllowCredentials).PublicKeyCredentialType);
            Assert.Equal("Fido2Push", (string)Received("Bearer " + token)["request"]["FidoType"]);
        }

        [Fact]
        public async Task LegacyMfaServerRequestSendsBasicApiKey()
        {
            var options = await RestJsonClient.SendLegacyMfaServerRequest<AssertionOptionsRequest, AssertionOptionsResponse>(
                BaseUrl + OptionsPath, Request, KeyId, Key);

            Assert.NotNull(options.Challenge);
            var basic = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(KeyId + ":" + Key));
            Assert.Equal(KeyId, (string)Received(basic)["user"]);
        }

        [Fact]
        public async Task RefusedRequestGivesEmptyOptionsAndUnreachableServerNull()
        {
            // The client reads the body whatever the status, so a refusal comes back as options without a challenge.
            var refused = await RestJsonClient.SendLegacyMfaServerRequest<AssertionOptionsRequest, AssertionOptionsResponse>(
                BaseUrl + OptionsPath, Request, KeyId, Key + "x");
            Assert.Null(refused.Challenge);
            Assert.Null(refused.AllowCredentials);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Null(await RestJsonClient.SendApiServerRequest<AssertionOptionsRequest, AssertionOptionsResponse>(
                $"http://127.0.0.1:{closedPort}/{OptionsPath}", Request, "token"));
        }
    }
}
