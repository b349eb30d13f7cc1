/*
 * Walks the registration wizard through the Phone harness, matching error texts by resource id and
 * reading codes and passwords from the server's mails. AccountPage and SignUp are shared with
 * other tests. AccountPage fills the form on a fresh install; SignUp accepts the licence and stops
 * on verification, so the caller must type the mailed code next. The scenarios cover form checks,
 * password recovery, a restart while the account is pending, and characters that form encoding
 * must keep.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;
using Xunit;

namespace ElbeRel.Tests
{
	public class RegistrationTests
	{
		/// <summary>
		/// Resource lookup, so assertions match the app's own texts.
		/// </summary>
		static string S(int id) { return Host.Application.GetString(id); }

		/// <summary>
		/// A unique address per call, so every sign-up is a new account.
		/// </summary>
		static string NewEmail() { return "reg-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@mail.example"; }

		/// <summary>From the wizard's first slide to the account page, with the form filled in.</summary>
		internal static Phone AccountPage(string email, string password)
		{
			var phone = new Phone();
			phone.WaitFor("#registrationPage1");
			// Country item 1 is selected so the country check passes.
			phone.Do("tap registrationPage1", "type emailEditText " + email, "type passwordEditText " + password, "select countrySpinner 1");
			return phone;
		}

		internal static void SignUp(Phone phone)
		{
			phone.Do("tap freeAccountButton");
			// The licence page must be showing before its box can be ticked.
			phone.WaitFor("#registrationPage4");
			phone.Do("tap opt_accept_checkbox", "tap opt_continue_button");
			phone.WaitFor("SCREEN VerificationActivity");
		}

		[Fact]
		public void SignUpChecksTheFormAndTheLicenceThenAWrongPasswordIsRecoveredAndTheAccountLogsIn()
		{
			string email = NewEmail();
			var phone = new Phone();
			phone.WaitFor("#registrationPage1");
			// The phone's 5.2 inch screen is no tablet's, so the wizard is held upright.
			Assert.Equal(Android.Content.PM.ScreenOrientation.Portrait, Host.CurrentActivity.RequestedOrientation);
			// The slides are the server's; Back from the account page shows step 1, whose tap leads back to it.
			Assert.Contains("Your profile follows you to all devices.", phone.Do("tap registrationPage1", "back", "screen"));
			phone.Do("tap registrationPage2");
			// Each check is reached by fixing the previous field in turn: empty email, bad format,
			// short password, then no country.
			Assert.Contains(S(Resource.String.email_error_empty), phone.Do("tap freeAccountButton", "screen"));
			Assert.Contains(S(Resource.String.email_error_format), phone.Do("type emailEditText bad@", "tap freeAccountButton", "screen"));
			Assert.Contains(S(Resource.String.password_error), phone.Do("type emailEditText " + email, "type passwordEditText abc", "tap freeAccountButton", "screen"));
			Assert.Contains(S(Resource.String.country_error), phone.Do("type passwordEditText secret1", "tap freeAccountButton", "screen"));
			// None of the rejected attempts sent a mail.
			Assert.DoesNotContain("MAIL to " + email, Phone.ServerLog);

			phone.Do("select countrySpinner 1", "tap freeAccountButton");
			phone.WaitFor("#registrationPage4");
			// Continuing without ticking the licence shows its error and stays on registration.
			Assert.Contains("#opt_license_checkbox_error \"", phone.Do("tap opt_continue_button", "screen"));
			Assert.Contains("SCREEN RegistrationActivity", phone.Screen());
			phone.Do("tap opt_accept_checkbox", "tap opt_continue_button");
			phone.WaitFor("SCREEN VerificationActivity");
			phone.Do("type VerificationCode " + Phone.Mailed(email, "Your verification code is"), "tap BtnVerificationCode");
			phone.WaitFor("SCREEN PlayerActivity");

			// A new install with the same address and a wrong password.
			phone = AccountPage(email, "wrongpass");
			phone.Do("tap freeAccountButton");
			// The wrong-password message comes with a forgot-password button.
			Assert.Contains("#forgotPasswordButton", phone.WaitFor(S(Resource.String.password_check)));
			phone.Do("tap forgotPasswordButton");
			phone.WaitFor(S(Resource.String.password_email_forgot_password_sent_caption));
			// The reset password is taken from the mail and used for the next login.
			string password = Phone.Mailed(email, "Your password has been reset to");

			phone.Do("type passwordEditText " + password, "tap freeAccountButton");
			// Logging in to an existing account still passes the licence page but goes straight to
			// the player, without verification.
			phone.WaitFor("#registrationPage4");
			phone.Do("tap opt_accept_checkbox", "tap opt_continue_button");
			phone.WaitFor("SCREEN PlayerActivity");
		}

		[Fact]
		public void ANewAccountIsVerifiedByTheMailedCodeAndBackReturnsToTheWizardAsAFirstUser()
		{
			string email = NewEmail();
			var phone = AccountPage(email, "secret1");
			SignUp(phone);
			Assert.Contains(S(Resource.String.LblEmailMessageA) + " " + email + " " + S(Resource.String.LblEmailMessageB), phone.Screen());
			Assert.Contains(S(Resource.String.LblCodeEmpty), phone.Do("tap BtnVerificationCode", "screen"));
			// Four digits fail the format check; five digits pass it but are not the mailed code.
			Assert.Contains(S(Resource.String.LblCodeFormat), phone.Do("type VerificationCode 1234", "tap BtnVerificationCode", "screen"));
			Assert.Contains(S(Resource.String.LblCodeInvalid), phone.Do("type VerificationCode 99999", "tap BtnVerificationCode", "screen"));

			// A restart with the Pending account opens verification again; Back returns to the wizard as a first user.
			phone = new Phone(phone.Data);
			// On the same data folder, the pending account reopens verification.
			phone.WaitFor("SCREEN VerificationActivity");
			phone.Do("back");
			phone.WaitFor("#registrationPage1");
			// The "?" default tells a missing key apart from one cleared to empty; the key must be
			// empty.
			Assert.Equal("", Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("RegistrationKey", "?"));

			// Only the password is typed again; the email and country are not re-entered here.
			phone.Do("tap registrationPage1", "type passwordEditText secret1");
			SignUp(phone);
			phone.Do("type VerificationCode " + Phone.Mailed(email, "Your verification code is"), "tap BtnVerificationCode");
			phone.WaitFor("SCREEN PlayerActivity");
			// After the mailed code the registration state reads Registered.
			Assert.Equal("Registered", Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("RegistrationState", ""));
		}

		[Fact]
		public void AnEmailWithAPlusAndAPasswordWithAnAmpersandReachTheServerAsTyped()
		{
			string email = "reg+" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@mail.example";
			// The "+" in the address and the "&" and "=" in the password must survive form
			// encoding unchanged.
			var phone = AccountPage(email, "se&cret=1");
			SignUp(phone);
			phone.Do("type VerificationCode " + Phone.Mailed(email, "Your verification code is"), "tap BtnVerificationCode");
			phone.WaitFor("SCREEN PlayerActivity");
			// The same e-mail and password log in on the server.
			using (var http = new HttpClient())
			{
				// The same fields, posted straight to the server with check set, must log in.
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "email", email }, { "password", "se&cret=1" }, { "check", "1" } });
				// The reply must carry err_code 0 and a regkey made of word characters.
				Assert.Matches("\"err_code\":0,.*\"regkey\":\"\\w+\"", http.PostAsync("https://www.streamhub.example/cgi-bin/registration_android.cgi", form).Result.Content.ReadAsStringAsync().Result);
			}
		}
	}
}
