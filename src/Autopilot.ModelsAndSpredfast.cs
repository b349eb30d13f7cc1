/*
 * Holds JSON and view-tag models for autopilot settings and loads a Spredfast account tree into
 * the autopilot screen. DrawSpredfastProfiles fetches the companies, then each company's
 * initiatives, then each initiative's account sets, and fills the shared spredfast_companies,
 * spredfast_initiatives and spredfast_accounts lists on mAlvoRoCloud. Only when that succeeds does
 * it call SpredfastCompanyDraw, SpredfastInitiativeDraw and SpredfastAccountsDraw. The two
 * spinners' selection handlers rerun the later draws, and each account checkbox keeps a flag in
 * spredfast_profile_select that lines up with spredfast_profile_ids. OpenTopicList separately
 * swaps the category picker with the tools row.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Animation;
using Android.Graphics;
using Android.Webkit;
using Java.Lang;

using Android.Gms.Analytics;

using Flurl;
using Flurl.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRel
{
	partial class Autopilot
	{
		/// <summary>
		/// Hour and day pair for an autopilot schedule, with JSON keys taken from the property
		/// names.
		/// </summary>
		public class AutopilotSchedule
		{
			public	int hour { get; set; }
			public	int day { get; set; }
		}

		/// <summary>
		/// Hashtag settings: the JsonProperty attributes map the JSON keys fixed, variable and
		/// variable_count onto differently named properties, while active and search use their own
		/// names.
		/// </summary>
		public class AutopilotHashtags
		{
			public	int active { get; set; }
			[JsonProperty("fixed")]	public string[] fixedHashtags { get; set; }
			[JsonProperty("variable")] public string[] variableHashtags { get; set; }
			[JsonProperty("variable_count")] public int variableHashtags_count { get; set; }
			public	AutopilotHashtagEntries[] search { get; set; }
		}

		/// <summary>
		/// One element of the search array, with the same three key mappings as the hashtag
		/// settings but no active flag and no nested search.
		/// </summary>
		public class AutopilotHashtagEntries
		{
			[JsonProperty("fixed")] public string[] fixedHashtags { get; set; }
			[JsonProperty("variable")] public string[] variableHashtags { get; set; }
			[JsonProperty("variable_count")] public int variableHashtags_count { get; set; }
		}

		/// <summary>
		/// Deriving from Java.Lang.Object lets this be passed where Android expects a Java object,
		/// such as a view tag.
		/// </summary>
		public class ViewHolder : Java.Lang.Object
		{
			public string autopilot_id { get; set; }
		}

		/// <summary>
		/// Same Java.Lang.Object base as ViewHolder, carrying a keyword with its search index,
		/// scope and type.
		/// </summary>
		public class AutopilotHashtagHolder : Java.Lang.Object
		{
			public string keyword { get; set; }
			public int search_index { get; set; }
			public int scope { get; set; }
			public int type { get; set; }
		}

		/// <summary>
		/// Error payload with a numeric code, a message text and a list of pages.
		/// </summary>
		public class ErrorMessage
		{
			public int errorCode { get; set; }
			public string errorMessage { get; set; }
			public Page[] page  { get; set; }
		}

		public class Page
		{
			public int pageNum  { get; set; }
			public string title  { get; set; }
			public string content_title  { get; set; }
		}

		/// <summary>
		/// Label and numeric value pair whose Java.Lang.Object base lets it be handed to Android
		/// APIs.
		/// </summary>
		public class SortType : Java.Lang.Object
		{
			public string text  { get; set; }
			public int value  { get; set; }
		}

		/// <summary>
		/// Returns true only when companies, initiatives and at least one account have loaded and
		/// the pickers have been drawn. Every other path returns false, usually after a toast or a
		/// new authorization. The drawing_profiles flag turns away a second call while one is
		/// running, and each return clears it.
		/// </summary>
		internal bool DrawSpredfastProfiles()
		{
			MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles");
			if (drawing_profiles)
			{
				MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles is drawing, skipping");
				return false;
			}
			drawing_profiles = true;

			// An empty key triggers one attempt to fetch it. If the key is still empty afterwards,
			// the state is saved, authorization starts, and the method gives up for now.
			if (mAlvoRoCloud.mWebViewClientGui.SpredfastKey == "")
			{
				mAlvoRoCloud.mWebViewClientGui.GetSpredfastKey();
			}

			if (mAlvoRoCloud.mWebViewClientGui.SpredfastKey == "")
			{
				SaveBeforeAuthorize();
				mAlvoRoCloud.mWebViewClientGui.SpredfastAuthorize();
				drawing_profiles = false;
				return false;
			}

			Spinner companyPicker = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilot_spredfast_company);
			Spinner initiativePicker = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilot_spredfast_initiative);
			// These handlers are attached on the first pass past the key check only, so a later
			// draw does not stack another handler on each spinner.
			if (!spredfast_pickers_wired)
			{
				spredfast_pickers_wired = true;
				companyPicker.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
				{
					// The spinner position indexes spredfast_companies directly because
					// SpredfastCompanyDraw fills the adapter from that list in order. Changing the
					// company redraws initiatives and then accounts, since both filter by company
					// id.
					mAlvoRoCloud.spredfast_company_id = mAlvoRoCloud.spredfast_companies[e.Position].id;
					SpredfastInitiativeDraw();
					SpredfastAccountsDraw();
				};
				initiativePicker.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
				{
					// The initiative spinner shows a filtered list, so its position goes through
					// spredfast_intitiative_indexes back to the full list. For example, indexes
					// [0, 2] map position 1 to initiative 2.
					mAlvoRoCloud.spredfast_initiative_id = mAlvoRoCloud.spredfast_initiatives[mAlvoRoCloud.spredfast_intitiative_indexes[e.Position]].id;
					SpredfastAccountsDraw();
				};
			}

			try
			{
				MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles requesting companies");
				string spredfastURL = "https://api.spredfast.com/v1/me/";
				MondoHTTPRequest request = new MondoHTTPRequest();
				// The call returns the response body directly, so this method waits for each
				// request in turn. The key is sent as a bearer token.
				string companies_response = request.SendAuthenticatedHTTPGet(spredfastURL, "Bearer " + mAlvoRoCloud.mWebViewClientGui.SpredfastKey);
				MondoAndroidHelper.LogDebug("DrawSpredfastCompanies URL:" + spredfastURL);
				MondoAndroidHelper.LogDebug("DrawSpredfastCompanies Response:" + companies_response);
				// Any error recorded on this first request leads to re-authorization instead of a
				// toast.
				if (request.LastError != "")
				{
					SaveBeforeAuthorize();
					mAlvoRoCloud.mWebViewClientGui.SpredfastAuthorize();
					drawing_profiles = false;
					return false;
				}

				if (!string.IsNullOrEmpty(companies_response))
				{
					JObject companies_dynamic = JObject.Parse(companies_response);
					// The list is cleared only once a non-empty response is in hand, so an empty
					// body keeps the previous companies.
					mAlvoRoCloud.spredfast_companies.Clear();
					// Expects data.companies in the body. A missing key or field throws on
					// ToString or on the loop, and the catch below handles it.
					foreach (JToken companies_data in companies_dynamic["data"]["companies"])
					{
						AlvoRoCloud.SpredfastCompany new_company = new AlvoRoCloud.SpredfastCompany();
						new_company.id = companies_data["id"].ToString();
						new_company.name = companies_data["name"].ToString();
						new_company.environment = companies_data["environment"].ToString();
						mAlvoRoCloud.spredfast_companies.Add(new_company);
					}
				}
				else
				{
					MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles no companies returned");
					Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
					lToast.SetGravity(GravityFlags.Center, 0, 0);
					lToast.Show();
					drawing_profiles = false;
					return false;

				}
			}
			catch (System.Exception ex)
			{
				Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
				lToast.SetGravity(GravityFlags.Center, 0, 0);
				lToast.Show();
				MondoAndroidHelper.LogException("AlvoRoCloud.DrawSpredfastProfiles", ex);
				drawing_profiles = false;
				return false;
			}

			try
			{
				MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles requesting initiatives");
				// Initiatives are rebuilt from every company. Each one copies its company's id and
				// environment, so the account requests and the later filters need no lookup back.
				mAlvoRoCloud.spredfast_initiatives.Clear();
				for (int iCompany = 0; iCompany < mAlvoRoCloud.spredfast_companies.Count; iCompany++)
				{
					string spredfastURL = "https://api.spredfast.com/" + mAlvoRoCloud.spredfast_companies[iCompany].environment + "/v1/company/" + mAlvoRoCloud.spredfast_companies[iCompany].id + "/initiative";
					MondoHTTPRequest request = new MondoHTTPRequest();
					string initiatives_response = request.SendAuthenticatedHTTPGet(spredfastURL, "Bearer " + mAlvoRoCloud.mWebViewClientGui.SpredfastKey);
					MondoAndroidHelper.LogDebug("DrawSpredfastInitiatives URL:" + spredfastURL);
					MondoAndroidHelper.LogDebug("DrawSpredfastInitiatives Response:" + initiatives_response);

					if (!string.IsNullOrEmpty(initiatives_response))
					{
						JObject initiatives_dynamic = JObject.Parse(initiatives_response);
						foreach (JToken initiative_data in initiatives_dynamic["data"])
						{
							AlvoRoCloud.SpredfastInitiative new_initiative = new AlvoRoCloud.SpredfastInitiative();
							new_initiative.id = initiative_data["id"].ToString();
							new_initiative.company_id = mAlvoRoCloud.spredfast_companies[iCompany].id;
							new_initiative.company_environment = mAlvoRoCloud.spredfast_companies[iCompany].environment;
							new_initiative.name = initiative_data["name"].ToString();
							mAlvoRoCloud.spredfast_initiatives.Add(new_initiative);
						}
					}
					else
					{
						MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles no initiatives returned");
						Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
						lToast.SetGravity(GravityFlags.Center, 0, 0);
						lToast.Show();
						drawing_profiles = false;
						// One empty initiative response aborts the whole load, even when other
						// companies succeeded.
						return false;
					}
				}

			}
			catch (System.Exception ex)
			{
				Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
				lToast.SetGravity(GravityFlags.Center, 0, 0);
				lToast.Show();
				MondoAndroidHelper.LogException("AlvoRoCloud.DrawSpredfastProfiles", ex);
				drawing_profiles = false;
				return false;
			}

			try
			{
				MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles requesting accounts");
				mAlvoRoCloud.spredfast_accounts.Clear();
				for (int iInitiative = 0; iInitiative < mAlvoRoCloud.spredfast_initiatives.Count; iInitiative++)
				{
					string spredfastURL = "https://api.spredfast.com/" + mAlvoRoCloud.spredfast_initiatives[iInitiative].company_environment + "/v1/company/" + mAlvoRoCloud.spredfast_initiatives[iInitiative].company_id + "/initiative/" + mAlvoRoCloud.spredfast_initiatives[iInitiative].id + "/accountset";
					MondoHTTPRequest request = new MondoHTTPRequest();
					string accounts_response = request.SendAuthenticatedHTTPGet(spredfastURL, "Bearer " + mAlvoRoCloud.mWebViewClientGui.SpredfastKey);
					MondoAndroidHelper.LogDebug("DrawSpredfastAccounts URL:" + spredfastURL);
					MondoAndroidHelper.LogDebug("DrawSpredfastInitiatives Response:" + accounts_response);

					if (!string.IsNullOrEmpty(accounts_response))
					{
						JObject accounts_dynamic = JObject.Parse(accounts_response);
						// Each element of data is an account set whose accounts array is
						// flattened. One initiative with two sets of three accounts adds six
						// entries.
						foreach (JToken accounts_data in accounts_dynamic["data"])
						{
							foreach (JToken account_data in accounts_data["accounts"])
							{
								AlvoRoCloud.SpredfastAccount new_account = new AlvoRoCloud.SpredfastAccount();
								new_account.id = account_data["id"].ToString();
								// Accounts carry both the company id and the initiative id, which
								// SpredfastAccountsDraw uses to keep only those matching the
								// current selections.
								new_account.company_id = mAlvoRoCloud.spredfast_initiatives[iInitiative].company_id;
								new_account.initiative_id = mAlvoRoCloud.spredfast_initiatives[iInitiative].id;
								new_account.name = account_data["name"].ToString();
								new_account.service = account_data["service"].ToString();
								new_account.accountType = account_data["accountType"].ToString();
								mAlvoRoCloud.spredfast_accounts.Add(new_account);
							}
						}
					}
					else
					{
						MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles no initiatives returned");
						Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
						lToast.SetGravity(GravityFlags.Center, 0, 0);
						lToast.Show();
						drawing_profiles = false;
						return false;
					}
				}

			}
			catch (System.Exception ex)
			{
				Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
				lToast.SetGravity(GravityFlags.Center, 0, 0);
				lToast.Show();
				MondoAndroidHelper.LogException("AlvoRoCloud.DrawSpredfastProfiles", ex);
				drawing_profiles = false;
				return false;
			}

			// At least one account also means at least one company, which SpredfastCompanyDraw
			// needs for its read of index 0.
			if (mAlvoRoCloud.spredfast_accounts.Count == 0)
			{
				Toast lToast = Toast.MakeText(mAlvoRoCloud.mPlayerActivity, "Unable to connect to your Spredfast account, please try again", ToastLength.Long);
				lToast.SetGravity(GravityFlags.Center, 0, 0);
				lToast.Show();
				MondoAndroidHelper.LogDebug($"AlvoRoCloud.DrawSpredfastProfiles no accounts");
				drawing_profiles = false;
				return false;
			}


			drawing_profiles = false;
			// The draws run in this order because each one filters by the id chosen in the draw
			// before it.
			SpredfastCompanyDraw();
			SpredfastInitiativeDraw();
			SpredfastAccountsDraw();

			return true;
		}

		/// <summary>
		/// Fills the company spinner in list order and selects the first company by id, whatever
		/// the spinner's current position. A single company hides the spinner.
		/// </summary>
		void SpredfastCompanyDraw()
		{
			MondoAndroidHelper.LogDebug($"AlvoRoCloud.SpredfastCompanyDraw");
			Spinner companyPicker = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilot_spredfast_company);
			List<string> companyList = new List<string>();
			for (int iCompany = 0; iCompany < mAlvoRoCloud.spredfast_companies.Count; iCompany++)
			{
				companyList.Add(mAlvoRoCloud.spredfast_companies[iCompany].name);
			}
			// The same item layout serves both the closed spinner and its dropdown rows.
			ArrayAdapter companySpinnerAdapter = new ArrayAdapter(mContext, Resource.Layout.SimpleSpinnerItem, companyList.ToArray());
			companySpinnerAdapter.SetDropDownViewResource(Resource.Layout.SimpleSpinnerItem);
			companyPicker.Adapter = companySpinnerAdapter;
			// Requires a non-empty company list; reading index 0 of an empty list throws.
			mAlvoRoCloud.spredfast_company_id = mAlvoRoCloud.spredfast_companies[0].id;

			if (companyList.Count > 1)
			{
				companyPicker.Visibility = ViewStates.Visible;
			}
			else
			{
				companyPicker.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Rebuilds the initiative spinner from the current company's initiatives and records each
		/// shown item's index in the full list. The first match becomes the current initiative.
		/// With no match the id stays empty, so no account will pass the filter. Example:
		/// initiatives A(c1), B(c2), C(c1) with company c1 show A and C, with indexes [0, 2] and A
		/// as the current initiative.
		/// </summary>
		void SpredfastInitiativeDraw()
		{
			MondoAndroidHelper.LogDebug($"AlvoRoCloud.SpredfastInitiativeDraw");
			Spinner initiativePicker = mAlvoRoCloud.mPlayerActivity.FindViewById<Spinner>(Resource.Id.autopilot_spredfast_initiative);
			List<string> initiativeList = new List<string>();
			mAlvoRoCloud.spredfast_intitiative_indexes = new List<int>();
			mAlvoRoCloud.spredfast_initiative_id = "";
			for (int iInitiative = 0; iInitiative < mAlvoRoCloud.spredfast_initiatives.Count; iInitiative++)
			{
				if (mAlvoRoCloud.spredfast_initiatives[iInitiative].company_id == mAlvoRoCloud.spredfast_company_id)
				{
					if (mAlvoRoCloud.spredfast_initiative_id == "")
					{
						mAlvoRoCloud.spredfast_initiative_id = mAlvoRoCloud.spredfast_initiatives[iInitiative].id;
					}
					mAlvoRoCloud.spredfast_intitiative_indexes.Add(iInitiative);
					initiativeList.Add(mAlvoRoCloud.spredfast_initiatives[iInitiative].name);
				}
			}
			ArrayAdapter initiativeSpinnerAdapter = new ArrayAdapter(mContext, Resource.Layout.SimpleSpinnerItem, initiativeList.ToArray());
			initiativeSpinnerAdapter.SetDropDownViewResource(Resource.Layout.SimpleSpinnerItem);
			initiativePicker.Adapter = initiativeSpinnerAdapter;

			// The spinner is shown only when there is a real choice; with one entry or none it is
			// hidden.
			if (initiativeList.Count > 1)
			{
				initiativePicker.Visibility = ViewStates.Visible;
			}
			else
			{
				initiativePicker.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Rebuilds the account rows for the current company and initiative. It replaces the id
		/// list and the select list so that both line up with the rows in display order.
		/// </summary>
		void SpredfastAccountsDraw()
		{
			MondoAndroidHelper.LogDebug($"AlvoRoCloud.SpredfastAccountsDraw");

			LinearLayout bufferProfilesLayout = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_spredfast_profiles_layout);
			// Old rows go first, because the lists their tags index are replaced just below.
			bufferProfilesLayout.RemoveAllViews();
			mAlvoRoCloud.spredfast_profile_ids = new List<string>();
			mAlvoRoCloud.spredfast_profile_select = new List<bool>();

			for (int iAccount = 0; iAccount < mAlvoRoCloud.spredfast_accounts.Count; iAccount++)
			{
				if (mAlvoRoCloud.spredfast_accounts[iAccount].company_id != mAlvoRoCloud.spredfast_company_id) continue;
				if (mAlvoRoCloud.spredfast_accounts[iAccount].initiative_id != mAlvoRoCloud.spredfast_initiative_id) continue;

				// The select flags start false and are set with the box when it is checked from the
				// saved entry below, so the flag and the box always agree.
				mAlvoRoCloud.spredfast_profile_select.Add(false);
				mAlvoRoCloud.spredfast_profile_ids.Add(mAlvoRoCloud.spredfast_accounts[iAccount].id);
				MondoAndroidHelper.LogDebug($"AlvoRoCloud adding profile {mAlvoRoCloud.spredfast_accounts[iAccount].name}");
				LinearLayout bufferProfileView = mAlvoRoCloud.mPlayerActivity.LayoutInflater.Inflate(Resource.Layout.AutopilotSpredfastAccountItem, bufferProfilesLayout, false) as LinearLayout;
				LinearLayout.LayoutParams accountParams = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.WrapContent, Android.Widget.LinearLayout.LayoutParams.WrapContent);

				ImageView bufferProfileAvatarView = (ImageView)bufferProfileView.FindViewById(Resource.Id.autopilot_spredfast_profile_avatar_img);
				MondoAndroidHelper.LogDebug($"AlvoRoCloud profile service {mAlvoRoCloud.spredfast_accounts[iAccount].service}");
				// Only the exact service strings TWITTER and FACEBOOK set an icon; any other
				// service keeps the layout's default image.
				if (mAlvoRoCloud.spredfast_accounts[iAccount].service == "TWITTER")
				{
					bufferProfileAvatarView.SetImageResource(Resource.Drawable.autopilot_twitter);
				}
				else if (mAlvoRoCloud.spredfast_accounts[iAccount].service == "FACEBOOK")
				{
					bufferProfileAvatarView.SetImageResource(Resource.Drawable.autopilot_facebook);
				}

				TextView bufferProfileText = (TextView)bufferProfileView.FindViewById(Resource.Id.autopilot_spredfast_profile_text);
				bufferProfileText.Typeface = mContext.main_bold_font;
				bufferProfileText.Text = mAlvoRoCloud.spredfast_accounts[iAccount].name;

				CheckBox bufferProfileSwitch = (CheckBox)bufferProfileView.FindViewById(Resource.Id.autopilot_spredfast_profile_checkbox);
				// The tag holds the row's position in the select list, which is Count - 1 right
				// after the add. For the third row shown it is 2.
				bufferProfileSwitch.SetTag(Resource.Id.spredfast_account_index, mAlvoRoCloud.spredfast_profile_select.Count - 1);

				if (current_autopilot.spredfast_account != null)
				{
					// The stored account is a single id, so only an equal id matches.
					if (current_autopilot.spredfast_account == mAlvoRoCloud.spredfast_accounts[iAccount].id)
					{
						bufferProfileSwitch.Checked = true;
						mAlvoRoCloud.spredfast_profile_select[mAlvoRoCloud.spredfast_profile_select.Count - 1] = true;
					}
				}

				// The click toggles the flag rather than reading Checked; the flag and the box start
				// in the same state.
				bufferProfileSwitch.Click += (object sender, System.EventArgs e) =>
				{
					// Reads the position from the tag rather than a loop variable, so each handler
					// flips only its own row's flag.
					int ci = (int)((CheckBox)sender).GetTag(Resource.Id.spredfast_account_index);
					mAlvoRoCloud.spredfast_profile_select[ci] = !mAlvoRoCloud.spredfast_profile_select[ci];
					// Each iteration declares its own checkbox, so the lambda passes the row that
					// was clicked.
					mAlvoRoCloud.mWebViewClientGui.updateUITimeout(bufferProfileSwitch);
					MondoAndroidHelper.LogDebug("spredfastAccountSwitch click  " + ci);
				};

				bufferProfilesLayout.AddView(bufferProfileView, accountParams);
			}
		}

		/// <summary>
		/// Toggles between the category picker and the tools row so that one of them is shown. Only
		/// Gone counts as closed, so a picker in any other state, Invisible included, is closed and
		/// the tools are shown.
		/// </summary>
		public void OpenTopicList()
		{
			MondoAndroidHelper.LogDebug($"MondoAlertsHelper OpenTopicList");
			LinearLayout alertTools = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_tools);
			LinearLayout alertPicker = mAlvoRoCloud.mPlayerActivity.FindViewById<LinearLayout>(Resource.Id.autopilot_category_picker);
			if (alertPicker.Visibility == ViewStates.Gone)
			{
				MondoAndroidHelper.LogDebug($"MondoAlertsHelper OpenTopicList open picker");
				alertPicker.Visibility = ViewStates.Visible;
				alertTools.Visibility = ViewStates.Gone;
			}
			else
			{
				MondoAndroidHelper.LogDebug($"MondoAlertsHelper OpenTopicList close picker");
				alertPicker.Visibility = ViewStates.Gone;
				alertTools.Visibility = ViewStates.Visible;
			}
		}

	}
}
