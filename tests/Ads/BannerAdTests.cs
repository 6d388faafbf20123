using Xunit;

namespace Tests.Ads
{
	// Banner ads (job 108): the app's AdMob block starts the ad service with the AdMob network's provider, which a
	// screen asks for its banner; the network's stand-in has no ad to show.
	public class BannerAdTests
	{
		[Fact]
		public void AScreenAsksTheAdBlocksNetworkForABanner()
		{
			var app = new AppDefinition();
			var ads = app.Add(AppDefinition.Root, "Ads", "AdMob", "adunitid=ca-app-pub-1", "slot=110");
			app.Item(ads)["WidgetId"] = "95B2FF87-0876-43F2-9888-26ECFB727483";
			using var device = new Device(app);

			var output = device.Run("click News");

			Assert.Contains("[Ads] Adservice started (AdMob)", output);
			Assert.Contains("[Ads] ad failed: AdMob: no ad", output);
		}
	}
}
