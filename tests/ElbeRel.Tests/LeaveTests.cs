/*
 * Checks how Back leaves the app through the Phone harness. In the player, the first Back only
 * closes the open carousel and the process keeps running; a second Back ends it. On the
 * registration wizard's first page, a single Back ends the process.
 */
using Android.App;
using Xunit;

namespace ElbeRel.Tests
{
	public class LeaveTests
	{
		[Fact]
		public void BackStepsBackFromTheControlScreenThenLeavesTheAppWhileAnItemPlays()
		{
			string key;
			string data = StartTests.RegisteredData(out key);
			StartTests.AddTopic(key);
			var phone = new Phone(data);
			phone.WaitFor("SCREEN PlayerActivity");
			phone.Do("open caldenor://play search_terms=whales");
			phone.WaitFor("url=https://www.clipvault.example/watch/1001");
			phone.Do("tap hamburger_open_button");
			Assert.Contains("#carouselLayout", phone.Screen());

			phone.Do("back");
			Assert.DoesNotContain("#carouselLayout", phone.Screen());
			Assert.False(Host.Exited);
			phone.Do("back");
			// RunUntil pumps the main loop for up to 5000 ms, so the exit has time to happen
			// before it is asserted.
			Host.RunUntil(() => Host.Exited, 5000);
			Assert.True(Host.Exited);
		}

		[Fact]
		public void BackOnTheWizardsFirstPageClosesTheApp()
		{
			var phone = new Phone();
			phone.WaitFor("#registrationPage1");
			phone.Do("back");
			Host.RunUntil(() => Host.Exited, 5000);
			Assert.True(Host.Exited);
		}
	}
}
