/*
 * Talks to a search CGI endpoint in two steps: a search-term POST returns a SearchID, and a second
 * POST with that ID fetches an XML answer that is parsed into a media list. Results and errors
 * come back inside a MondoMediaSearchResult, and only Flurl exceptions are caught. A fetched list
 * can be cached as JSON in shared preferences with a UTC timestamp, checked against a three-hour
 * window and reloaded. A list can also be rendered as a compact JSON array of playable items, and
 * a separate QA POST reports job results, keeping failures in LastError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Util;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRel
{
	class MondoMediaListHelper : MondoLastErrorProvider
	{
		const string MediaListCgiUrl = "https://www.videofeed.example/cgi-bin/search_dogfood.cgi";
		const string AdminQACgiUrl = "https://www.videofeed.example/cgi-bin/admin_qa.cgi";

		/// <summary>
		/// The ID lookup and the QA report send this value; the search-term request sends platform
		/// 0 instead.
		/// </summary>
		const int PlatformID = 1;
		public async System.Threading.Tasks.Task<MondoMediaSearchResult> GetMediaListBySearchTerm(string registrationKey, string searchTerm, string notificationId, string alertId,
			int sort_by_date, int include_previously_posted)
		{
			// Success stays false unless the ID lookup succeeds; every failure path sets
			// ErrorMessage instead.
			MondoMediaSearchResult result = new MondoMediaSearchResult();
			result.SearchTerm = searchTerm;

			string mediaListUri = MediaListCgiUrl;
			var post = new Dictionary<string, object>
			{
				{ "platform", 0 },
				{ "id", registrationKey },
				{ "get_search", searchTerm },
				{ "sort_by_date", sort_by_date },
				{ "include_previously_posted", include_previously_posted },
			};
			// Optional identifiers are added only when they hold non-whitespace text, so blank
			// values never reach the server.
			if (!String.IsNullOrWhiteSpace(notificationId))
			{
				post.Add("notification_id", notificationId);
			}
			if (!String.IsNullOrWhiteSpace(alertId))
			{
				post.Add("alert_id", alertId);
			}

			try
			{
				MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchTerm send POST " + post.ToString());

				// The cast throws if the application context is not a CaldeNorApp. It happens
				// inside the try, but only Flurl exceptions are caught there.
				var app = ((CaldeNorApp)Android.App.Application.Context);

				// A non-blank body is taken as the new SearchID; a blank body means the search
				// found nothing.
				string responseString = await mediaListUri.PostUrlEncodedAsync(post).ReceiveString();
				if (!String.IsNullOrWhiteSpace(responseString))
				{
					result.SearchID = responseString;

					app.TrackEvent("API", "Search", result.SearchID);

					MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchTerm return new SearchID= " + result.SearchID);

					// An empty mediaID asks for the whole list under this SearchID.
					var getObjectsResult = await GetMediaListBySearchID(registrationKey, result.SearchID, String.Empty);

					if (getObjectsResult != null && getObjectsResult.Success)
					{
						result.Success = true;
						result.MediaList.Append(getObjectsResult.MediaList);

						// If fewer than five items came back and the term is not a hashtag, the
						// same SearchID is queried once more and its items are appended; if this
						// second call fails, the first results and Success are kept.
						if (result.MediaList.MediaCount < 5 && !result.SearchTerm.StartsWith("#"))
						{
							getObjectsResult = await GetMediaListBySearchID(registrationKey, result.SearchID, String.Empty);
							if (getObjectsResult != null && getObjectsResult.Success)
							{
								result.MediaList.Append(getObjectsResult.MediaList);
							}
						}
					}
					else
					{
						if (getObjectsResult != null)
						{
							// Prefixes the lookup's own error so the message shows which step
							// failed.
							result.ErrorMessage = "Search by ID Request " + getObjectsResult.ErrorMessage;
						}
						else
						{
							result.ErrorMessage = "Failed to get media list from SearchID " + result.SearchID;
						}
					}
				}
				else
				{
					app.TrackEvent("API", "Search", String.Empty);
					MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchTerm return empty SearchId - No media found");
					result.ErrorMessage = "No Media Found";
				}
			}
			catch (Flurl.Http.FlurlHttpTimeoutException)
				{ result.ErrorMessage = "Timed out"; }
			catch (Flurl.Http.FlurlHttpException ex)
			{
				// With a response, the HTTP status code is reported; without one, as in a
				// connection failure, the exception message is used.
				if (ex.Call.Response != null)
				{
					result.ErrorMessage = ("Request Failed (" + ex.Call.Response.StatusCode + ")");
				}
				else
				{
					result.ErrorMessage = "Request Failed: " + ex.Message;
				}
			}
			return result;
		}
		/// <summary>
		/// Fetches the media list for a SearchID; a blank searchID is sent as "0", and the SearchID
		/// in the answer decides whether the list is accepted.
		/// </summary>
		public async System.Threading.Tasks.Task<MondoMediaSearchResult> GetMediaListBySearchID(string registrationKey, string searchID, string mediaID)
		{
			MondoMediaSearchResult result = new MondoMediaSearchResult();

			string mediaListUri = MediaListCgiUrl;

			var post = new Dictionary<string, object>
			{
				{ "platform", PlatformID },
				{ "id", registrationKey },
			};

			if (String.IsNullOrWhiteSpace(searchID))
			{
				post.Add("get_objects", "0");
			}
			else
			{
				post.Add("get_objects", searchID);
			}

			if (!String.IsNullOrEmpty(mediaID))
			{
				post.Add("media_id", mediaID);
			}

			try 
			{
				MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchID send POST " + post.ToString());

				// These wall-clock times are used only in the debug dumps written when the
				// response is empty or cannot be parsed.
				string queryStartTimeString = DateTime.Now.ToLongTimeString();

				string responseString = await mediaListUri.PostUrlEncodedAsync(post).ReceiveString();

				string queryEndTimeString = DateTime.Now.ToLongTimeString();

				if (!String.IsNullOrWhiteSpace(responseString))
				{
					MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchID receive response:" + responseString);

					using (MondoProfileAnswer getMediaListAnswer = new MondoProfileAnswer())
					{
						// FromXmlString signals a parse failure by returning false; the response
						// string is passed by reference.
						if (getMediaListAnswer.FromXmlString(ref responseString))
						{
							// Only Result 0 counts as success; otherwise the answer's Error text
							// becomes the message.
							if (getMediaListAnswer.Result == 0)
							{
								string ansSearchID = getMediaListAnswer.SearchID;

								if (String.IsNullOrWhiteSpace(ansSearchID))
								{
									MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchID Answer SearchID is empty");
									result.ErrorMessage = "GetObjects returns empty SearchID.";
								}
								else
								{
									// If no searchID was sent and the answer is "0", the list is
									// accepted; an answer ID that differs from the one sent is
									// reported as a pending new search with no list; a matching ID
									// accepts the list. For example, sending "abc" and receiving
									// "abd" gives "Search ID is not matched".
									if ((String.IsNullOrEmpty(searchID) && ansSearchID == "0"))
									{
										result.SearchID = ansSearchID;
										// Only the first list in the answer is used; if it is
										// null, Success stays false and no message is set.
										MondoMediaList mediaList = getMediaListAnswer.GetMediaList(0);
										if (mediaList != null)
										{
											result.Success = true;
											result.MediaList.Copy(mediaList);
										}
									}
									else if (!ansSearchID.Equals(searchID, StringComparison.Ordinal))
									{
										MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchID SearchID has been changed. New search pending.");
										result.ErrorMessage = "Search ID is not matched. New Search Pending";
									}
									else
									{
										MondoAndroidHelper.LogDebug("MondoMediaListHelper GetMediaListBySearchID SearchID matched. Updating media list.");
										MondoMediaList mediaList = getMediaListAnswer.GetMediaList(0);
										if (mediaList != null)
										{
											result.Success = true;
											result.MediaList.Copy(mediaList);
										}
									}
								}
							}
							else
							{
								MondoAndroidHelper.LogDebug(String.Format("MondoMediaListHelper GetMediaListBySearchID Error: {0} ({1})", getMediaListAnswer.Error, getMediaListAnswer.Result));
								result.ErrorMessage = getMediaListAnswer.Error;
							}
						}
						else
						{
							MondoAndroidHelper.LogDebug("GetMediaListBySearchID Failed: Invalid response\r\n" + mediaListUri + "\r\n" +
								"Post: " + post + "\r\n" +
								"Response: " + responseString + "\r\n" +
								"Start Time: " + queryStartTimeString + "\r\n" +
								"End Time: " + queryEndTimeString);
							
							result.ErrorMessage = "Failed to Parse Response.";
						}
					}
				}
				else
				{
					// An empty body also sends a diagnostic error ping with code 5920 through
					// DiagnosticLogging.
					MondoAndroidHelper.DiagnosticLogError(registrationKey, "5920", String.Empty);

					MondoAndroidHelper.LogDebug("GetMediaListBySearchID Failed: No Response\r\n" + mediaListUri + "\r\n" +
						"Post: " + post + "\r\n" +
						"Response: N/A\r\n" +
						"Start Time: " + queryStartTimeString + "\r\n" +
						"End Time: " + queryEndTimeString);

					result.ErrorMessage = "Empty Response";
				}
			}
			catch (Flurl.Http.FlurlHttpTimeoutException)
			{ result.ErrorMessage = "Timed out"; }
			catch (Flurl.Http.FlurlHttpException ex)
			{
				if (ex.Call.Response != null)
				{
					result.ErrorMessage = ("Request Failed (" + ex.Call.Response.StatusCode + ")");
				}
				else
				{
					result.ErrorMessage = "Request Failed: " + ex.Message;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the list as JSON with reference loops ignored, along with its SearchID and a UTC
		/// tick timestamp that checkSavedMediaList compares against.
		/// </summary>
		public void saveMediaList(MondoMediaList list, string search_id)
		{
			// Save MediaList to Android Shared Preferences.
			MondoAndroidHelper.LogDebug("MondoMediaListHelper saveMediaList " + search_id);
			var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
			var prefEditor = prefs.Edit();

			var settings = new JsonSerializerSettings
			{
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore
			};

			string serializedMediaList = JsonConvert.SerializeObject(list, settings);

			prefEditor.PutString("MediaList", serializedMediaList);
			prefEditor.PutString("search_id", search_id);
			prefEditor.PutLong("MediaList_timestamp", DateTime.UtcNow.Ticks);
			// Commit applies all three keys as one edit.
			prefEditor.Commit();
		}
		public bool checkSavedMediaList()
		{
			// Check for timestamp, should be within 3 hours.
			var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
			// A missing timestamp reads as 0 ticks, which is year 1, so a cache that was never
			// saved always counts as expired.
			DateTime savedTimeStamp = new DateTime(prefs.GetLong("MediaList_timestamp", 0));
			MondoAndroidHelper.LogDebug("MondoMediaListHelper checkSavedMediaList " + prefs.GetString("MediaList", ""));
			// For example, a list saved at 09:00 UTC stays valid until 12:00 UTC and is stale one
			// tick later.
			if (DateTime.UtcNow > savedTimeStamp.AddHours(3))
			{
				MondoAndroidHelper.LogDebug("MondoMediaListHelper checkSavedMediaList timestamp old, returning " + DateTime.UtcNow.ToString() + " - " + savedTimeStamp.AddHours(3).ToString());
				return false;
			}
			else if (prefs.GetString("MediaList", "") == "")
			{
				MondoAndroidHelper.LogDebug("MondoMediaListHelper checkSavedMediaList MediaList empty, returning ");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Success is set unconditionally here; only checkSavedMediaList decides whether the cached
		/// data is present and fresh.
		/// </summary>
		public MondoMediaSearchResult loadSavedMediaList()
		{
			MondoAndroidHelper.LogDebug("MondoMediaListHelper loadSavedMediaList ");
			// Load MediaList from Android Shared Preferences.
			var prefs = Android.App.Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
			prefs.GetLong("MediaList_timestamp", 0);

			MondoMediaSearchResult result = new MondoMediaSearchResult();
			var loadedMediaList = JsonConvert.DeserializeObject<MondoMediaList>(prefs.GetString("MediaList", ""));
			result.SearchID = prefs.GetString("search_id", "");

			result.Success = true;
			result.MediaList.Copy(loadedMediaList);

			return result;
		}

		/// <summary>
		/// Builds a JSON array of only the playable items, each with id, title and url, and marks
		/// the item at playingIndex with playing: true. The index refers to the full list, so if
		/// item 1 is unplayable and playingIndex is 2, the flag lands on the second array element.
		/// </summary>
		public string MediaListToJsonString(MondoMediaList list, int playingIndex)
		{
			var jsonMediaList = new JArray();

			for(int i=0; i<list.MediaCount; i++)
			{
				var media = list.GetMediaByIndex(i);
				if(media != null && media.MediaPlayable)
				{
					var obj = new JObject();
					obj["id"] = media.ID;
					obj["title"] = media.Title;
					obj["url"] = media.MediaURL;

					if(i == playingIndex)
					{
						obj["playing"] = true;
					}

					jsonMediaList.Add(obj);
				}
			}

			// Formatting.None gives a single-line string with no whitespace.
			return jsonMediaList.ToString(Newtonsoft.Json.Formatting.None);
		}

		/// <summary>
		/// Reports a QA result to the admin endpoint; returns true only for a parseable answer with
		/// Result 0, otherwise false, with the reason in LastError.
		/// </summary>
		public async System.Threading.Tasks.Task<bool> UpdateQAListResult(string registrationKey, string searchID, string jobID, int resultCode)
		{
			bool result = false;

			string listUri = MondoMediaListHelper.AdminQACgiUrl;

			// The anonymous object's property names become the form field names; id is filled from
			// searchID.
			var post = new { platform = PlatformID, id = searchID, job = jobID, result = resultCode };

			try
			{
				string responseString = await listUri.PostUrlEncodedAsync(post).ReceiveString();
				// A blank body returns false and leaves LastError as it was.
				if (!String.IsNullOrWhiteSpace(responseString))
				{
					MondoAndroidHelper.LogDebug("MondoMediaListHelper UpdateQAListResult successfully. Response:" + responseString);
					// The using declaration disposes the answer at the end of the enclosing if
					// block.
					using var answer = new MondoProfileAnswer();
					if (answer.FromXmlString(ref responseString))
					{
						if (answer.Result == 0)
						{
							result = true;
						}
						else
						{
							LastError = answer.Error;
						}
					}
					else
					{
						LastError = "QA Request returns Invalid Response";
					}
				}
			}
			catch (Flurl.Http.FlurlHttpTimeoutException)
				{ LastError = "QA Request Timed out"; }
			catch (Flurl.Http.FlurlHttpException ex)
			{
				if (ex.Call.Response != null)
				{
					LastError = "QA Request Failed (" + ex.Call.Response.StatusCode + ")";
				}
				else
				{
					LastError = "QA Request Failed: " + ex.Message;
				}
			}
			return result;
		}
	}
}
