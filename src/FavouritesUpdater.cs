/*
 * Loads and saves a user's favourites string on the player service with HTTP GET requests built by
 * Flurl. GetFavourites sends get_favourites=1 with the registration key and returns the
 * URL-decoded reply when it looks usable. Otherwise it keeps the local regKey.FavouritesString,
 * and on any exception it still reports success with that local string. SetFavourites sends the
 * local string as save_favourites and reports success only for a non-empty reply, turning errors
 * into ErrorMessage text. Neither method modifies regKey.
 */
using Flurl;
using Flurl.Http;
using System;
using System.Collections.Generic;
using System.Web;
using System.Threading.Tasks;

namespace ElbeRel
{
    class FavouritesUpdater
    {
        public async Task<TelritroAsyncResult> GetFavourites(TelritroRegKey regKey)
        {
            TelritroAsyncResult result = new TelritroAsyncResult();
            // Prefilled with the local favourites, so an empty or markup reply returns the local
            // string with Success left as initialised.
            result.Response = regKey.FavouritesString;

            try
            {
                string url = @"https://www.player-service.example/cgi-bin/search.cgi";
                Dictionary<string, object> queryParams = new Dictionary<string, object>();
                queryParams.Add("get_favourites", 1);
                queryParams.Add("id", regKey.RegistrationKey);
                MondoAndroidHelper.LogDebug("FavouritesUpdater.GetFavourites send " + url + " QUERY " + queryParams.ToDebugString());

                string resultStr = await url.SetQueryParams(queryParams).GetStringAsync();

                MondoAndroidHelper.LogDebug("FavouritesUpdater.GetFavourites Repsonse:" + resultStr);

                if (!string.IsNullOrEmpty(resultStr))
                {
                    // Replies beginning with "<" after trimming are treated as markup and ignored.
                    // Example: "  <html>" is dropped, while "a%2Cb" decodes to "a,b".
                    if (!resultStr.Trim().StartsWith("<", StringComparison.OrdinalIgnoreCase))
                    {
                        result.Response = HttpUtility.UrlDecode(resultStr);
                        result.Success = true;
                    }
                }
            }
            catch (FlurlHttpTimeoutException e)
            {
                // This catch must come before FlurlHttpException, which the timeout exception
                // derives from. A timeout is reported as success with the local string, plus an
                // error message.
                result.ErrorMessage = "Timed out";
                MondoAndroidHelper.LogDebug("FavouritesUpdater.GetFavourites Error:" + result.ErrorMessage);

                result.Response = regKey.FavouritesString;
                result.Success = true;
            }
            catch (FlurlHttpException fex)
            {
                // Response is null when no HTTP reply arrived, so the exception message is used
                // instead of a status code.
                if (fex.Call.Response != null)
                {
                    result.ErrorMessage = "StatusCode = " + fex.Call.Response.StatusCode;
                }
                else
                {
                    result.ErrorMessage = fex.Message;
                }
                MondoAndroidHelper.LogDebug("FavouritesUpdater.GetFavourites Error:" + result.ErrorMessage);

                result.Response = regKey.FavouritesString;
                result.Success = true;
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("FavouritesUpdater.GetFavourites", ex);
                result.ErrorMessage = ex.Message;

                result.Response = regKey.FavouritesString;
                result.Success = true;
            }

            return result;
        }


        public async Task<TelritroAsyncResult> SetFavourites(TelritroRegKey regKey)
        {
            TelritroAsyncResult result = new TelritroAsyncResult();

            string favs = regKey.FavouritesString;

            try
            {
                string url = @"https://www.player-service.example/cgi-bin/search.cgi";
                Dictionary<string, object> queryParams = new Dictionary<string, object>();
                // Flurl URL-encodes query values, so the favourites string can contain separators
                // and spaces.
                queryParams.Add("save_favourites", favs);
                queryParams.Add("id", regKey.RegistrationKey);

                MondoAndroidHelper.LogDebug("FavouritesUpdater.SetFavourites send " + url + " QEURY " + queryParams.ToDebugString());

                string resultStr = await url.SetQueryParams(queryParams).GetStringAsync();

                MondoAndroidHelper.LogDebug("FavouritesUpdater.SetFavourites Repsonse:" + resultStr);

                // Success becomes true only for a non-empty reply; an empty reply leaves it as
                // initialised.
                result.Success |= !string.IsNullOrEmpty(resultStr);
            }
            catch (FlurlHttpTimeoutException e)
            {
                result.ErrorMessage = "Timed out";
                MondoAndroidHelper.LogDebug("FavouritesUpdater.GetFavourites Error:" + result.ErrorMessage);

                // Unlike GetFavourites, failures here report Success false, so callers can tell
                // that the save did not happen.
                result.Success = false;
            }
            catch (FlurlHttpException fex)
            {
                if (fex.Call.Response != null)
                {
                    result.ErrorMessage = "StatusCode = " + fex.Call.Response.StatusCode;
                }
                else
                {
                    result.ErrorMessage = fex.Message;
                }
                MondoAndroidHelper.LogDebug("FavouritesUpdater.GetFavourites Error:" + result.ErrorMessage);

                result.Success = false;
            }
            catch (System.Exception ex)
            {
                MondoAndroidHelper.LogException("FavouritesUpdater.SetFavourites", ex);
                result.ErrorMessage = ex.Message;

                result.Success = false;
            }

            return result;
        }
    }
}
