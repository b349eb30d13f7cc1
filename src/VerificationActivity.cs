/*
 * Shows a code-entry screen for a registration sent to an email address and ends with a result for
 * the caller. The result is Ok when the code checks out against the registration key from the
 * intent, and FirstUser when the user goes back to edit. Format checking runs when the code field
 * loses focus and again on the Verify button. It stores the trimmed code in mValidationCode, which
 * VerifyCode then hands to the key helper, so the check must run first. Errors go through the
 * ValidationCodeError setter, which hides the label when given empty text.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ElbeRel
{
    [Activity(Label = "  Verify CaldeNor Registration", Theme = "@style/AppTheme", NoHistory = true)]
    public class VerificationActivity : Activity
    {
        private String mEmailAddress;
        private String mRegKey;

        /// <summary>
        /// Holds the last code that passed the format check, or empty. VerifyCode reads only this
        /// field, not the text box.
        /// </summary>
        private String mValidationCode = String.Empty;

        private TelritroRegistrationKeyHelper mRegistrationKeyHelper;

        private String ValidationCodeError
        {
            set
            {
                SetTextViewError(Resource.Id.validationCodeError, value);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Verification);
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            mRegistrationKeyHelper = new TelritroRegistrationKeyHelper();

            // Missing extras become empty strings, so the message text and the later key check
            // never see null.
            mEmailAddress = Intent.GetStringExtra("EmailAddress") ?? String.Empty;
            mRegKey = Intent.GetStringExtra("RegKey") ?? String.Empty;
            mValidationCode = String.Empty;

            var textView = FindViewById<TextView>(Resource.Id.EmailAddress);
            textView.Text = GetString(Resource.String.LblEmailMessageA) + " " + mEmailAddress + " " + GetString(Resource.String.LblEmailMessageB);
            textView.Gravity = GravityFlags.Center;

            var verificationCode = FindViewById<EditText>(Resource.Id.VerificationCode);
            verificationCode.Text = "";
            verificationCode.Gravity = GravityFlags.Center;
            // Leaving the field reruns the format check, so an error shows before Verify is
            // pressed.
            verificationCode.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    ValidateValidateCode();
                }
            };

            var btnReg = FindViewById<Button>(Resource.Id.BtnEditRegistration);
            btnReg.Click += (sender, e) =>
            {
                MondoAndroidHelper.LogDebug("VerificationActivity: Button Return To Registration is clicked");

                // FirstUser, distinct from Ok, returns the original intent to the caller, and the
                // Back button does the same.
                SetResult(Result.FirstUser, Intent);
                Finish();
            };

            var btnVerify = FindViewById<Button>(Resource.Id.BtnVerificationCode);
            btnVerify.Click += (sender, e) =>
            {
                // The check runs again on click because the field may still have focus, which
                // would leave mValidationCode stale.
                if (ValidateValidateCode())
                {
                    VerifyCode();
                }
            };

            // The cast throws if the application object is not a CaldeNorApp.
            var app = (CaldeNorApp)Android.App.Application.Context;
            app.TrackScreenView("VerificationScreen");
        }

        public override void OnBackPressed()
        {
            MondoAndroidHelper.LogDebug("VerificationActivity: Back button is pressed");

            SetResult(Result.FirstUser, Intent);
            Finish();
        }

        private void VerifyCode()
        {
            if (mRegistrationKeyHelper.ValidateRegistration(mRegKey, mValidationCode))
            {
                MondoAndroidHelper.LogDebug("VerificationActivity: Code is Verified");

                SetResult(Result.Ok, Intent);
                Finish();
            }
            else
            {
                // On a failed key check the activity stays open with the error shown, so the user
                // can try again.
                ValidationCodeError = GetString(Resource.String.LblCodeInvalid);

            }
        }

        /// <summary>
        /// Only length is checked. " 1234 " trims to "1234", four characters, so it fails with the
        /// format message and clears mValidationCode. "12345" passes and hides the error label.
        /// </summary>
        private Boolean ValidateValidateCode()
        {
            String finalValidationCode = FindViewById<EditText>(Resource.Id.VerificationCode).Text.Trim();
            if (String.IsNullOrWhiteSpace(finalValidationCode))
            {
                mValidationCode = "";
                ValidationCodeError = GetString(Resource.String.LblCodeEmpty);
                return false;
            }
            else if (finalValidationCode.Length < 5)
            {
                mValidationCode = "";
                ValidationCodeError = GetString(Resource.String.LblCodeFormat);
                return false;
            }
            else
            {
                mValidationCode = finalValidationCode;
                ValidationCodeError = String.Empty;
                return true;
            }
        }

        private void SetTextViewError(Int32 id, String errorMessage)
        {
            var textView = FindViewById<TextView>(id);

            if (String.IsNullOrWhiteSpace(errorMessage))
            {
                textView.Text = "";
                textView.Visibility = ViewStates.Gone;
            }
            else
            {
                textView.Text = errorMessage;
                textView.Visibility = ViewStates.Visible;
            }
        }

    }
}
