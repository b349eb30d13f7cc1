using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace ElbeRel
{
    /// <summary>
    /// Blocking HTTP calls for code that runs on the UI thread or on worker threads. Each call returns the
    /// response body (error-status bodies too) or "" when the request failed. LastError is "" after a 2xx
    /// response and holds the error text otherwise; it is reset by every call, so an instance can be reused.
    /// </summary>
    public class MondoHTTPRequest : IDisposable
    {
        private static readonly HttpClient mClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(60) };

        public string LastError { get; private set; } = "";

        /// <summary>
        /// The body is an already built name=value&amp;... string and is sent as it is.
        /// </summary>
        public string SendHTTPPost(string url, string body)
        {
            return Send(HttpMethod.Post, url, new StringContent(body ?? "", Encoding.UTF8, "application/x-www-form-urlencoded"), null);
        }

        public string SendHTTPGet(string url)
        {
            return Send(HttpMethod.Get, url, null, null);
        }

        /// <summary>
        /// authorization is the whole Authorization header value, e.g. "Bearer key".
        /// </summary>
        public string SendAuthenticatedHTTPGet(string url, string authorization)
        {
            return Send(HttpMethod.Get, url, null, authorization);
        }

        public string SendHTTPRequestXML(string url, string xml)
        {
            return Send(HttpMethod.Post, url, new StringContent(xml ?? "", Encoding.UTF8, "application/xml"), null);
        }

        private string Send(HttpMethod method, string url, HttpContent content, string authorization)
        {
            LastError = "";
            try
            {
                // The synchronous Send blocks only this thread and needs no synchronization context.
                using (HttpRequestMessage request = new HttpRequestMessage(method, url) { Content = content })
                {
                    if (authorization != null)
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", authorization);
                    }
                    using (HttpResponseMessage response = mClient.Send(request))
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
                    {
                        string body = reader.ReadToEnd();
                        if (!response.IsSuccessStatusCode)
                        {
                            LastError = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                        return body;
                    }
                }
            }
            catch (Exception ex)
            {
                LastError = ex.GetType().Name + ": " + ex.Message;
                return "";
            }
        }

        public void Dispose()
        {
        }
    }
}
