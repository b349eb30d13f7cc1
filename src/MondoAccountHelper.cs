/*
 * Sends account changes for a registration key to one fixed account endpoint as URL-encoded form
 * POSTs and reports the outcome as a bool. Both methods build a dictionary of form fields, log it,
 * post it with Flurl and read the response body as a string. Any non-empty body counts as success,
 * and its content is never inspected. Failures do not escape: each one is turned into a message in
 * LastError, and the method returns false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Flurl;
using Flurl.Http;
using Newtonsoft.Json;

namespace ElbeRel
{
    class MondoAccountHelper
    {
        public const string AcountCgiUrl = "https://www.videoservice.example/cgi-bin/account.cgi";

        /// <summary>
        /// Written only when a call fails, so after a successful call it still holds the message
        /// from the last failure.
        /// </summary>
        public string LastError { get; set; }

        public async Task<bool> UpdateOptions(String registrationKey, 
                               bool playOnlyDuringWifi,
                               bool playDuringRoaming,
                               bool emailNotificationAllowed,
                               bool pushNotificationAllowed,
                               bool autoPlayAllowed,
                               bool onlyPostVideosWithThumbnails,
                               string excluded_domains)
        {
            bool bSuccessful = false;
            try
            {
                String url = AcountCgiUrl;

                var data = new Dictionary<String, Object>();
                data.Add("id", registrationKey);
                // Each bool is sent as 1 or 0; for example, wifi-only true and roaming false post
                // playOnlyDuringWifi=1 and playDuringRoaming=0.
                data.Add("playOnlyDuringWifi", playOnlyDuringWifi ? 1 : 0);
                data.Add("playDuringRoaming", playDuringRoaming ? 1 : 0);
                data.Add("emailFlag", emailNotificationAllowed ? 1: 0);
                data.Add("notification", pushNotificationAllowed ? 1 : 0);
                data.Add("onlyPostVideosWithThumbnails", onlyPostVideosWithThumbnails ? 1 : 0);
                data.Add("autoplay", autoPlayAllowed ? 1 : 0);
                // Posted as given; the method neither checks nor splits the list, and form
                // encoding escapes its characters.
                data.Add("excluded_domains", excluded_domains);
                
                MondoAndroidHelper.LogDebug("MondoAccountHelper.UpdateOptions send " + url + " POST " + data.ToDebugString());

                // With Flurl's default settings a timeout or a non-success HTTP status throws
                // here, so the lines after it run only for a success status.
                string result = await url.PostUrlEncodedAsync(data).ReceiveString();

                MondoAndroidHelper.LogDebug("MondoAccountHelper.UpdateOptions Repsonse:" + result);

                // Success means only that the body is non-empty, so an error text returned with a
                // success status also counts as success.
                if (!String.IsNullOrEmpty(result))
                {
                    bSuccessful = true;
                }
                else
                {
                    MondoAndroidHelper.LogDebug("MondoAccountHelper UpdateOptions receive empty response");
                }
            }
            catch (FlurlHttpTimeoutException)
            {
                this.LastError = "Timed out";
                MondoAndroidHelper.LogDebug("MondoAccountHelper.GetFavourites Error: Timed out");
                bSuccessful = false;
            }
            catch (FlurlHttpException ex)
            {
                // When a response exists the stored message carries its status code; when no
                // response arrived, the exception message is used instead.
                if (ex.Call.Response != null)
                {
                    this.LastError = "StatusCode = "+ ex.Call.Response.StatusCode;
                }
                else
                {
                    this.LastError = ex.Message;
                }
                MondoAndroidHelper.LogDebug("MondoAccountHelper.GetFavourites Error:" + this.LastError);
                bSuccessful = false;
            }
            catch (Exception ex)
            {
                // Any other exception goes to LogException, and its message is stored.
                MondoAndroidHelper.LogException("MondoAccountHelper.SetFavourites", ex);
                this.LastError = ex.Message;
                bSuccessful = false;
            }

            return bSuccessful;
        }

        public async Task<bool> ClearSearchHistory(String registrationKey)
        {
            bool bSuccessful = false;
            try
            {
                String url = AcountCgiUrl;
                
                var data = new Dictionary<String, Object>();
                data.Add("id", registrationKey);
                // Only the id and the clearHistory flag are posted; none of the option fields from
                // UpdateOptions are sent.
                data.Add("clearHistory", 1);

                MondoAndroidHelper.LogDebug("MondoAccountHelper.ClearSearchHistory send " + url + " POST " + data.ToDebugString());

                string result = await url.PostUrlEncodedAsync(data).ReceiveString();

                MondoAndroidHelper.LogDebug("MondoAccountHelper.ClearSearchHistory Repsonse:" + result);

                // Same rule as UpdateOptions: any non-empty body is a success.
                if (!String.IsNullOrEmpty(result))
                {
                    MondoAndroidHelper.LogDebug("MondoMediaListHelper ClearSearchHistory successfully. Response:" + result);

                    bSuccessful = true;
                }
                else
                {
                    MondoAndroidHelper.LogDebug("MondoMediaListHelper UpdateOptions receive empty response");
                }
            }
            catch (FlurlHttpTimeoutException)
            {
                this.LastError = "Timed out";
                MondoAndroidHelper.LogDebug("MondoAccountHelper.UpdateOptions Error: Timed out");
                bSuccessful = false;
            }
            catch (FlurlHttpException ex)
            {
                if (ex.Call.Response != null)
                {
                    this.LastError = "StatusCode = " + ex.Call.Response.StatusCode;
                }
                else
                {
                    this.LastError = ex.Message;
                }
                MondoAndroidHelper.LogDebug("MondoAccountHelper.UpdateOptions Error:" + this.LastError);
                bSuccessful = false;
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("MondoAccountHelper.UpdateOptions", ex);
                this.LastError = ex.Message;
                bSuccessful = false;
            }

            return bSuccessful;
        }
    }
}
