/*
 * Builds an HttpClient that goes through the process-wide default web proxy when one is set, and a
 * plain HttpClient otherwise.
 */
using System.Net;
using System.Net.Http;

namespace BriveVik.GeoCoder.Common
{
    public class GeoHttpClient
    {
        /// <summary>
        /// Use Proxy and create HttpClient.
        /// </summary>
        /// <returns>HttpClient</returns>
        public static HttpClient GetClient()
        {
            // Each call creates a new client and handler, and the caller owns disposing them.
            IWebProxy proxyToUse = WebRequest.DefaultWebProxy;
            if (proxyToUse == null)
            {
                return new HttpClient();
            }
            else
            {
                HttpClientHandler handler = new HttpClientHandler();
                handler.Proxy = proxyToUse;
                handler.UseProxy = true;

                return new HttpClient(handler);
            }
        }
    }
}
