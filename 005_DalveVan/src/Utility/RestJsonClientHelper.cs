using System;
using System.Net.Http;
using System.Text;

namespace DalveVan.Utility
{
    /// <summary>
    /// Posts JSON text to a REST endpoint (the push relay) and hands back the reply's text.
    /// </summary>
    public static class RestJsonClientHelper
    {
        /// <summary>
        /// True when the server answers with a success status; otherwise false, with the status
        /// and reply (or the error) in returnJson.
        /// </summary>
        public static bool SendRestJson(string json, string url, out string returnJson)
        {
            try
            {
                using (var httpClient = new HttpClient())
                using (var response = httpClient.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result)
                {
                    returnJson = response.Content.ReadAsStringAsync().Result;
                    if (response.IsSuccessStatusCode)
                        return true;

                    returnJson = $"{(int)response.StatusCode} {response.ReasonPhrase} {returnJson}";
                    return false;
                }
            }
            catch (Exception e)
            {
                returnJson = (e.GetBaseException() ?? e).Message;
                return false;
            }
        }
    }
}
