/*
 * Handles account and registration-key calls to the server: the two RetrieveRegKey overloads and
 * CheckRegKey go through the inherited XML query and parse a TelritroXMLAnswer, while RegisterNew,
 * ForgotPassword and ValidateRegistration send form or query-string requests and parse a JSON
 * MondoRegistrationResult with Newtonsoft.Json. Every public method returns a bool and leaves its
 * details in shared fields (key, registration state, screen name, error code, last error), so
 * callers must read the properties before the next call replaces them. Exceptions inside each
 * request block are caught, logged and turned into error code 99 with the exception message.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace ElbeRel
{
	public class TelritroRegistrationKeyHelper : TelritroClientApiCgi
	{
		/// <summary>
		/// Stripped from both ends of the key and screen name the XML answer returns, so a value
		/// such as ' "AB12" ' becomes AB12.
		/// </summary>
		private readonly char[] RegKeyTrim = {' ', '\"', '\''};

		private string mRegKey = "";
		/// <summary>
		/// Starts as Unregistered; the credentials overload and CheckRegKey reset it to Unknown
		/// before querying, while the session-only overload leaves it alone.
		/// </summary>
		private TelritroRegistrationState mRegState = TelritroRegistrationState.Unregistered;
		/// <summary>
		/// Cleared only by the credentials overload; CheckRegKey overwrites it on success and
		/// otherwise keeps the earlier name.
		/// </summary>
		private string mScreenName = "";

		/// <summary>
		/// Holds 99 after an exception or an empty reply, or the server's errorCode from the JSON
		/// calls. No method resets it, so after a success it still holds the last failure's value.
		/// </summary>
		private int mErrorCode;

		/// <summary>
		/// Requests a key for the session in regKey, sending the upgrade location as its integer
		/// value and the platform name. Returns true only when the reply parses and its result is
		/// 0; a failed query or any other result returns false with mRegKey left empty.
		/// </summary>
		public bool RetrieveRegKey(TelritroRegKey regKey, CaldeNorUpgradeLocation where)
		{
			bool result = false;

			TelritroXMLRegisterReq request = new TelritroXMLRegisterReq();
			request.session_id = regKey.SessionId;
			request.upgrade_source = (int)where;
			request.filename = "android";

			// Cleared first so a failed call cannot leave an earlier key visible through RegKey.
			mLastError = "";
			mRegKey = ""; // Clear regkey

			try
			{
				string requestXml = TelritroClientApiXml.SerializeToCGI(request);

				if(QueryClientApiCGI(requestXml))
				{
					// Parsed only after a successful query, so mResponseXml is the reply just
					// received; a non-zero result falls through with result still false and
					// mLastError as the HTTP client left it.
					TelritroXMLAnswer answer = (TelritroXMLAnswer)TelritroClientApiXml.DeserializeFromCGI(mResponseXml, typeof(TelritroXMLAnswer));

                    if (answer.result == 0)
                    {
                        mRegKey = answer.regkey.Trim(RegKeyTrim);
                        result = true;
                    }
				}
			}
			catch(Exception ex)
			{
                // Covers serialization, the query, parsing and a null regkey in the answer, which
                // makes Trim throw.
                MondoAndroidHelper.LogException("TelritroRegistrationKeyHelper.RetrieveRegKey", ex);
				mErrorCode = 99;
				mLastError = ex.Message;
				result = false;
			}
			
			return result;
		}

		/// <summary>
		/// Signs in with an existing account to get the key for the session; result 0 also fills
		/// the registration state and screen name. Result 7 sets only the state and still returns
		/// false, so RegKey stays empty and callers must check RegState to tell this case apart.
		/// </summary>
		public bool RetrieveRegKey(string username, string password, TelritroRegKey regKey, CaldeNorUpgradeLocation where)
		{
			bool result = false;

			TelritroXMLRegisterExistingReq request = new TelritroXMLRegisterExistingReq();
			request.username = username;
			request.password = password;
			request.session_id = regKey.SessionId;
			request.upgrade_source = (int)where;
            request.filename = "android";

			mLastError = "";
			mRegKey = ""; // Clear regkey
			// Reset to Unknown so any path that parses no status reports Unknown rather than a
			// stale value.
			mRegState = TelritroRegistrationState.Unknown;
			mScreenName = "";

			try
			{
				string requestXml = TelritroClientApiXml.SerializeToCGI(request);

				if(QueryClientApiCGI(requestXml))
				{
					TelritroXMLAnswer answer = (TelritroXMLAnswer)TelritroClientApiXml.DeserializeFromCGI(mResponseXml, typeof(TelritroXMLAnswer));
					if(answer.result == 0)
					{
						mRegKey = answer.regkey.Trim(RegKeyTrim);
						// ignoreCase is true, so a status of "unknown" matches Unknown; an
						// unrecognized name throws into the outer catch after mRegKey has already
						// been set, and the method returns false.
						mRegState = (TelritroRegistrationState)Enum.Parse(typeof(TelritroRegistrationState), answer.status, true);
						mScreenName = answer.screenname.Trim(RegKeyTrim);
						result = true;
					}
                    // result=7 means valid username/password
                    else if ( answer.result==7 )
                    {
                        // A status that names no member throws into the outer catch, leaving the
                        // state at Unknown.
                        mRegState = (TelritroRegistrationState)Enum.Parse(typeof(TelritroRegistrationState), answer.status, true);
                        result = false;
                    }
				}
			}
			catch(Exception ex)
			{
                MondoAndroidHelper.LogException("TelritroRegistrationKeyHelper.RetrieveRegKey", ex);
				mErrorCode = 99;
				mLastError = ex.Message;
				result = false;
			}
			
			return result;
		}

		/// <summary>
		/// Asks the server whether a key is valid and, on result 0, refreshes the registration
		/// state and screen name. mRegKey is not touched, so RegKey still returns whatever an
		/// earlier call stored.
		/// </summary>
		public bool CheckRegKey(string regKey)
		{
			bool result = false;

			TelritroXMLCheckKeyReq request = new TelritroXMLCheckKeyReq();
			request.regKey = regKey;

			mLastError = "";
			mRegState = TelritroRegistrationState.Unknown;

			try
			{
				string requestXml = TelritroClientApiXml.SerializeToCGI(request);

				if(QueryClientApiCGI(requestXml))
				{
					TelritroXMLAnswer answer = (TelritroXMLAnswer)TelritroClientApiXml.DeserializeFromCGI(mResponseXml, typeof(TelritroXMLAnswer));
					if(answer.result == 0)
					{
                        // The inner catch handles a bad status or a null screen name without
                        // logging or setting mErrorCode, and puts the state back to Unknown so a
                        // half-applied parse is not reported.
                        try
                        {
                            mRegState = (TelritroRegistrationState)Enum.Parse(typeof(TelritroRegistrationState), answer.status, true);
                            mScreenName = answer.screenname.Trim(RegKeyTrim);
                            result = true;
                        }
                        catch(Exception ex)
                        {
                            mLastError = ex.Message;
                            mRegState = TelritroRegistrationState.Unknown;
                            result = false;
                        }
					}
				}
			}
			catch(Exception ex)
			{
                MondoAndroidHelper.LogException("TelritroRegistrationKeyHelper.CheckRegKey", ex);
				mErrorCode = 99;
				mLastError = ex.Message;
				result = false;
			}
			
			return result;
		}

        // Check is 1 for "Already have an account", 0 for "Registering for a new account"
        public bool RegisterNew(string email, string password, string screenName, string country, int check)
        {
            bool result = false;

            ISharedPreferences prefs = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private);
            
		    string gcmKey = prefs.GetString("GcmKey", "");
            string handsetUID = prefs.GetString("HandsetUUID", "");
            string handsetString = prefs.GetString("HandsetString", "");

            string registerUrl = Application.Context.Resources.GetString(Resource.String.RegisterUrl);

            // The typed values and handsetString are URL-encoded, so '&', '=' or '+' in them stay
            // inside their own form field.
            string registerPost = string.Format("v=2&new=1&email={0}&password={1}&gcmkey={2}&country={3}&check={4}&handset_code={5}&handset_string={6}&platform={7}&screenname={8}", System.Web.HttpUtility.UrlEncode(email), System.Web.HttpUtility.UrlEncode(password), gcmKey, country, check, handsetUID, System.Web.HttpUtility.UrlEncode(handsetString), 1, System.Web.HttpUtility.UrlEncode(screenName));

            try
            {
                MondoHTTPRequest client = new MondoHTTPRequest();
                string response = client.SendHTTPPost(registerUrl, registerPost);

                MondoAndroidHelper.LogDebug("URL:" + registerUrl);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);

                // A blank or whitespace-only reply sets error 99 with a fixed message; result
                // stays false.
                if(!string.IsNullOrWhiteSpace(response))
                {
                    Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                    Type registrationResult = typeof(MondoRegistrationResult);
                    // Default serializer settings are used; malformed JSON throws into the catch
                    // below.
                    MondoRegistrationResult regResult = (MondoRegistrationResult)Newtonsoft.Json.JsonConvert.DeserializeObject(response, registrationResult, settings);

                    if(regResult.errorCode == 0)
                    {
                        // User registration complete
                        if (!regResult.regKey.Equals(""))
                        {
                            mRegKey = regResult.regKey;
                            // This parse is case-sensitive, unlike the XML paths, so the status
                            // must match a member's spelling exactly.
                            mRegState = (TelritroRegistrationState)Enum.Parse(typeof(TelritroRegistrationState), regResult.registrationStatus);

                            CaldeNorSubscribe state = new CaldeNorSubscribe();
                            // Integer flags become true only when exactly 1; for example
                            // isAccountTrial 2 becomes false.
                            state.isAccountSubscribed = (regResult.isAccountSubscribed == 1);
                            state.isAccountTrial = (regResult.isAccountTrial == 1);
                            state.SaveSubscribeState();
                        }

                        result = true;

                    }
                    else
                    {
                        // A non-zero server errorCode is passed through to ErrorCode unchanged,
                        // together with the server's message.
                        mErrorCode = regResult.errorCode;
                        mLastError = regResult.errorMessage;
                        result = false;
                    }
                }
                else
                {
                    mErrorCode = 99;
                    mLastError = "No Response from the server";
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("TelritroRegistrationKeyHelper.RegisterNew", ex);
                mErrorCode = 99;
                mLastError = ex.Message;
                result = false;
            }

            return result;
        }

        public bool ForgotPassword(string email)
        {
            bool result = false;

            string htmlUrl = "https://www.streamhub.example/cgi-bin/recoverpassword.cgi";

            string url = htmlUrl + "?android=1&email=" + System.Web.HttpUtility.UrlEncode(email);

            try
            {
                MondoHTTPRequest client = new MondoHTTPRequest();
                string response = client.SendHTTPGet(url);

                MondoAndroidHelper.LogDebug("URL:" + url);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);

                if (!string.IsNullOrWhiteSpace(response))
                {
                    Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                    Type registrationResult = typeof(MondoRegistrationResult);
                    MondoRegistrationResult regResult = (MondoRegistrationResult)Newtonsoft.Json.JsonConvert.DeserializeObject(response, registrationResult, settings);

                    if (regResult.errorCode == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        mErrorCode = regResult.errorCode;
                        mLastError = regResult.errorMessage;
                        result = false;
                    }
                }
                else
                {
                    mErrorCode = 99;
                    mLastError = "No Response from the server";
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("TelritroRegistrationKeyHelper.ForgotPassword", ex);
                mErrorCode = 99;
                mLastError = ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Posts the key and code to the validation endpoint, building the form by plain
        /// concatenation, so key AB and code 12 give regKey=AB&amp;id=12. On errorCode 0 the
        /// reply's key and state replace the stored ones.
        /// </summary>
        public bool ValidateRegistration(string regKey, string code)
        {
            bool result = false;

            string htmlUrl = "https://www.streamhub.example/cgi-bin/registrationvalidate_android.cgi";

            string postData = "regKey=" + regKey + "&id=" + code;

            try
            {
                MondoHTTPRequest client = new MondoHTTPRequest();
                string response = client.SendHTTPPost(htmlUrl, postData);

                MondoAndroidHelper.LogDebug("URL:" + htmlUrl);
                MondoAndroidHelper.LogDebug("Post:" + postData);
                MondoAndroidHelper.LogDebug("Repsonse:" + response);

                if (!string.IsNullOrWhiteSpace(response))
                {
                    Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                    Type registrationResult = typeof(MondoRegistrationResult);
                    MondoRegistrationResult regResult = (MondoRegistrationResult)Newtonsoft.Json.JsonConvert.DeserializeObject(response, registrationResult, settings);

                    if (regResult.errorCode == 0)
                    {
                        // Unlike RegisterNew, the key is taken even when empty, and a state name
                        // the case-sensitive parse does not recognize throws into the catch after
                        // the key is stored.
                        mRegKey = regResult.regKey;
                        mRegState = (TelritroRegistrationState)Enum.Parse(typeof(TelritroRegistrationState), regResult.registrationStatus);
                        result = true;
                    }
                    else
                    {
                        mErrorCode = regResult.errorCode;
                        mLastError = regResult.errorMessage;
                        result = false;
                    }
                }
                else
                {
                    mErrorCode = 99;
                    mLastError = "No Response from the server";
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("TelritroRegistrationKeyHelper.ValidateRegistration",ex);
                mErrorCode = 99;
                mLastError = ex.Message;
                result = false;
            }

            return result;
        }
		/// <summary>
		/// Empty after any failed RetrieveRegKey call, since both overloads clear it first.
		/// </summary>
		public string RegKey
		{
			get
			{
				return mRegKey;
			}
		}

		public TelritroRegistrationState RegState
		{
			get
			{
				return mRegState;
			}
		}

		public string ScreenName
		{
			get
			{
				return mScreenName;
			}
		}

        /// <summary>
        /// Meaningful only after a false return; see mErrorCode for why it can be stale after a
        /// success.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return mErrorCode;
            }
        }
	}
}
