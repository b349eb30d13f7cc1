using System;

namespace Android_MondoPhoneLib
{
    public static class MondoUrlHelper
    {
        /// <summary>
        /// The host name of a URL or of a bare domain, lower case and without a leading "www.":
        /// "https://www.Example.com/watch?v=1" and "example.com" both give "example.com". Empty input gives "".
        /// </summary>
        public static string TrimHostName(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return "";
            }

            string text = url.Trim();
            Uri uri;
            string host = Uri.TryCreate(text.Contains("://") ? text : "http://" + text, UriKind.Absolute, out uri)
                ? uri.Host
                : text.Split('/')[0];

            host = host.ToLowerInvariant();
            if (host.StartsWith("www."))
            {
                host = host.Substring(4);
            }
            return host;
        }
    }
}
