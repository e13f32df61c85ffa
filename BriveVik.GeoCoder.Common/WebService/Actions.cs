/*
 * Sends query-string requests to the geocoding web service and turns its answers into values.
 * Every public method goes through Send, which builds the URL from the WebServiceUrl setting, the
 * path and the escaped parameters. It then sends the request and maps each outcome to a result or
 * an exception: a lost connection or timeout, an exhausted volume (402), any other failure status,
 * or a JSON body read as the requested type. CreateJob returns the job as a Guid, and
 * GeocodeRequest and FinishJob take a job ID as a string.
 */
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.GeoCoderWebService.Model.DataObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BriveVik.GeoCoder.Common.WebService
{
    /// <summary>
    /// Client of the geocoding web service (HTTP + JSON). The base address comes from the
    /// setting WebServiceUrl; every call passes its values as query parameters:
    /// POST job/create, GET {method} (geocode), POST job/finish, GET volume.
    /// </summary>
    public static class Actions
    {
        public static async Task<Guid> CreateJob(string customerId, int itemCount, GeoCoderType type)
        {
            JObject job = await Send<JObject>(HttpMethod.Post, "job/create", ("customer", customerId), ("count", itemCount.ToString()), ("type", type.ToString()));
            // The answer must carry JobId as a string in Guid form; otherwise Guid.Parse throws.
            return Guid.Parse((string)job["JobId"]);
        }

        public static Task<T> GeocodeRequest<T>(string method, string customerId, string query, string jobId, string culture)
        {
            // The geocode method name becomes the path unescaped, while the values are escaped; a
            // null culture is sent as an empty "language=".
            return Send<T>(HttpMethod.Get, method, ("customer", customerId), ("query", query), ("job", jobId), ("language", culture));
        }

        public static Task FinishJob(string jobId)
        {
            return Send<JObject>(HttpMethod.Post, "job/finish", ("job", jobId));
        }

        public static async Task<int> GetUsableRequestVolume(string customerId, GeoCoderType type)
        {
            JObject volume = await Send<JObject>(HttpMethod.Get, "volume", ("customer", customerId), ("type", type.ToString()));
            // The answer's Volume must hold a number for the int cast.
            return (int)volume["Volume"];
        }

        private static async Task<T> Send<T>(HttpMethod method, string path, params (string Name, string Value)[] values)
        {
            // The base is trimmed of trailing slashes before one is added, so "x/" and "x" both
            // give "x/volume?customer=a%20b&type=..." for the customer "a b"; the type is sent as
            // its enum name.
            string url = BriveVik.GeoCoder.Common.Properties.Settings.Default.WebServiceUrl.TrimEnd('/') + "/" + path + "?" +
                string.Join("&", values.Select(v => v.Name + "=" + Uri.EscapeDataString(v.Value ?? string.Empty)));
            HttpResponseMessage response;
            string body;
            try
            {
                // The body is read inside the using block, before the client is disposed.
                using (HttpClient client = GeoHttpClient.GetClient())
                {
                    HttpRequestMessage request = new HttpRequestMessage(method, url);
                    if (method == HttpMethod.Post)
                    {
                        // POST requests get an empty body; their values are still sent in the
                        // query.
                        request.Content = new StringContent(string.Empty); // the service wants a Content-Length
                    }
                    response = await client.SendAsync(request);
                    body = await response.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException ex)
            {
                // GetBaseException reaches the innermost cause, so the message names the
                // underlying network error.
                throw new ConnectionLostException("Verbindung zum Geocodierungsdienst verloren: " + ex.GetBaseException().Message);
            }
            catch (TaskCanceledException)
            {
                // HttpClient reports a timeout as TaskCanceledException, which this catch turns
                // into a lost connection.
                throw new ConnectionLostException("Zeitüberschreitung bei der Verbindung zum Geocodierungsdienst");
            }

            // 402: the customer's request volume is used up
            if (response.StatusCode == HttpStatusCode.PaymentRequired)
            {
                throw new InsufficentTransactionException(body);
            }
            // 402 is also a failure status, so it has to be checked above this line to get its own
            // exception.
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"Geocodierungsdienst: {(int)response.StatusCode} {body}");
            }
            return JsonConvert.DeserializeObject<T>(body);
        }
    }
}
