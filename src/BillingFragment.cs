/*
 * Shows a two-page subscription offer built from JSON and reports the user's choices through
 * events. OnCreate posts to the tripwire URL from resources and keeps the reply only if it
 * contains a "page" key; otherwise the built-in default JSON stays. Either way, that text is
 * deserialized into pages. OnCreateView inflates one layout per page and places it in the page-1
 * or page-2 container according to its pagenum. OpenPage and CloseBilling work through the hosting
 * activity, so they need an attached fragment, and they switch containers or hide and show the
 * whole billing screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;

namespace ElbeRel
{
	public class BillingFragment: Android.App.Fragment
	{
		/// <summary>
		/// Taken from the application context; it supplies the fonts applied to every text view
		/// below.
		/// </summary>
		private CaldeNorApp app;
		
		private Slideshow pages;

		private ViewGroup billing_container;

		/// <summary>
		/// Raised by either button on page 1; subscribers should be attached before the view can be
		/// clicked.
		/// </summary>
		public event EventHandler OnBuyMonthlySubscription;
		public event EventHandler OnCompleteSubscription;
		public event EventHandler OnCloseSubscription;

		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			app = (CaldeNorApp) Android.App.Application.Context;

			// SendHTTPPost returns the reply as a string, so OnCreate waits for it; any exception
			// is only logged and the default JSON is kept.
			try
			{
				String playlist_url = GetString(Resource.String.tripwire_url);

				var message = "tripwire=1&platform=1";
				var telritro_http = new MondoHTTPRequest();

				string response = telritro_http.SendHTTPPost( playlist_url, message);

				MondoAndroidHelper.LogDebug("Post:" + message);

				// A reply without "page": is logged and dropped, so tripwire_string keeps its
				// field value.
				if ( response.Contains("\"page\":"))
				{
					MondoAndroidHelper.LogDebug("Repsonse:" + response);

					tripwire_string = response;
				}
				else
				{
					MondoAndroidHelper.LogDebug("Bad Repsonse:" + response);
				}
			}
			catch (Exception ex)
			{
				MondoAndroidHelper.LogException("BillingFragment Create slideshow failed", ex);
			}

			// This runs outside the try, so a reply that passed the check but cannot be parsed
			// throws from OnCreate.
			pages = JsonConvert.DeserializeObject<Slideshow>(tripwire_string);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// A null container is only logged; inflation goes on with no parent.
			if (container == null)
			{
				MondoAndroidHelper.LogDebug("BillingFragment Create created without container, skipping");
			}
			billing_container = container;

			// attachToRoot is false because the framework adds the returned view to the container
			// itself.
			View view = inflater.Inflate(Resource.Layout.fragment_billing, container, false);
			LinearLayout page1 = view.FindViewById<LinearLayout>(Resource.Id.billingPage1);
			LinearLayout page2 = view.FindViewById<LinearLayout>(Resource.Id.billingPage2);

			// For each page entry, one layout is inflated, and each text view or button is filled
			// when its JSON field is non-empty or set to Gone so it takes no space.
			for (var i = 0; i < pages.page.Count(); ++i)
			{
				LinearLayout itemLayout = Activity.LayoutInflater.Inflate(Resource.Layout.layout_billing_page, null) as LinearLayout;
				// -1 is MATCH_PARENT for width and height, so each page fills its container.
				var itemLayoutParams = new LinearLayout.LayoutParams(-1, -1);

				TextView title = itemLayout.FindViewById<TextView>(Resource.Id.billingPageTitle);
				if( !String.IsNullOrEmpty( pages.page[i].title ))
				{
					title.Typeface = app.main_bold_font;
					title.Text = pages.page[i].title;
				} else {
					title.Visibility = Android.Views.ViewStates.Gone;
				}

				TextView subtitle = itemLayout.FindViewById<TextView>(Resource.Id.billing_page_subtitle);
				if( !String.IsNullOrEmpty( pages.page[i].subtitle ))
				{
					subtitle.Typeface = app.main_font;
					subtitle.Text = pages.page[i].subtitle;
				} else {
					subtitle.Visibility = Android.Views.ViewStates.Gone;
				}

				TextView content_title = itemLayout.FindViewById<TextView>(Resource.Id.billing_page_content_title);
				if( !String.IsNullOrEmpty( pages.page[i].content_title ))
				{
					content_title.Typeface = app.main_font;
					content_title.Text = pages.page[i].content_title;
				} else {
					content_title.Visibility = Android.Views.ViewStates.Gone;
				}


				TextView content = itemLayout.FindViewById<TextView>(Resource.Id.billingPageContent);
				if( !String.IsNullOrEmpty( pages.page[i].content ))
				{
					content.Typeface = app.main_font;
					content.Text = pages.page[i].content;
				} else {
					content.Visibility = Android.Views.ViewStates.Gone;
				}

				TextView button_label = itemLayout.FindViewById<TextView>(Resource.Id.billing_page_button_label);
				if( !String.IsNullOrEmpty( pages.page[i].button_label ))
				{
					button_label.Typeface = app.main_bold_font;
					button_label.Text = pages.page[i].button_label;
				} else {
					button_label.Visibility = Android.Views.ViewStates.Gone;
				}
				Button top_button = itemLayout.FindViewById<Button>(Resource.Id.billing_page_top_button);
				if( !String.IsNullOrEmpty( pages.page[i].top_button ))
				{
					top_button.Typeface = app.main_bold_font;
					top_button.Text = pages.page[i].top_button;
				} else {
					top_button.Visibility = Android.Views.ViewStates.Gone;
				}

				Button bottom_button = itemLayout.FindViewById<Button>(Resource.Id.billing_page_bottom_button);
				if( !String.IsNullOrEmpty( pages.page[i].button_text ))
				{
					bottom_button.Typeface = app.main_bold_font;
					bottom_button.Text = pages.page[i].button_text;
				} else {
					bottom_button.Visibility = Android.Views.ViewStates.Gone;
				}
				LinearLayout layout_features = itemLayout.FindViewById<LinearLayout>(Resource.Id.billing_page_features);
				// Each non-empty feature string becomes one inflated row; a null or empty array
				// hides the whole feature block.
				if(( pages.page[i].features != null ) && ( pages.page[i].features.Count() > 0 )) {
					for (var i2 = 0; i2 < pages.page[i].features.Count(); ++i2)
					{
						if(pages.page[i].features[i2] != "")
						{
							LinearLayout itemLayout2 = Activity.LayoutInflater.Inflate(Resource.Layout.layout_billing_page_feature, null) as LinearLayout;
							// -2 is WRAP_CONTENT for height, so feature rows stack at their
							// natural height.
							var itemLayoutParams2 = new LinearLayout.LayoutParams(-1, -2);

							TextView new_text = itemLayout2.FindViewById<TextView>(Resource.Id.billing_page_feature);
							new_text.Typeface = app.main_font;
							new_text.Text = pages.page[i].features[i2];
							layout_features.AddView(itemLayout2, itemLayoutParams2);
						}
					}
				}
				else
				{
					layout_features.Visibility = Android.Views.ViewStates.Gone;
				}


				TextView button_no = itemLayout.FindViewById<TextView>(Resource.Id.billing_close);
				button_no.Typeface = app.main_bold_font;

				// Only pagenum 1 and 2 are placed; a page with any other number is filled in but
				// never added to the view.
				switch (pages.page[i].pagenum)
				{
					case 1:
						MondoAndroidHelper.LogDebug("BillingFragment adding page 1");
						page1.AddView(itemLayout, itemLayoutParams);

						// On page 1, both buttons raise OnBuyMonthlySubscription and the close
						// label closes billing.
						button_no.Text = "NO THANKS";
						button_no.Clickable = true;
						button_no.Click += delegate { CloseBilling(); };

						top_button.Click += delegate { 
							MondoAndroidHelper.LogDebug("BillingFragment Clicking top button");
							OnBuyMonthlySubscription(this, null);
						};

						bottom_button.Click += delegate { 
							MondoAndroidHelper.LogDebug("BillingFragment Clicking bottom button");
							OnBuyMonthlySubscription(this, null);
						};
						break;

					case 2:
						MondoAndroidHelper.LogDebug("BillingFragment adding page 2");
						// Page 2 has no purchase action; a tap anywhere on its container closes
						// billing.
						page2.Clickable = true;
						page2.Click += delegate { CloseBilling(); };

						page2.AddView(itemLayout, itemLayoutParams);

						break;
				}

			}

			return view;
		}

		/// <summary>
		/// Looked up through Activity, so the fragment must be attached. Any number other than 1
		/// shows page 2. The screen that CloseBilling hid is shown again.
		/// </summary>
		public void OpenPage( int page_number )
		{
			LinearLayout page1 = Activity.FindViewById<LinearLayout>(Resource.Id.billingPage1);
			LinearLayout page2 = Activity.FindViewById<LinearLayout>(Resource.Id.billingPage2);
			Activity.FindViewById<RelativeLayout>(Resource.Id.layout_node_billing).Visibility = ViewStates.Visible;
			if(page_number == 1) {
				page1.Visibility = Android.Views.ViewStates.Visible;
				page2.Visibility = Android.Views.ViewStates.Gone;
			} else {
				page1.Visibility = Android.Views.ViewStates.Gone;
				page2.Visibility = Android.Views.ViewStates.Visible;
			}
		}

		private void FinishBilling()
		{
			OnCompleteSubscription(this, null);
		}
		public void CloseBilling()
		{
			// Hides the billing node found through Activity, then tells listeners it closed;
			// OpenPage makes the same node visible again.
			RelativeLayout billing_screen = Activity.FindViewById<RelativeLayout>(Resource.Id.layout_node_billing);
			billing_screen.Visibility = ViewStates.Gone;
			OnCloseSubscription(this, null);
		}

		/// <summary>
		/// Fallback slideshow JSON: the pagenum 1 entry holds the trial offer with its features and
		/// price button, and the pagenum 2 entry holds the confirmation text.
		/// </summary>
		private string tripwire_string = "{\"page\":[{\"pagenum\":\"1\",\"title\":\"FREE 30 DAY TRIAL\",\"top_button\":\"TRY PRO\",\"features\":[\"Unlimited Topics\",\"Unlimited Searches\",\"Bulk Compose Posts\",\"Bulk Share Posts\",\"Integrated with Social Media Services\"],\"button_text\":\"$12.95/MO\"},{\"pagenum\":\"2\",\"title\":\"CONGRATULATIONS\",\"content\":\"Enjoy your Free\\n30 Day Trial!\"}]}";
	}
}
