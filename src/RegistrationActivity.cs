/*
 * Runs a multi-page account-setup wizard inside one activity. Eight page containers from the
 * Registration layout are shown one at a time by OpenPage, which records the number in
 * current_page_number for OnBackPressed. OnCreate fetches the slideshow text from the server,
 * falling back to the built-in JSON, and inflates one view per entry into container 1, 2, 5 or 7.
 * It also wires the email/password/country form, the option checkboxes and the billing fragment.
 * Form events fill mEmailAddress, mPassword and mCountry, which RegisterNew and AgreeOptions send
 * to the registration key helper on worker threads. The stored registration details then decide
 * between page 4, page 7, the verification activity or Finish, and verification and billing
 * results come back through OnActivityResult.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Gcm.Client;
using ElbeRel;
using Android.App;
using System.Linq;
using AndroidFlowLayout;
using Newtonsoft.Json;

namespace ElbeRel
{
    /// <summary>
    /// Because orientation and screen-size changes are listed in ConfigurationChanges, Android does
    /// not recreate the activity on rotation; it calls OnConfigurationChanged instead, so fields
    /// such as current_page_number and the inflated pages survive a turn of the device.
    /// </summary>
    [Activity(Label = "  Free CaldeNor Account Setup", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/AppTheme")]

    public class RegistrationActivity : Activity
    {
        /// <summary>
        /// Request code for VerificationActivity; OnActivityResult matches on it to mark the
        /// account Registered or to clear the stored key.
        /// </summary>
        private const int ACTIVITY_VERIFICATION = 0;
        /// <summary>
        /// Request code whose Ok result in OnActivityResult either finishes at once (already
        /// registered) or starts verification, and whose other results cancel the wizard.
        /// </summary>
        private const int ACTIVITY_OPTIONS = 1;
        /// <summary>
        /// Request code for the purchase flow; its result is handed to the billing handler before
        /// the subscription state is read again.
        /// </summary>
        private const int ACTIVITY_BILLING = 1001;

        /// <summary>
        /// Filled from the email field on every keystroke, then replaced by the validated, trimmed
        /// address or "" by ValidateEmail.
        /// </summary>
        private string mEmailAddress = "";
        private string mScreenName = "";
        /// <summary>
        /// Raw text while typing; ValidatePassword replaces it with the trimmed password or "" when
        /// it is shorter than 6 characters.
        /// </summary>
        private string mPassword = "";
        /// <summary>
        /// Starts as a single space, which every country check treats as "no country chosen"
        /// because they trim or test for whitespace.
        /// </summary>
        private string mCountry = " ";
        /// <summary>
        /// Country codes in the same order as the countries spinner, so a spinner position is an
        /// index into this array.
        /// </summary>
        private string[] countryCodes;
        /// <summary>
        /// Built-in slideshow JSON used when the server reply fails or lacks "page":. Each entry's
        /// pagenum picks a container in OnCreate (1, 2, 5 or 7); the optional keys title, subtitle,
        /// content_title, content, features, button_label and button_text each fill one view, and a
        /// missing key hides that view.
        /// </summary>
        private string slideshow_string = "{\"page\": [" +
            "{\"pagenum\":\"1\"," +
            "\"title\":\"WELCOME\"," +
            "\"subtitle\":\"Video Content Discovery\"," +
            "\"content\":\"Videos that match your interests\n\nContinuous Streams\n\nMore Sources than other Apps\n\nSocial Media Bulk Sharing\"" +
            "}," +
            "{\"pagenum\":\"2\"," +
            "\"title\":\"STEP 1\"," +
            "\"subtitle\":\"Create Your Account\"," +
            "\"content\":\"Personalize your profile to sync\nto all devices.\"" +
            "}," +
            "{\"pagenum\":\"5\"," +
            "\"title\":\"STEP 2\"," +
            "\"subtitle\":\"Pick 3 Searches\"," +
            "\"content_title\":\"Name a topic\nPick 3 Searches. It's free!\"," +
            "\"content\":\"We build personalized video\nstreams that match your topic\nsearches\n\nWe tell you when your video\nstreams are ready.\""+
            "}," +
            "{\"pagenum\":\"7\"," +
            "\"title\":\"CONGRATULATIONS!\"," +
            "\"content\":\"Plan to share lots of\nVideo on Social Media?\nTry our Pro version\"," +
            "\"features\":[\"More topics and searches\",\"Bulk edit posts\",\"Bulk share on social media\"]," +
            "\"button_label\":\"FREE 30 DAY TRIAL\","+
            "\"button_text\":\"TRY PRO\""+ 
            "}]}";
        /// <summary>
        /// Shared by RegisterNew and ForgotPassword; AgreeOptions creates its own local helper
        /// instead of using this one.
        /// </summary>
        private TelritroRegistrationKeyHelper mRegistrationKeyHelper;
        /// <summary>
        /// Owns the alert (topic) editor opened on page 6; its OnTopicsFinished event moves the
        /// wizard to page 7.
        /// </summary>
        private MondoAlertsHelper mAlertsHelper;
        /// <summary>
        /// Overlay shown while worker-thread requests run; each async method hides it again in a
        /// finally block.
        /// </summary>
        private BusyAnimation mBusyAnimation;
        /// <summary>
        /// Set up in OnCreate; OnConfigurationChanged reads requested_orientation to decide whether
        /// to re-layout the screen.
        /// </summary>
        private OrientationHelper mOrientationHelper;
        /// <summary>
        /// The application object, read again in OnStart; it holds the fonts, registration details
        /// and option details used throughout.
        /// </summary>
        private CaldeNorApp app;
        /// <summary>
        /// Billing connection created in OnCreate and used by BuySubscription, OnActivityResult,
        /// OnStop and OnDestroy, so those all assume OnCreate has run.
        /// </summary>
        private CaldeNorSubscribe subscribe;

        /// <summary>
        /// Fragment declared in the layout; OnCreate subscribes to its complete, close and
        /// monthly-purchase events.
        /// </summary>
        private BillingFragment billing_fragment;
        /// <summary>
        /// Deserialized slideshow; its page list drives the inflation loop in OnCreate.
        /// </summary>
        private Slideshow pages;

        /// <summary>
        /// Page currently shown; OnBackPressed uses it to decide whether to step back, leave the
        /// app or ignore the key.
        /// </summary>
        private int current_page_number;
        /// <summary>
        /// Re-entry guards: each flag stays true while its operation runs so repeated taps return
        /// at once.
        /// </summary>
        private bool register_new_flag = false;
        private bool saving_options = false;
        private bool agree_options_flag = false;
        private bool finishing = false;

        /// <summary>
        /// Derives from Java.Lang.Object so an instance can be passed to Android APIs that take
        /// Java objects, carrying one search_terms string.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public string search_terms { get; set; }
        }

        /// <summary>
        /// Separator sets for splitting text into lines, comma-separated records and pipe-separated
        /// terms respectively.
        /// </summary>
        private char[] line_separators = new char[] { '\n', '\r' };
        private char[] record_separators = new char[] { ',' };
        private char[] term_separators = new char[] { '|' };



        /// <summary>
        /// Does the whole wizard setup in a fixed order: fetch and parse the slideshow, set the
        /// orientation policy, call base.OnCreate, set the layout, build the slideshow pages, then
        /// wire the form, options, billing and alert events and open the first page. The layout
        /// must be set before any FindViewById call below.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity Create");
            // The GotoTopic extra starts the wizard at page 5, blanks page 5's title and keeps an
            // already registered user in the activity.
            bool goto_step_3 = Intent.GetBooleanExtra("GotoTopic", false);

            app = (CaldeNorApp)Android.App.Application.Context;
            // Finish only asks Android to close the activity, so the rest of OnCreate still runs
            // after this branch.
            if (app.IsRegistered && !goto_step_3)
            {
                // Already Registered.
                SetResult(Result.Ok, Intent);
                Finish();
            }

            // The slideshow request is an HTTP post made on a worker thread before any layout is
            // set. OnCreate waits for it to return or fail.
            try
            {
                string uri = GetString(Resource.String.community_url);
                string content = "slideshow=1";
                MondoHTTPRequest helper = new MondoHTTPRequest();
                // Task.Run(...).Result blocks the UI thread until the post completes; an exception
                // thrown by the post surfaces here wrapped in an AggregateException and is caught
                // below.
                string jsonResponse = Task.Run(() => helper.SendHTTPPost(uri, content)).Result;
                MondoAndroidHelper.LogDebug("Post:" + content);
                // Any reply without "page": keeps the built-in JSON; a null reply throws on
                // Contains and is caught by the same handler, with the same fallback.
                if (jsonResponse.Contains("\"page\":"))
                {
                    MondoAndroidHelper.LogDebug("Repsonse:" + jsonResponse);
                    slideshow_string = jsonResponse;
                }
                else
                {
                    MondoAndroidHelper.LogDebug("Bad Repsonse:" + jsonResponse);
                }
            }
            catch (Exception exc)
            {
                MondoAndroidHelper.LogException("RegistrationActivity Create slideshow failed", exc);
            }
            pages = JsonConvert.DeserializeObject<Slideshow>(slideshow_string);

            mAlertsHelper = new MondoAlertsHelper(this, true);

            mOrientationHelper = new OrientationHelper(global::Android.App.Application.Context);
            mOrientationHelper.SetDevice();
            // Tablets may turn freely within portrait-style settings, while phones are locked to
            // portrait both in Android and in the helper's recorded setting.
            if (mOrientationHelper.is_tablet)
            {
                mOrientationHelper.requested_orientation = OrientationHelper.orientation_settings.Portrait_variable;
            }
            else
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                mOrientationHelper.requested_orientation = OrientationHelper.orientation_settings.Portrait_fixed;
            }

            base.OnCreate(bundle);
            // A window feature has to be requested before SetContentView, which is why this call
            // comes first.
            RequestWindowFeature(WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.Registration);
            LinearLayout RegistrationPage1 = FindViewById<LinearLayout>(Resource.Id.registrationPage1);
            LinearLayout RegistrationPage2 = FindViewById<LinearLayout>(Resource.Id.registrationPage2);
            LinearLayout RegistrationPage3 = FindViewById<LinearLayout>(Resource.Id.registrationPage3);
            LinearLayout RegistrationPage4 = FindViewById<LinearLayout>(Resource.Id.registrationPage4);
            LinearLayout RegistrationPage5 = FindViewById<LinearLayout>(Resource.Id.registrationPage5);
            LinearLayout RegistrationPage6 = FindViewById<LinearLayout>(Resource.Id.registrationPage6);
            LinearLayout RegistrationPage7 = FindViewById<LinearLayout>(Resource.Id.registrationPage7);
            LinearLayout RegistrationPage8 = FindViewById<LinearLayout>(Resource.Id.registrationPage8);

            billing_fragment = FragmentManager.FindFragmentById<BillingFragment>(Resource.Id.billing_fragment);
            // Completing or closing a subscription in the billing fragment both return the wizard
            // to the congratulations page 7.
            billing_fragment.OnCompleteSubscription += delegate (object sender, EventArgs e)
            {
                OpenPage(7);
            };
            billing_fragment.OnCloseSubscription += delegate (object sender, EventArgs e)
            {
                OpenPage(7);
            };

            // Each slideshow entry gets its own inflated RegistrationPage view, filled from the
            // entry and then placed into the container matching its pagenum.
            for (int p = 0; p < pages.page.Count(); p++)
            {

                // Inflated with no parent; the MatchParent params created next are applied when
                // the view is added in the switch below.
                LinearLayout layout = LayoutInflater.Inflate(Resource.Layout.RegistrationPage, null, false) as LinearLayout;
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                TextView titleField = layout.FindViewById<TextView>(Resource.Id.pageTitle);
                // Each optional text field follows the same rule: a null or empty value removes
                // the view with Gone so it takes no space; otherwise the font and text are set.
                if (!string.IsNullOrEmpty(pages.page[p].title))
                {
                    titleField.Typeface = app.main_bold_font;
                    // With GotoTopic the page 5 title becomes a single space rather than Gone, so
                    // the title line keeps its height while showing nothing.
                    if ((pages.page[p].pagenum == 5) && (goto_step_3))
                    {
                        titleField.Text = " ";
                    }
                    else
                    {
                        titleField.Text = pages.page[p].title;
                    }
                }
                else
                {
                    titleField.Visibility = ViewStates.Gone;
                }
                TextView subtitleField = layout.FindViewById<TextView>(Resource.Id.pageSubtitle);
                if (!string.IsNullOrEmpty(pages.page[p].subtitle))
                {
                    subtitleField.Typeface = app.main_font;
                    subtitleField.Text = pages.page[p].subtitle;
                }
                else
                {
                    subtitleField.Visibility = ViewStates.Gone;
                }
                TextView contenttitleField = layout.FindViewById<TextView>(Resource.Id.pageContentTitle);
                if (!string.IsNullOrEmpty(pages.page[p].content_title))
                {
                    contenttitleField.Typeface = app.main_font;
                    contenttitleField.Text = pages.page[p].content_title;
                    contenttitleField.SetLineSpacing(0, 1.1f);
                }
                else
                {
                    contenttitleField.Visibility = ViewStates.Gone;
                }
                TextView contentField = layout.FindViewById<TextView>(Resource.Id.pageContent);
                if (!string.IsNullOrEmpty(pages.page[p].content))
                {
                    contentField.Typeface = app.main_font;
                    contentField.Text = pages.page[p].content;
                }
                else
                {
                    contentField.Visibility = ViewStates.Gone;
                }
                TextView buttonlabelField = layout.FindViewById<TextView>(Resource.Id.pageButtonLabel);
                if (!string.IsNullOrEmpty(pages.page[p].button_label))
                {
                    buttonlabelField.Typeface = app.main_bold_font;
                    buttonlabelField.Text = pages.page[p].button_label;
                }
                else
                {
                    buttonlabelField.Visibility = ViewStates.Gone;
                }
                Button pageButton = layout.FindViewById<Button>(Resource.Id.pageButton);
                if (!string.IsNullOrEmpty(pages.page[p].button_text))
                {
                    pageButton.Typeface = app.main_bold_font;
                    pageButton.Text = pages.page[p].button_text;
                    // A button_text turns on the page button, which opens the billing overlay
                    // through OpenBilling.
                    pageButton.Click += delegate (object sender, EventArgs e)
                    {
                        OpenBilling();
                    };
                }
                else
                {
                    pageButton.Visibility = ViewStates.Gone;
                }

                TextView licenceField = layout.FindViewById<TextView>(Resource.Id.pageLicenceDetails);
                licenceField.Typeface = app.main_font;
                TextView footnoteField = layout.FindViewById<TextView>(Resource.Id.pageFootnote);
                footnoteField.Typeface = app.main_font;
                LinearLayout featureslayout = layout.FindViewById<LinearLayout>(Resource.Id.featuresLayout);

                // A null or empty features list hides the container; otherwise one
                // SlideshowFeaturePage row is added per non-empty string and empty strings are
                // skipped. The built-in page 7 has three features, giving three rows, but case 7
                // below hides this container anyway.
                if ((pages.page[p].features == null) || (pages.page[p].features.Count() == 0))
                {
                    featureslayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    for (int f = 0; f < pages.page[p].features.Count(); f++)
                    {

                        if (pages.page[p].features[f] != "")
                        {
                            LinearLayout nestedlayout = LayoutInflater.Inflate(Resource.Layout.SlideshowFeaturePage, null, false) as LinearLayout;
                            LinearLayout.LayoutParams nestedParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                            TextView nestedfield = nestedlayout.FindViewById<TextView>(Resource.Id.pageFeature);
                            nestedfield.Typeface = app.main_font;
                            nestedfield.Text = pages.page[p].features[f];
                            featureslayout.AddView(nestedlayout, nestedParams);
                        }
                    }
                }
                TextView contactField = layout.FindViewById<TextView>(Resource.Id.pageContact);
                contactField.Typeface = app.main_bold_font;

                // The pagenum chooses the container: pages 1 and 2 go to the form on page 3 when
                // tapped, and page 5 opens the alert editor on page 6. Page 7 shows the end layout
                // and turns the contact text into a NEXT link to page 8. Entries with any other
                // pagenum are inflated but never added to the screen.
                switch (pages.page[p].pagenum)
                {
                    case (1):
                        MondoAndroidHelper.LogDebug("RegistrationActivity adding page 1");
                        RegistrationPage1.Clickable = true;
                        RegistrationPage1.Click += delegate (object sender, EventArgs e)
                        {
                            OpenPage(3);
                        };
                        RegistrationPage1.AddView(layout, layoutParams);
                        break;
                    case (2):
                        MondoAndroidHelper.LogDebug("RegistrationActivity adding page 2");
                        RegistrationPage2.Clickable = true;
                        RegistrationPage2.Click += delegate (object sender, EventArgs e)
                        {
                            OpenPage(3);
                        };
                        RegistrationPage2.AddView(layout, layoutParams);
                        break;
                    case (5):
                        MondoAndroidHelper.LogDebug("RegistrationActivity adding page 5");
                        RegistrationPage5.Clickable = true;
                        RegistrationPage5.Click += delegate (object sender, EventArgs e)
                        {
                            OpenPage(6);
                        };
                        RegistrationPage5.AddView(layout, layoutParams);
                        break;
                    case (7):
                        MondoAndroidHelper.LogDebug("RegistrationActivity adding page 7");
                        // On the final page the result image replaces the logo and the
                        // end-of-steps block is shown.
                        layout.FindViewById<LinearLayout>(Resource.Id.step_end_layout).Visibility = ViewStates.Visible;
                        layout.FindViewById<ImageView>(Resource.Id.regLogo).Visibility = ViewStates.Gone;
                        layout.FindViewById<ImageView>(Resource.Id.regResult).Visibility = ViewStates.Visible;
                        featureslayout.Visibility = ViewStates.Gone;
                        contactField.Text = "NEXT";
                        contactField.Clickable = true;
                        contactField.Click += delegate (object sender, EventArgs e)
                        {
                            OpenPage(8);
                        };
                        RegistrationPage7.AddView(layout, layoutParams);
                        break;

                }

                // This sits inside the per-page loop, so a new CaldeNorSubscribe is created and
                // set up once per slideshow entry. Only the last one is kept in the field.
                subscribe = new CaldeNorSubscribe();
                subscribe.BillingSetup(this);
            }

            // Page 8 is a fixed part of the layout, not a slideshow entry, so only fonts are
            // applied to its text.
            TextView licenceTitleField = RegistrationPage8.FindViewById<TextView>(Resource.Id.licenceTitle);
            licenceTitleField.Typeface = app.main_bold_font;
            TextView line1 = RegistrationPage8.FindViewById<TextView>(Resource.Id.licenceLine1);
            line1.Typeface = app.main_font;
            TextView line2 = RegistrationPage8.FindViewById<TextView>(Resource.Id.licenceLine2);
            line2.Typeface = app.main_font;
            TextView line3 = RegistrationPage8.FindViewById<TextView>(Resource.Id.licenceLine3);
            line3.Typeface = app.main_font;
            TextView line4 = RegistrationPage8.FindViewById<TextView>(Resource.Id.licenceLine4);
            line4.Typeface = app.main_bold_font;
            TextView footnote_agree = RegistrationPage8.FindViewById<TextView>(Resource.Id.footnote_onAgree);
            footnote_agree.Typeface = app.main_bold_font;

            RegistrationPage8.Clickable = true;
            // The container, both X buttons and the footnote all call FinishRegistration, whose
            // finishing flag lets only the first tap set the result and close.
            RegistrationPage8.Click += delegate (object sender, EventArgs e)
            {
                FinishRegistration();
            };

            View xbutton1 = RegistrationPage8.FindViewById<LinearLayout>(Resource.Id.license_X1);
            xbutton1.Clickable = true;
            xbutton1.Click += delegate (object sender, EventArgs e)
            {
                FinishRegistration();
            };
            View xbutton2 = RegistrationPage8.FindViewById<LinearLayout>(Resource.Id.license_X2);
            xbutton2.Clickable = true;
            xbutton2.Click += delegate (object sender, EventArgs e)
            {
                FinishRegistration();
            };
            View footNoteButton = RegistrationPage8.FindViewById<LinearLayout>(Resource.Id.footNote);
            footNoteButton.Clickable = true;
            footNoteButton.Click += delegate (object sender, EventArgs e)
            {
                FinishRegistration();
            };

            // Tapping blank space on the form page closes the soft keyboard.
            RegistrationPage3.Clickable = true;
            RegistrationPage3.Click += delegate (object sender, EventArgs e)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(RegistrationPage3.WindowToken, 0);
            };

            FindViewById<TextView>(Resource.Id.txtEmail).Typeface = app.main_bold_font;
            EditText mEmailEditField = FindViewById<EditText>(Resource.Id.emailEditText);
            mEmailEditField.Typeface = app.main_font;

            FindViewById<TextView>(Resource.Id.txtEmailError).Typeface = app.main_bold_font;
            EditText mPasswordEditField = FindViewById<EditText>(Resource.Id.passwordEditText);
            mPasswordEditField.Typeface = app.main_font;

            FindViewById<TextView>(Resource.Id.txtPasswordError).Typeface = app.main_bold_font;
            Button mForgotPasswordButton = FindViewById<Button>(Resource.Id.forgotPasswordButton);
            mForgotPasswordButton.Typeface = app.main_bold_font;

            FindViewById<TextView>(Resource.Id.txtCountry).Typeface = app.main_bold_font;
            Spinner mCountrySpinner = FindViewById<Spinner>(Resource.Id.countrySpinner);

            FindViewById<TextView>(Resource.Id.txtCountryError).Typeface = app.main_bold_font;

            Button mFreeAccountButton = FindViewById<Button>(Resource.Id.freeAccountButton);
            mFreeAccountButton.Typeface = app.main_bold_font;


            // Registers the device for push messages with the sender IDs declared by the broadcast
            // receiver.
            GcmClient.Register(this, GcmBroadcastReceiver.SENDER_IDS);

            mRegistrationKeyHelper = new TelritroRegistrationKeyHelper();

            mEmailEditField.TextChanged += mEmailEditField_TextChanged;
            mEmailEditField.FocusChange += mEmailEditField_FocusChange;
            mPasswordEditField.TextChanged += mPasswordEditField_TextChanged;

            mPasswordEditField.FocusChange += mPasswordEditField_FocusChange;
            // Enter key-down in the password field is marked handled so the field does not act on
            // it; every other key passes through unhandled.
            mPasswordEditField.KeyPress += (object sender, View.KeyEventArgs e) =>
            {
                e.Handled = false;
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    e.Handled = true;
                }
            };

            mForgotPasswordButton.Click += ForgotPasswordButtonClick;

            // Populate the countries dropdown box.
            ArrayAdapter adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.countries, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Resource.Layout.spinner_text);
            mCountrySpinner.Adapter = adapter;
            mCountrySpinner.ItemSelected += countrySpinner_itemSelected;


            mFreeAccountButton.Click += FreeAccountButtonClick;

            countryCodes = this.Resources.GetStringArray(Resource.Array.country_codes);

            FindViewById<TextView>(Resource.Id.opt_license_caption).Typeface = app.main_bold_font;
            // The option checkboxes are only fetched here; their checked values are read later by
            // OpenPage (page 6) and SaveOptionsToRegKey.
            CheckBox opt_buy = FindViewById<CheckBox>(Resource.Id.opt_nopurchase_checkbox);

            FindViewById<TextView>(Resource.Id.opt_nopurchase_caption).Typeface = app.main_font;
            CheckBox opt_complete = FindViewById<CheckBox>(Resource.Id.opt_incomplete_checkbox);

            FindViewById<TextView>(Resource.Id.opt_incomplete_caption1).Typeface = app.main_font;
            CheckBox opt_notifications = FindViewById<CheckBox>(Resource.Id.opt_notifications_checkbox);

            FindViewById<TextView>(Resource.Id.opt_notifications_caption).Typeface = app.main_font;
            CheckBox opt_emails = FindViewById<CheckBox>(Resource.Id.opt_emails_checkbox);

            FindViewById<TextView>(Resource.Id.opt_emails_caption).Typeface = app.main_font;
            CheckBox opt_accept = FindViewById<CheckBox>(Resource.Id.opt_accept_checkbox);

            TextView opt_cancel_button = FindViewById<TextView>(Resource.Id.opt_caption_text);
            opt_cancel_button.Typeface = app.main_font;
            // LinkMovementMethod makes links inside the caption text respond to taps.
            opt_cancel_button.MovementMethod = new LinkMovementMethod();

            TextView opt_license_checkbox_error = FindViewById<TextView>(Resource.Id.opt_license_checkbox_error);
            opt_license_checkbox_error.Typeface = app.main_bold_font;

            TextView opt_license_text = FindViewById<TextView>(Resource.Id.opt_license_text);
            opt_license_text.Typeface = app.main_bold_font;
            opt_license_text.MovementMethod = new LinkMovementMethod();

            Button optionsContinueButton = FindViewById<Button>(Resource.Id.opt_continue_button);

            // Only changes the look of the Continue button and the licence error; the button stays
            // clickable, and AgreeOptions checks the box again itself.
            opt_accept.Click += delegate (object sender, EventArgs e)
            {
                if (opt_accept.Checked)
                {
                    RegLicenseErrorShown = false;
                    optionsContinueButton.SetBackgroundResource(Resource.Drawable.BlueButton);
                    optionsContinueButton.SetTextColor(Color.ParseColor("#ffffffff"));
                }
                else
                {
                    RegLicenseErrorShown = true;
                    optionsContinueButton.SetBackgroundResource(Resource.Drawable.GrayZB3);
                    optionsContinueButton.SetTextColor(Color.ParseColor("#65cdc4"));
                }
            };

            // Tapping the page 6 background closes the soft keyboard.
            RegistrationPage6.Click += delegate (object sender, EventArgs e)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(RegistrationPage6.WindowToken, 0);
            };

            // When the topic editor finishes, the trial panel is hidden, isAccountSubscribed is
            // stored as true in the app's private preferences, and the wizard moves to page 7.
            // Commit writes the preference synchronously before the page changes.
            mAlertsHelper.OnTopicsFinished += delegate
            {
                FindViewById<LinearLayout>(Resource.Id.slideshow_trialLayout).Visibility = ViewStates.Gone;
                ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).Edit();
                editor.PutBoolean("isAccountSubscribed", true);
                editor.Commit();

                OpenPage(7);
            };


            // The monthly purchase option always asks for term 0.
            billing_fragment.OnBuyMonthlySubscription += delegate (object sender, EventArgs e)
            {
                BuySubscription(0);
            };

            // Keeps the keyboard closed when the window first appears, even though the form has
            // text fields.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            mBusyAnimation = new BusyAnimation(this);
            // Jumping to page 5 also makes sure the busy overlay is hidden.
            if (goto_step_3)
            {
                mBusyAnimation.show_busy_animation(false);
                OpenPage(5);
            }
            else
            {
                OpenPage(1);
            }

            // A stored key whose state is still Pending means the account was created but not
            // verified, so the wizard goes straight to verification. This is checked once here:
            // OnStart runs again on the return from verification, before its result is handled.
            MondoRegistrationDetails details = app.RegistrationDetails;
            if ((!string.IsNullOrWhiteSpace(details.RegistrationKey)) && (details.RegistrationState == TelritroRegistrationState.Pending))
            {
                // We already have a registration key but we aren't active yet.  Launch the verification screen.
                var intentVerification = new Intent(this, typeof(VerificationActivity));
                intentVerification.PutExtra("EmailAddress", details.EmailAddress);
                intentVerification.PutExtra("RegKey", details.RegistrationKey);
                // The outcome comes back through OnActivityResult under ACTIVITY_VERIFICATION.
                StartActivityForResult(intentVerification, ACTIVITY_VERIFICATION);
            }

            // Records one screen view for analytics each time the activity is created.
            app.TrackScreenView("RegistrationScreen");

          }

        /// <summary>
        /// ServiceDisconnect also runs in OnStop, so on a normal stop-then-destroy it is called
        /// twice.
        /// </summary>
        protected override void OnDestroy()
        {
            // Unbind from the billing service and cleanup references.
            subscribe.ServiceDisconnect();

            base.OnDestroy();
        }


        /// <summary>
        /// Runs on every return to the foreground and refills the form from the stored registration
        /// details, so the email field and country choice follow what is saved rather than any
        /// unsaved edits.
        /// </summary>
        protected override void OnStart()
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity Start");
            base.OnStart();
            app = (CaldeNorApp)Android.App.Application.Context;

            MondoRegistrationDetails details = app.RegistrationDetails;

            // Set default registration display for user.
            EditText mEmailEditField = FindViewById<EditText>(Resource.Id.emailEditText);
            mEmailEditField.Text = details.EmailAddress;

            Spinner mCountrySpinnerField = FindViewById<Spinner>(Resource.Id.countrySpinner);
            mCountry = details.Country;
            // Looks up the stored country code in countryCodes; because the spinner uses the same
            // order, that index selects the matching country name.
            int pos = Array.IndexOf(countryCodes, mCountry);
            mCountrySpinnerField.SetSelection(pos);

            MondoAndroidHelper.LogDebug("Registration Key = " + (string.IsNullOrWhiteSpace(details.RegistrationKey) ? "(none)" : "(set)"));
            MondoAndroidHelper.LogDebug("Registration State = " + details.RegistrationState.ToString());

            Button optionsContinueButton = FindViewById<Button>(Resource.Id.opt_continue_button);
            optionsContinueButton.Typeface = app.main_bold_font;
            // The async lambda awaits AgreeOptions on the UI thread, so AgreeOptions' own flag is
            // what stops a second tap while one is running.
            optionsContinueButton.Click += new EventHandler(async (sender, e) => await AgreeOptions(sender, e));
        }

        /// <summary>
        /// Shows the container for page_number and sets every other one to Gone. Entering page 4
        /// presets the contact checkboxes from the country, and entering page 6 passes them to the
        /// alert editor. A number outside 1 to 8 only updates current_page_number and leaves the
        /// screen unchanged.
        /// </summary>
        private void OpenPage(int page_number)
        {
            MondoAndroidHelper.LogDebug("Registration OpenPage = " + page_number);
            current_page_number = page_number;

            // The containers are looked up again on each call instead of being kept in fields.
            LinearLayout RegistrationPage1 = FindViewById<LinearLayout>(Resource.Id.registrationPage1);
            LinearLayout RegistrationPage2 = FindViewById<LinearLayout>(Resource.Id.registrationPage2);
            LinearLayout RegistrationPage3 = FindViewById<LinearLayout>(Resource.Id.registrationPage3);
            LinearLayout RegistrationPage4 = FindViewById<LinearLayout>(Resource.Id.registrationPage4);
            LinearLayout RegistrationPage5 = FindViewById<LinearLayout>(Resource.Id.registrationPage5);
            LinearLayout RegistrationPage6 = FindViewById<LinearLayout>(Resource.Id.registrationPage6);
            LinearLayout RegistrationPage7 = FindViewById<LinearLayout>(Resource.Id.registrationPage7);
            LinearLayout RegistrationPage8 = FindViewById<LinearLayout>(Resource.Id.registrationPage8);

            CheckBox allow_notifications_checkBox = FindViewById<CheckBox>(Resource.Id.opt_notifications_checkbox);
            CheckBox allow_email_checkBox = FindViewById<CheckBox>(Resource.Id.opt_emails_checkbox);

            switch (current_page_number)
            {
                case (1):
                    RegistrationPage1.Visibility = ViewStates.Visible;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Gone;
                    break;
                case (2):
                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Visible;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Gone;
                    break;
                case (3):
                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Visible;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Gone;
                    break;
                case (4):

                    // For the country code "CA" both contact checkboxes start unchecked, and for
                    // any other code they start checked. This runs on every visit to page 4, so
                    // stepping back and forward resets any change the user made.
                    if (mCountry == "CA")
                    {
                        allow_email_checkBox.Checked = false;
                        allow_notifications_checkBox.Checked = false;
                    }
                    else
                    {
                        allow_email_checkBox.Checked = true;
                        allow_notifications_checkBox.Checked = true;
                    }

                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Visible;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Gone;
                    break;
                case (5):
                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Visible;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Gone;
                    break;
                case (6):
                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Visible;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Gone;

                    // The page 4 checkbox values become the defaults of the new alert, and "0" is
                    // the id handed to EditAlert for it.
                    mAlertsHelper.defaultAllowEmail = allow_email_checkBox.Checked;
                    mAlertsHelper.defaultAllowNotification = allow_notifications_checkBox.Checked;
                    mAlertsHelper.EditAlert("0");
                    break;
                case (7):
                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Visible;
                    RegistrationPage8.Visibility = ViewStates.Gone;
                    break;
                case (8):
                    RegistrationPage1.Visibility = ViewStates.Gone;
                    RegistrationPage2.Visibility = ViewStates.Gone;
                    RegistrationPage3.Visibility = ViewStates.Gone;
                    RegistrationPage4.Visibility = ViewStates.Gone;
                    RegistrationPage5.Visibility = ViewStates.Gone;
                    RegistrationPage6.Visibility = ViewStates.Gone;
                    RegistrationPage7.Visibility = ViewStates.Gone;
                    RegistrationPage8.Visibility = ViewStates.Visible;
                    break;
            }
        }

        /// <summary>
        /// On page 1 back closes this activity and the ones below it with the same affinity. Pages
        /// 2 to 4 step back one page, so page 3 returns to page 2. From page 5 onward the key is
        /// ignored, because base.OnBackPressed is never called.
        /// </summary>
        public override void OnBackPressed()
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity OnBackPressed...");
            if (current_page_number == 1)
            {
                FinishAffinity();
                MondoAndroidHelper.LogDebug("RegistrationActivity OnBackPressed Done");
            }
            else if (current_page_number < 5)
            {
                OpenPage(current_page_number - 1);
            }
        }


        /// <summary>
        /// Only logs, then defers to the base class.
        /// </summary>
        protected override void OnRestart()
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity Restart");
            base.OnRestart();
        }

        protected override void OnResume()
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity Resume");
            base.OnResume();
        }

        /// <summary>
        /// Releases the billing service before stopping, then saves the application configuration
        /// after base.OnStop.
        /// </summary>
        protected override void OnStop()
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity Stop");
            subscribe.ServiceDisconnect();

            base.OnStop();
            app.SaveConfig();
        }


        /// <summary>
        /// Routes each returning activity by request code. Billing results go to the billing
        /// handler, and the subscription state then picks the fragment's page 2 or the wizard's
        /// page 7. Verification Ok marks the account Registered and closes with Ok, while FirstUser
        /// clears the key so the user can register again. Any other verification result changes
        /// nothing.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            MondoAndroidHelper.LogDebug(string.Format("RegistrationActivity OnActivityResult({0}, {1})", requestCode, resultCode));
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == ACTIVITY_BILLING)
            {
                subscribe._serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
                // BillingSetup is called again so that isAccountSubscribed, read on the next line,
                // reflects the purchase just handled.
                subscribe.BillingSetup(this);
                if (subscribe.isAccountSubscribed)
                {
                    FragmentManager.FindFragmentById<BillingFragment>(Resource.Id.billing_fragment).OpenPage(2);
                }
                else
                {
                    OpenPage(7);
                }
            }
            else if (requestCode == ACTIVITY_VERIFICATION)
            {
                MondoAndroidHelper.LogDebug("RegistrationActivity return from verification");
                if (resultCode == Result.Ok)
                {
                    MondoRegistrationDetails details = app.RegistrationDetails;
                    // The changed details are assigned back to app.RegistrationDetails so the
                    // application stores the new state.
                    details.RegistrationState = TelritroRegistrationState.Registered;
                    app.RegistrationDetails = details;
                    SetResult(Result.Ok, Intent);
                    Finish();
                }
                else if (resultCode == Result.FirstUser)
                {
                    MondoRegistrationDetails details = app.RegistrationDetails;
                    // Clearing the key and setting state Unknown means the next AgreeOptions call
                    // sees no key and registers from scratch.
                    details.RegistrationKey = string.Empty;
                    details.RegistrationState = TelritroRegistrationState.Unknown;
                    app.RegistrationDetails = details;
                }
            }
            else if (requestCode == ACTIVITY_OPTIONS)
            {
                MondoAndroidHelper.LogDebug("RegistrationActivity return from options");
                if (resultCode == Result.Ok)
                {
                    if (app.IsRegistered)
                    {
                        // Already registered so finish now.
                        SetResult(Result.Ok, Intent);
                        Finish();
                    }
                    else
                    {
                        // Otherwise, start verification step.
                        var intentVerification = new Intent(this, typeof(VerificationActivity));
                        MondoRegistrationDetails details = app.RegistrationDetails;
                        intentVerification.PutExtra("EmailAddress", details.EmailAddress);
                        intentVerification.PutExtra("RegKey", details.RegistrationKey);
                        StartActivityForResult(intentVerification, ACTIVITY_VERIFICATION);
                    }
                }
                else
                {
                    // Any result other than Ok from the options step cancels the whole wizard.
                    SetResult(Result.Canceled, Intent);
                    Finish();
                }
            }
        }

        /// <summary>
        /// Stores the chosen country code, turns the spinner white for a real code and gray for a
        /// blank one, refreshes the account button and closes the keyboard. Padding is saved and
        /// restored because SetBackgroundResource replaces the padding with the drawable's own.
        /// </summary>
        private void countrySpinner_itemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            int pl = spinner.PaddingLeft;
            int pt = spinner.PaddingTop;
            int pr = spinner.PaddingRight;
            int pb = spinner.PaddingBottom;
            mCountry = countryCodes[e.Position];
            if (mCountry.Trim() != "")
            {
                spinner.SetBackgroundResource(Resource.Drawable.WhiteButton);
            }
            else
            {
                spinner.SetBackgroundResource(Resource.Drawable.GrayButton);
            }
            spinner.SetPadding(pl, pt, pr, pb);
            FreeAccountButtonCheck();
            InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(spinner.WindowToken, 0);
        }

        /// <summary>
        /// A reset request is only sent once the email passes ValidateEmail, which also fills
        /// mEmailAddress.
        /// </summary>
        private void ForgotPasswordButtonClick(object sender, EventArgs e)
        {
            if (ValidateEmail())
            {
                ForgotPassword();
            }

        }

        /// <summary>
        /// Changes appearance only: the button turns blue when password, email and country are all
        /// non-blank. It uses the raw typed values, so a one-letter password already turns it blue
        /// even though ValidatePassword will reject it on click. Padding is kept across the
        /// background change as in the spinner handler.
        /// </summary>
        private void FreeAccountButtonCheck()
        {
            Button mFreeAccountButton = FindViewById<Button>(Resource.Id.freeAccountButton);
            int pl = mFreeAccountButton.PaddingLeft;
            int pt = mFreeAccountButton.PaddingTop;
            int pr = mFreeAccountButton.PaddingRight;
            int pb = mFreeAccountButton.PaddingBottom;
            if ((mPassword.Trim() != "") && (mEmailAddress.Trim() != "") && (mCountry.Trim() != ""))
            {
                mFreeAccountButton.SetBackgroundResource(Resource.Drawable.BlueButton);
                mFreeAccountButton.SetTextColor(Color.ParseColor("#ffffffff"));
            }
            else
            {
                mFreeAccountButton.SetBackgroundResource(Resource.Drawable.GrayZB3);
                mFreeAccountButton.SetTextColor(Color.ParseColor("#65cdc4"));
            }
            mFreeAccountButton.SetPadding(pl, pt, pr, pb);
        }


        /// <summary>
        /// The &amp;&amp; chain stops at the first failure: with an invalid email, the password and
        /// country checks are skipped and their error texts are not refreshed on this click. The
        /// keyboard is closed either way.
        /// </summary>
        private void FreeAccountButtonClick(object sender, EventArgs e)
        {
            Button mFreeAccountButton = (Button)sender;
            bool complete = (ValidateEmail() && ValidatePassword() && ValidateCountry());
            InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(mFreeAccountButton.WindowToken, 0);
            if (complete)
            {
                RegisterNew();
            }
        }

        /// <summary>
        /// Trims the field and needs at least 6 characters: "abc12" (5) fails with password_error
        /// and leaves mPassword "", while "  abcdef " passes and stores "abcdef".
        /// </summary>
        private bool ValidatePassword()
        {
            EditText mPasswordEditField = FindViewById<EditText>(Resource.Id.passwordEditText);
            if (mPasswordEditField.Text.Trim().Length < 6)
            {
                mPassword = "";
                PasswordError = GetString(Resource.String.password_error);
                return false;
            }
            else
            {
                mPassword = mPasswordEditField.Text.Trim();
                PasswordError = string.Empty;
                return true;
            }
        }

        public bool ValidateEmail()
        {
            EditText mEmailEditField = FindViewById<EditText>(Resource.Id.emailEditText);
            if (string.IsNullOrEmpty(mEmailEditField.Text))
            {
                mEmailAddress = "";
                EmailError = GetString(Resource.String.email_error_empty);
                return false;
            }
            if (System.Text.RegularExpressions.Regex.IsMatch(mEmailEditField.Text,
                    @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,24}))$",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                mEmailAddress = mEmailEditField.Text.Trim();
                EmailError = string.Empty;
                return true;
            }
            else
            {
                mEmailAddress = "";
                EmailError = GetString(Resource.String.email_error_format);
                return false;
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only codes, including the initial single space, all show the
        /// country error.
        /// </summary>
        private bool ValidateCountry()
        {
            if (string.IsNullOrWhiteSpace(mCountry) || mCountry.Equals(" "))
            {
                CountryError = GetString(Resource.String.country_error);
                return false;
            }
            else
            {
                CountryError = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Registers a new account on a worker thread with the validated form values. A success
        /// with a non-empty key stores it with the email, screen name and country, then loads the
        /// tag cloud and favourites before showing page 4. A success with an empty key still goes
        /// to page 4 without storing anything. On failure the error code is tracked, and code 2
        /// shows the password_check message, which also reveals the Forgot Password button.
        /// </summary>
        private async void RegisterNew()
        {
            // Guard against more than 1 call.
            if (register_new_flag)
            {
                return;
            }
            register_new_flag = true;
            mBusyAnimation.AnimationCaption = "";
            mBusyAnimation.show_busy_animation(true);
            try
            {
                // The lambda runs on a thread-pool thread, so UI work inside it goes through
                // RunOnUiThread or the error setters, which marshal for it.
                await Task.Run(async () =>
                {
                    if (mRegistrationKeyHelper.RegisterNew(mEmailAddress, mPassword, mScreenName, mCountry, 1))
                    {
                        // Registration successful??
                        if (!(mRegistrationKeyHelper.RegKey.Equals("")))
                        {
                            MondoRegistrationDetails details = app.RegistrationDetails;
                            details.RegistrationKey = mRegistrationKeyHelper.RegKey;
                            details.RegistrationState = mRegistrationKeyHelper.RegState;
                            details.EmailAddress = mEmailAddress;
                            details.ScreenName = mScreenName;
                            details.Country = mCountry;
                            app.RegistrationDetails = details;
                            app.TrackEvent("Install", "Registration", "RegisterNew", 0);
                            await app.GetTagCloudText(false);
                            await app.GetFavourites();
                        }
                        RunOnUiThread(() =>
                        {
                            OpenPage(4);
                        });
                    }
                    else
                    {
                        app.TrackEvent("Install", "Registration", "RegisterNew", mRegistrationKeyHelper.ErrorCode);
                        if (mRegistrationKeyHelper.ErrorCode == 2)
                        {
                            // User already exists.
                            PasswordError = GetString(Resource.String.password_check);
                        }
                    }
                    register_new_flag = false;
                    return true;
                });
            }
            finally {
                // Runs after the awaited task on the UI context, so the flag is cleared and the
                // overlay hidden whether the task ended normally or threw.
                register_new_flag = false;
                mBusyAnimation.show_busy_animation(false);
            }
        }

        /// <summary>
        /// Sends a password-reset request for mEmailAddress on a worker thread and shows the
        /// outcome as a password caption. Setting either caption hides the Forgot Password button
        /// unless its text equals the password_check string.
        /// </summary>
        private async void ForgotPassword()
        {
            mBusyAnimation.AnimationCaption = "";
            mBusyAnimation.show_busy_animation(true);
            try
            {
                await Task.Run(() =>
                {
                    if (mRegistrationKeyHelper.ForgotPassword(mEmailAddress))
                    {
                        // We tell user that email with key has been sent.
                        // User will have to switch to updates and enter key.
                        app.TrackEvent("Install", "Registration", "ForgotPassword", 0);
                        PasswordError = GetString(Resource.String.password_email_forgot_password_sent_caption);
                    }
                    else
                    {
                        // User registration not completed or Screen Name doesn't exist.
                        app.TrackEvent("Install", "Registration", "ForgotPassword", 1);
                        PasswordError = GetString(Resource.String.password_forgot_password_failed_caption);
                    }
                    return true;
                });
            }
            finally
            {

                mBusyAnimation.show_busy_animation(false);
            }
        }

        /// <summary>
        /// Any edit clears the email error and stores the raw text, so the account button reacts
        /// while the user types; validation happens on focus loss or on click.
        /// </summary>
        private void mEmailEditField_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            EmailError = "";
            mEmailAddress = e.Text.ToString();
            FreeAccountButtonCheck();
        }

        /// <summary>
        /// Leaving the field validates it, and returning to it clears the message.
        /// </summary>
        private void mEmailEditField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus) { ValidateEmail(); } else { EmailError = ""; }
        }



        /// <summary>
        /// Same pattern as the email handler, applied to the password field.
        /// </summary>
        private void mPasswordEditField_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            PasswordError = "";
            mPassword = e.Text.ToString();
            FreeAccountButtonCheck();
        }

        private void mPasswordEditField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus) { ValidatePassword(); } else { PasswordError = ""; }
        }

        /// <summary>
        /// A null, empty or whitespace-only message clears the error view and hides it; any other
        /// message is shown.
        /// </summary>
        private void SetTextViewError(int id, string errorMessage)
        {
            TextView mTextField = FindViewById<TextView>(id);
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                mTextField.Text = "";
                mTextField.Visibility = ViewStates.Gone;
            }
            else
            {
                mTextField.Text = errorMessage;
                mTextField.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Write-only property whose setter posts the change through RunOnUiThread, so worker
        /// threads in RegisterNew and ForgotPassword can set it. RunOnUiThread runs the action at
        /// once when already on the UI thread.
        /// </summary>
        private string EmailError
        {
            set
            {
                RunOnUiThread(() => SetTextViewError(Resource.Id.txtEmailError, value));
            }
        }
        /// <summary>
        /// Besides the error text, this controls the Forgot Password button: it is visible only
        /// when the message equals the password_check string, compared case-insensitively in the
        /// current culture, and any other value, including "", hides it.
        /// </summary>
        private string PasswordError
        {
            set
            {
                RunOnUiThread(() =>
                {
                    SetTextViewError(Resource.Id.txtPasswordError, value);
                    Button mForgotPasswordButton = FindViewById<Button>(Resource.Id.forgotPasswordButton);
                    string key = GetString(Resource.String.password_check);
                    if (value.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                    {
                        mForgotPasswordButton.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        mForgotPasswordButton.Visibility = ViewStates.Gone;
                    }
                });
            }
        }

        /// <summary>
        /// Marshals the country error text to the UI thread in the same way as EmailError.
        /// </summary>
        private string CountryError
        {
            set
            {
                RunOnUiThread(() =>
                {
                    SetTextViewError(Resource.Id.txtCountryError, value);
                });
            }
        }

        /// <summary>
        /// True shows the licence-not-accepted message and false hides it, always on the UI thread.
        /// </summary>
        private bool RegLicenseErrorShown
        {
            set
            {
                RunOnUiThread(() =>
                {
                    TextView mLicenseCheckboxErrorField = FindViewById<TextView>(Resource.Id.opt_license_checkbox_error);
                    if (value)
                    {
                        mLicenseCheckboxErrorField.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        mLicenseCheckboxErrorField.Visibility = ViewStates.Gone;
                    }
                });
            }
        }

        /// <summary>
        /// Copies the option checkboxes into the app's option details and saves them with
        /// SetOptDetails. A checkbox is copied only when it is present and visible, so a hidden one
        /// leaves its stored value unchanged. saving_options makes a second call return at once
        /// while one is running.
        /// </summary>
        private async Task SaveOptionsToRegKey()
        {
            if (saving_options)
            {
                return;
            }
            saving_options = true;
            mBusyAnimation.AnimationCaption = "Saving Options...";
            mBusyAnimation.show_busy_animation(true);
            try
            {
                await Task.Run(async () =>
                    {
                        MondoOptionDetails details = app.OptionDetails;
                        // Each view is looked up as a CheckBox but held as a View, so it is cast
                        // back before Checked is read.
                        View opt_layout = FindViewById<CheckBox>(Resource.Id.opt_accept_checkbox);
                        if (opt_layout != null)
                        {
                            if (opt_layout.Visibility == ViewStates.Visible)
                            {
                                details.LicenseAccepted = ((CheckBox)opt_layout).Checked;
                            }
                        }
                        opt_layout = FindViewById<CheckBox>(Resource.Id.opt_incomplete_checkbox);
                        if (opt_layout != null)
                        {
                            if (opt_layout.Visibility == ViewStates.Visible)
                            {
                                // The incomplete checkbox is stored inverted: checked sets
                                // VideoPlayingDuringRoaming to false.
                                details.VideoPlayingDuringRoaming = !((CheckBox)opt_layout).Checked;
                            }
                        }
                        opt_layout = FindViewById<CheckBox>(Resource.Id.opt_nopurchase_checkbox);
                        if (opt_layout != null)
                        {
                            if (opt_layout.Visibility == ViewStates.Visible)
                            {
                                // The no-purchase checkbox maps directly to
                                // VideoPlayingOnlyDuringWifi.
                                details.VideoPlayingOnlyDuringWifi = ((CheckBox)opt_layout).Checked;
                            }
                        }
                        opt_layout = FindViewById<CheckBox>(Resource.Id.opt_notifications_checkbox);
                        if (opt_layout != null)
                        {
                            if (opt_layout.Visibility == ViewStates.Visible)
                            {
                                details.PushNotificationAllowed = ((CheckBox)opt_layout).Checked;
                            }
                        }
                        opt_layout = FindViewById<CheckBox>(Resource.Id.opt_emails_checkbox);
                        if (opt_layout != null)
                        {
                            if (opt_layout.Visibility == ViewStates.Visible)
                            {
                                details.EmailNotificationAllowed = ((CheckBox)opt_layout).Checked;
                            }
                        }

                        await app.SetOptDetails(details, true);
                    });
            }
            finally
            {
                mBusyAnimation.show_busy_animation(false);
            }
            saving_options = false;
        }

        /// <summary>
        /// Handles the Continue tap on the options page. With the licence box unchecked it only
        /// shows the licence error. With no registration key yet, it registers with the form values
        /// and then saves the options. With a key already present, it saves the options and then
        /// either starts verification or closes with Ok.
        /// </summary>
        private async Task AgreeOptions(object sender, EventArgs e)
        {
            if (agree_options_flag)
            {
                return;
            }
            agree_options_flag = true;
            MondoAndroidHelper.LogDebug("RegistrationActivity AgreeOptions");
            if (FindViewById<CheckBox>(Resource.Id.opt_accept_checkbox).Checked)
            {
                RegLicenseErrorShown = false;
                try
                {
                    app.TrackEvent("Install", "Registration", "AgreeClicked");
                    // An empty key means no account has been created yet, for example after a
                    // FirstUser verification result cleared it.
                    if (string.IsNullOrEmpty(app.RegistrationKey))
                    {
                        await Task.Run(async () =>
                        {
                            // Register user using email and password.
                            TelritroRegistrationKeyHelper mRegistrationKeyHelper = new TelritroRegistrationKeyHelper();
                            if (mRegistrationKeyHelper.RegisterNew(mEmailAddress, mPassword, mScreenName, mCountry, 0))
                            {
                                MondoRegistrationDetails details = app.RegistrationDetails;
                                details.RegistrationKey = mRegistrationKeyHelper.RegKey;
                                details.RegistrationState = mRegistrationKeyHelper.RegState;
                                details.EmailAddress = mEmailAddress;
                                details.ScreenName = mScreenName;
                                details.Country = mCountry;
                                app.RegistrationDetails = details;
                                MondoAndroidHelper.LogDebug("User licence updated successfully");
                                app.TrackEvent("Install", "Registration", "UpdateLicenceAgreement", 0);
                                await app.GetTagCloudText(false);
                                await app.GetFavourites();
                                // SaveOptionsToRegKey is awaited inside the worker lambda so the
                                // options are stored before the next screen opens.
                                await SaveOptionsToRegKey();
                                // After the options are saved a Pending account goes on to
                                // verification, any other to page 7. A failed registration stays
                                // on the current page and only logs and tracks the error code.
                                RunOnUiThread(() => { if (!OpenVerification()) OpenPage(7); });
                                agree_options_flag = false;
                            }
                            else
                            {
                                agree_options_flag = false;
                                MondoAndroidHelper.LogDebug("User failed to update licence:" + mRegistrationKeyHelper.LastError + "(" + mRegistrationKeyHelper.ErrorCode.ToString() + ")");
                                app.TrackEvent("Install", "Registration", "UpdateLicenceAgreement", mRegistrationKeyHelper.ErrorCode);
                            }
                        });
                    }
                    else
                    {
                        await SaveOptionsToRegKey();
                        // A key that is still Pending (an unverified account logged in) goes on
                        // to verification too.
                        RunOnUiThread(() => { if (!OpenVerification()) { SetResult(Result.Ok, Intent); Finish(); } });
                    }
                }
                finally
                {
                    // The flag is cleared whether the tasks finished or threw, so a later tap can
                    // try again.
                    agree_options_flag = false;
                    MondoAndroidHelper.LogDebug("RegistrationActivity returning OK (1)");
                }
            }
            else
            {
                agree_options_flag = false;
                MondoAndroidHelper.LogDebug("RegistrationActivity returning OK (2)");
                RegLicenseErrorShown = true;
            }
        }
        /// <summary>
        /// Starts verification when the stored account is still Pending; false otherwise.
        /// </summary>
        private bool OpenVerification()
        {
            MondoRegistrationDetails details = app.RegistrationDetails;
            if (details.RegistrationState != TelritroRegistrationState.Pending)
            {
                return false;
            }
            var intentVerification = new Intent(this, typeof(VerificationActivity));
            intentVerification.PutExtra("EmailAddress", details.EmailAddress);
            intentVerification.PutExtra("RegKey", details.RegistrationKey);
            // The result is handled in OnActivityResult, where Ok marks the account Registered and
            // closes this activity.
            StartActivityForResult(intentVerification, ACTIVITY_VERIFICATION);
            return true;
        }
        /// <summary>
        /// Shows the overlay that holds the billing fragment and opens its first page; the
        /// fragment's complete and close events later send the wizard to page 7.
        /// </summary>
        private void OpenBilling() {
            RelativeLayout fragment_layout = FindViewById<RelativeLayout>(Resource.Id.billing_fragment_layout);
            fragment_layout.Visibility = ViewStates.Visible;
            billing_fragment.OpenPage(1);
        }
        /// <summary>
        /// Passes the term straight to the billing connection; the fragment's monthly option uses
        /// term 0.
        /// </summary>
        public void BuySubscription(int term)
        {
            subscribe.BuySubscription(term);
        }

        /// <summary>
        /// Moves straight to the congratulations page, the same target used by the billing and
        /// topic events.
        /// </summary>
        private void TopicContinue()
        {
            OpenPage(7);
        }

        /// <summary>
        /// The finishing flag is never reset, so only the first of several page 8 taps sets the Ok
        /// result and calls Finish.
        /// </summary>
        private void FinishRegistration()
        {
            MondoAndroidHelper.LogDebug("RegistrationActivity FinishRegistration: " + finishing);
            if (!finishing)
            {
                finishing = true;
                SetResult(Result.Ok, Intent);
                Finish();
            }
        }

        /// <summary>
        /// Called instead of recreation because of the activity's ConfigurationChanges attribute.
        /// Unless the helper's setting is Landscape_fixed or has numeric value 0, it leaves
        /// fullscreen, lets the keyboard resize the window and re-lays out the page captions.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            if ((mOrientationHelper.requested_orientation != OrientationHelper.orientation_settings.Landscape_fixed) && ((int)mOrientationHelper.requested_orientation != 0))
            {
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
                Window.SetFlags(WindowManagerFlags.ForceNotFullscreen, WindowManagerFlags.ForceNotFullscreen);
                Window.SetSoftInputMode(SoftInput.AdjustResize);
                ResizeScreenElements();
            }
        }

        /// <summary>
        /// Caps the width of the main caption and text blocks at 500 dp and lets them fill the
        /// width on narrower screens. With 1200 px at density 2, dp_width is 600, so the width
        /// becomes Round(500 × 2) = 1000 px; with 720 px at density 2 it is 360 dp and stays
        /// MatchParent. One LayoutParams instance is shared by all seven views.
        /// </summary>
        public void ResizeScreenElements()
        {
            float dp_width = ((float)Application.Context.Resources.DisplayMetrics.WidthPixels / (float)Application.Context.Resources.DisplayMetrics.Density);
            MondoAndroidHelper.LogDebug("RegistrationActivity ResizeScreenElements " + dp_width + " - " + Application.Context.Resources.DisplayMetrics.WidthPixels + " - " + Application.Context.Resources.DisplayMetrics.DensityDpi);
            // For the slideshow containers, child 0 is the first view inside each one, such as a
            // page inflated by OnCreate; a container with no children yields null here.
            LinearLayout welcome_caption_layout = (LinearLayout)FindViewById<LinearLayout>(Resource.Id.registrationPage1).GetChildAt(0);
            LinearLayout step1_caption_layout = (LinearLayout)FindViewById<LinearLayout>(Resource.Id.registrationPage2).GetChildAt(0);
            LinearLayout step2_caption_layout = FindViewById<LinearLayout>(Resource.Id.regTopicLayout);
            LinearLayout step2_text_layout = FindViewById<LinearLayout>(Resource.Id.regAgreeLayout);
            LinearLayout step3_caption_layout = ((LinearLayout)FindViewById<LinearLayout>(Resource.Id.registrationPage5).GetChildAt(0));
            LinearLayout slideshow_layout = FindViewById<LinearLayout>(Resource.Id.slideshow_trialLayout);
            LinearLayout license_text_layout = (LinearLayout)FindViewById<LinearLayout>(Resource.Id.registrationPage7).GetChildAt(0);
            LinearLayout.LayoutParams layout_params = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            if (dp_width > 500) { layout_params.Width = (int)Math.Round((double)(500 * Application.Context.Resources.DisplayMetrics.Density)); }

            // Any exception, such as a null view from above, stops the remaining assignments and
            // is logged; views already set keep their new params.
            try
            {
                welcome_caption_layout.LayoutParameters = layout_params;
                step1_caption_layout.LayoutParameters = layout_params;
                step2_caption_layout.LayoutParameters = layout_params;
                step2_text_layout.LayoutParameters = layout_params;
                step3_caption_layout.LayoutParameters = layout_params;
                slideshow_layout.LayoutParameters = layout_params;
                license_text_layout.LayoutParameters = layout_params;
            }
            catch (Exception excp) { MondoAndroidHelper.LogException("RegistrationActivity ResizeScreenElements", excp); }
        }
    }

}
