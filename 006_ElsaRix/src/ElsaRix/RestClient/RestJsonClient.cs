/*
 * Posts a JSON-serialized request object to an endpoint and parses the response body back into a
 * typed JSON object, using either Bearer-token or Basic key authentication. Both methods create a
 * new HttpClient for each call, send the body as compact UTF-8 JSON, and never throw: any
 * exception is written to Trace and the result is null. The HTTP status code is not checked, so an
 * error body is also passed to FromJson.
 */
using Newtonsoft.Json;
using ElsaRix.JSON;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ElsaRix.RestClient
{
    public class RestJsonClient
    {
        public static async Task<JsonResponseT> SendApiServerRequest<JsonRequestT, JsonResponseT>(
            string endpointUrl, JsonRequestT requestIn, string sessionToken = null) 
            where JsonRequestT : JsonObject<JsonRequestT>
            where JsonResponseT : JsonObject<JsonResponseT>
        {
            // Connect to the server now.
            try
            {
                // The client is disposed when the call finishes, after the response has been read.
                using (var httpClient = new HttpClient())
                {
                    // With a null sessionToken the header is still sent, as "Bearer " followed by
                    // an empty token.
                    var httpRequest = new HttpRequestMessage()
                    {
                        RequestUri = new Uri(endpointUrl),
                        Method = HttpMethod.Post,
                        Headers = {
                            {HttpRequestHeader.Authorization.ToString(), $"Bearer {sessionToken ?? string.Empty}" }
                        },
                        Content = new StringContent(requestIn.ToJson(Formatting.None), Encoding.UTF8, "application/json")
                    };

                    // Awaits the send, then reads the body as a string; ConfigureAwait(false)
                    // keeps the continuations off the caller's context.
                    return JsonObject<JsonResponseT>.FromJson(
                        await (await httpClient.SendAsync(httpRequest).ConfigureAwait(false)).Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception ex) { Trace.TraceError(ex.ToString()); }

            // Reached only after an exception, such as an invalid URL or a failed send.
            return null;
        }

        /// <summary>
        /// Sends a Basic(base64 encoded ApiSecret and Api Key) authentication request
        /// </summary>
        /// <typeparam name="JsonRequestT"></typeparam>
        /// <typeparam name="JsonResponseT"></typeparam>
        /// <param name="endpointUrl"></param>
        /// <param name="requestIn"></param>
        /// <param name="apiKeyId"></param>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        public static async Task<JsonResponseT> SendLegacyMfaServerRequest<JsonRequestT, JsonResponseT>(
            string endpointUrl, JsonRequestT requestIn, string apiKeyId, string apiKey) 
            where JsonRequestT : JsonObject<JsonRequestT>
            where JsonResponseT : JsonObject<JsonResponseT>
        {
            // Connect to the server now.
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // Basic scheme value: "apiKeyId:apiKey" encoded as ASCII and then Base64;
                    // non-ASCII characters in either part become question marks.
                    var credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{apiKeyId}:{apiKey}"));
                    var httpRequest = new HttpRequestMessage()
                    {
                        RequestUri = new Uri(endpointUrl),
                        Method = HttpMethod.Post,
                        Headers = {
                            {HttpRequestHeader.Authorization.ToString(), $"Basic {credentials}" }
                        },
                        Content = new StringContent(requestIn.ToJson(Formatting.None), Encoding.UTF8, "application/json")
                    };

                    return JsonObject<JsonResponseT>.FromJson(
                        await (await httpClient.SendAsync(httpRequest).ConfigureAwait(false)).Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception ex) { Trace.TraceError(ex.ToString()); }

            // Null signals that sending or parsing threw; the error text appears only in the Trace
            // output.
            return null;
        }
    }
}
