/*
 * Sends one FcmMessage through the FCM HTTP API. Send wraps the message in an FcmRequest and
 * fetches a fresh access token from GetFcmAccessTokenAsync on every call. It then posts the JSON
 * to the project's messages:send endpoint and turns the reply into either an FcmErrorResponse or
 * the echoed FcmMessage.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Newtonsoft.Json;
using ElsaRix.JSON;

namespace ElsaRix.JsonObject.Push.FCM
{
    public static class FcmSend
    {
        public static async Task<IFcmResponse> Send(FcmMessage message, string project)
        {
            // FcmRequest throws ArgumentNullException here if message is null, before any network
            // call is made.
            var request = new FcmRequest(message).ToJson(Formatting.Indented);
            var requestContent = new StringContent(request, System.Text.Encoding.UTF8, "application/json");

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", await GetFcmAccessTokenAsync());

            var url = "https://fcm.googleapis.com/v1/projects/" + project + "/messages:send";
            using var response = await client.PostAsync(new Uri(url), requestContent);
            string responseJson = await response.Content.ReadAsStringAsync();

            // Only status 200 counts as success; any other code, even another 2xx, is parsed as an
            // error, so callers test the returned type.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                return FcmErrorResponse.FromJson(responseJson);
            return FcmMessage.FromJson(responseJson);
        }
        
        internal static async Task<string> GetFcmAccessTokenAsync()
        {
            const string jsonCredentials = "{\"type\": \"service_account\",\"project_id\": \"<PROJECT_ID>\",\"private_key_id\": \"<PRIVATE_KEY_ID>\",\"private_key\": \"<PRIVATE_KEY>\",\"client_email\": \"<CLIENT_EMAIL>\",\"client_id\": \"\",\"auth_uri\": \"https://accounts.google.com/o/oauth2/auth\",\"token_uri\": \"https://oauth2.googleapis.com/token\",\"auth_provider_x509_cert_url\": \"https://www.googleapis.com/oauth2/v1/certs\",\"client_x509_cert_url\": \"<CLIENT_X509_CERT_URL>\"}";
            string[] scopes = { "https://www.googleapis.com/auth/firebase.messaging" };
            // Parses the embedded service-account JSON, scopes it to Firebase messaging and asks
            // the underlying credential for a bearer token. A new credential is built on each
            // call.
            return await ((ITokenAccess)GoogleCredential.FromJson(jsonCredentials)
                .CreateScoped(scopes)
                .UnderlyingCredential)
                .GetAccessTokenForRequestAsync();
        }
    }
}
