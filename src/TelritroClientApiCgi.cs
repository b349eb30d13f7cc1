/*
 * Posts an XML request to one fixed client API endpoint and keeps the request, the response and
 * the client's last error in protected fields that subclasses read after each query; LastError and
 * ResponseXML expose the same values until the next query overwrites them.
 */
using System;

namespace ElbeRel
{
    public class TelritroClientApiCgi
    {
        private const string ClientApiUrl = "https://www.streamhub.example/cgi-bin/clientapi.cgi";

		// Protected Data	
        protected string mLastError = "";

		protected string mRequestXml = "";
		protected string mResponseXml = "";

        // Protected Functions	
        protected bool QueryClientApiCGI(string requestXml)
        {
            using (MondoHTTPRequest client = new MondoHTTPRequest())
            {
                mRequestXml = requestXml;

                string response = client.SendHTTPRequestXML(ClientApiUrl, requestXml);

                // An empty response counts as failure, and mResponseXml is blanked so a subclass
                // cannot parse the previous reply.
                if (response.Equals(""))
                {
                    mLastError = client.LastError;
                    mResponseXml = "";
                    return false;
                }

                mLastError = client.LastError;
                mResponseXml = response;
                return true;
            }
        }

        public string LastError
        {
            get
            {
                return mLastError;
            }
        }

        public string ResponseXML
        {
            get
            {
                return mResponseXml;
            }
        }
    }
}
