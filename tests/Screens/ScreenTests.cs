using Xunit;

namespace Tests.Screens
{
	// Screens that were out of the build or could not be made, each reached from the menu on a fresh device.
	public class ScreenTests
	{
		// "VideoNew" 0: VDSubMenuActivity, the sub-menu of the item's video sources.
		[Fact]
		public void AVideoNewItemOpensItsList()
		{
			var screen = Open("Videos", "VideoNew", "Weergave=0");

			Assert.Contains(Opened, screen);
			Assert.Contains("TextView \"Videos\"", screen);
		}

		// "Attendees": ATIntroductionController (its page is made from the template Widgets/Attendees/Templates/ATIntroductionController.xml).
		[Fact]
		public void AnAttendeesItemOpensTheIntroduction()
		{
			var screen = Open("People", "Attendees");

			Assert.Contains(Opened, screen);
			Assert.Contains("TextView \"People\"", screen);
		}

		// "Events": EVActivities is made by WidgetFragmentActivity.CreateFragment through its parameterless constructor.
		[Fact]
		public void AnEventsItemMakesItsScreen()
		{
			var screen = Open("Agenda", "Events", "dataSource=0");

			Assert.DoesNotContain("MissingMethodException", screen);
			Assert.Contains(Opened, screen);
			Assert.Contains("TextView \"Agenda\"", screen);
		}

		// Job 22: a "Placeholder" item shows the notice that the widget is not configured.
		[Fact]
		public void APlaceholderItemShowsItsNotice()
		{
			var screen = Open("Soon", "Placeholder");

			Assert.Contains("TextView #mainLabel \"This widget has not been configured correctly.\"", screen);
		}

		// Job 102: a food ordering item opens its ordering site (ExternalOrderingUrl) as a web page with its navigation bar.
		[Fact]
		public void AFoodOrderingItemOpensItsOrderingSite()
		{
			var screen = Open("Food", "FoodOrdering", "ExternalOrderingUrl=http://example.org/order");

			Assert.Contains("DWWebView <http://example.org/order>", screen);
			Assert.Contains("WebViewNavigationBar", screen);
		}

		const string Opened = "host: activities: WidgetFragmentActivity > WidgetFragmentActivity";

		static string Open(string caption, string widget, params string[] properties)
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, caption, widget, properties);
			using var device = new Device(app);
			var output = device.Run("click " + caption, "tree");
			Assert.DoesNotContain("Widget view not found", output);
			return Scan.QRTests.After("click " + caption, output);
		}
	}
}
