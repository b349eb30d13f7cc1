/*
 * Fetches tag cloud text for a registration key from a search CGI endpoint and stores it on the
 * key object, returning the stored text whenever no new text arrives. A request is sent only when
 * count is above zero and either a manual search just ran or the key says an update is due.
 * Failures go into LastError instead of being thrown.
 */
using System;
using Flurl;
using Flurl.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRel
{
	internal class TagCloudUpdater
	{
		private const string SearchCgiUrl = "https://www.mediasearch.example/cgi-bin/search.cgi";
		private const int PlatformID = 1;

        /// <summary>
        /// Callers can set it, but only this class can read it.
        /// </summary>
        public string LastError
        {
			set;
			private get;
		}

		public async Task<string> GetTagCloud(TelritroRegKey regKey, int count, bool afterManualSearch)
		{
			string result = regKey.TagCloudText; // default.
			if (count > 0)
			{
				if (afterManualSearch || regKey.IsTagCloudUpdateNeeded)
				{
					string url = SearchCgiUrl;
					Dictionary<string, object> queryParams = new Dictionary<string, object>();
					queryParams.Add("platform", PlatformID);
					queryParams.Add("id", regKey.RegistrationKey);
					queryParams.Add("related_streams", count);
                    string response = null;
                    try
                    {
						MondoAndroidHelper.LogDebug("TagCloudUpdater GetTagCloud send QUERY " + queryParams.ToDebugString());
						response = await url.SetQueryParams(queryParams).GetStringAsync();

						MondoAndroidHelper.LogDebug("TagCloudUpdater GetTagCloud response: " + response);

						if (!string.IsNullOrWhiteSpace(response))
						{
							// A reply that starts with '<' is treated as markup, not tag text, so
							// the stored text is kept and LastError is not touched.
							if (!response.Trim().StartsWith("<", StringComparison.InvariantCulture))
							{
								result = HttpUtility.UrlDecode(response);
								regKey.TagCloudText = result;
							}
						}
						else
                        {
							MondoAndroidHelper.LogDebug("TagCloudUpdater GetTagCloud receive empty response");
							LastError = "UpdateVotes receives empty response.";
						}
					}
					catch (FlurlHttpTimeoutException)
					{
						LastError = "GetTagCloud Timed out";
						result = regKey.TagCloudText; // default
					}
					catch (FlurlHttpException e)
					{
						// If the server answered, its status code goes into the message; otherwise
						// the exception message does.
						if (e.Call.Response != null)
							LastError = "GetTagCloud Failed (" + e.Call.Response.StatusCode + ")";
						else
							LastError = "GetTagCloud Failed: " + e.Message;
						result = regKey.TagCloudText; // default
					}
                }
			}

			return result;
		}
	}
}
