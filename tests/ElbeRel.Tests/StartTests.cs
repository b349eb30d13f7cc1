using Android.App;
using Android.Content;
using Xunit;

namespace ElbeRel.Tests
{
	public class StartTests
	{
		static string HandsetId()
		{
			return Host.Application.GetSharedPreferences("CaldeNor.Prefs", FileCreationMode.Private).GetString("HandsetUUID", "");
		}

		[Fact]
		public void FirstStartShowsTheVersionThenRegistersTheHandsetOnceAndOpensTheWizard()
		{
			var phone = new Phone();
			Assert.Contains("TextView #versionLabel \"Version 1.0\"", phone.Screen());
			phone.WaitFor("SCREEN RegistrationActivity");
			string handset = HandsetId();
			Assert.NotEqual("", handset);

			new Phone(phone.Data).WaitFor("SCREEN RegistrationActivity");
			Assert.Equal(handset, HandsetId());
		}
	}
}
