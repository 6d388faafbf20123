using System.Diagnostics;
using System.Threading;
using Android.App;
using Android.Content;
using Pelvedor;
using Pelvedor.DataModel;
using Xunit;
using Level = Pelvedor.Environment.AuthorizationLevel;

namespace Tests.LoyaltyCard
{
	// The loyalty card screen ("KlantKaart", Pelvedor.Widgets.CCCardController) shows the customer's card rather than the
	// scanner when IsCustomer holds. In a single app (the bundled one), the account level decides (Default or Authorized)
	// unless the temporary level that the role switch stores ("TempUserLevel": Guest for none, Employee to scan) says
	// Employee or higher.
	[Collection("Device")]
	public class CardTests
	{
		sealed class Card : Pelvedor.Widgets.CCCardController
		{
			internal bool ShowsCard => IsCustomer;
		}

		[Fact]
		public void TheCardShowsForACustomerAccountUnlessTheRoleSwitchChoseTheScanner()
		{
			// The app is started once (the runtime keeps it), and a start still under way is waited for.
			if (Runtime.Instance == null)
				ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));
			for (var clock = Stopwatch.StartNew(); !Runtime.MainMenuLaunched && clock.ElapsedMilliseconds < 10000; Thread.Sleep(50)) { }
			var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance = new ApplicationUser { AuthorizationLevel = (int)Level.Authorized };
			var settings = AppData.Services.IApplicationSettingsService;
			settings.SaveValue("TempUserLevel", (int)Level.Guest);
			var card = new Card();
			Assert.True(card.ShowsCard);

			settings.SaveValue("TempUserLevel", (int)Level.Employee);
			Assert.False(card.ShowsCard);

			settings.SaveValue("TempUserLevel", (int)Level.Guest);
			user.AuthorizationLevel = (int)Level.Employee;
			Assert.False(card.ShowsCard);
		}
	}
}
