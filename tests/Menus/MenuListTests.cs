using Xunit;

namespace Tests.Menus
{
	public class MenuListTests
	{
		// Job 15: the list menu (Menu, variant 0) shows its text above a row per child, and a tap on a row opens
		// that child's screen.
		[Fact]
		public void TheListMenuShowsItsTextAndOpensAChild()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.Menu, "Weergave", "0");
			app.Set(AppDefinition.Menu, "Tekst", "Our menu");
			using var device = new Device(app);

			var output = device.Run("tree", "click Contact", "tree");

			var menu = output.Substring(0, output.IndexOf("tapped"));
			Assert.Contains("ListView\n              WebView <about:blank> \"Our menu\"\n", menu.Replace("\r", ""));
			Assert.Contains("TextView #title \"News\"", menu);
			Assert.Contains("TextView #title \"Contact\"", menu);
			Assert.Contains("host: activities: WidgetFragmentActivity > WidgetFragmentActivity", output);
			Assert.Contains("\"012 345 678\"", output.Substring(menu.Length));
		}
	}
}
