using Xunit;

namespace Tests.Menus
{
	// The menu variants that two classes register: the framework's own class is the one registered (Menu.cs, the other
	// version's Thumbnails and MenuLayouts, is left out).
	public class MenuTests
	{
		// "Menu" 5-7 and 9 ("Iconen N breed"): MenuPager, the children's icons in pages of a view pager with a page indicator
		// (job 17): a cell per child with its caption, whose tap opens the child.
		[Fact]
		public void AnIconMenuOpensItsPages()
		{
			var app = new AppDefinition();
			var icons = app.Add(AppDefinition.Menu, "Icons", "Menu", "Weergave=5");
			app.Add(icons, "One", "Informatie", "text=one");
			app.Add(icons, "Two", "Informatie", "text=two");
			using var device = new Device(app);

			var output = device.Run("click Icons", "tree", "click Two", "tree");
			var screen = Scan.QRTests.After("click Icons", output.Substring(0, output.LastIndexOf("tapped")));

			Assert.Contains("ViewPager #pager", screen);
			Assert.Contains("GridView", screen);
			Assert.Contains("CirclePageIndicator #indicator", screen);
			Tree.Shows(screen, "GridView", "TextView #lblTitle \"One\"", "TextView #lblTitle \"Two\"");
			Tree.Shows(output, "DWWebView <about:blank> \"two\"");
		}

		// "Menu" 8, 16, 17 and 19: DeprecatedMenus, whose PreInitializeWidget turns an item with a menu styling data
		// source into the scrolling or paged menu (job 18), which opens in a screen of its own with a cell per child.
		[Fact]
		public void AnImageMenuWithItsStylingOpensTheLayoutMenu()
		{
			var app = new AppDefinition();
			var menu = app.Add(AppDefinition.Menu, "Paper", "Menu", "Weergave=8");
			var items = app.Data.Tables["ApplicationItems"];
			items.Columns.Add("IsDataSource", typeof(bool));
			app.Item(app.Add(menu, "Styling", "MenuStyling"))["IsDataSource"] = true;
			app.Add(menu, "One", "Informatie", "text=one");
			using var device = new Device(app);

			var screen = Scan.QRTests.After("click Paper", device.Run("click Paper", "tree"));

			Assert.Contains("host: activities: WidgetFragmentActivity > WidgetFragmentActivity", screen);
			Assert.Contains("TextView #kpi_text1 \"One\"", screen);
		}

		// Job 13: "Menu" 15, the side menu (SlidingActivity), opens its first child's page beside the menu list; a menu
		// without a menu styling data source measures the list with the default text size.
		[Fact]
		public void ASideMenuWithoutStylingOpensItsFirstPage()
		{
			var app = new AppDefinition();
			var side = app.Add(AppDefinition.Menu, "Side", "Menu", "Weergave=15");
			app.Add(side, "One", "Informatie", "text=one");
			app.Add(side, "Two", "Informatie", "text=two");
			using var device = new Device(app);

			var screen = Scan.QRTests.After("click Side", device.Run("click Side", "tree"));

			Assert.Contains("host: activities: WidgetFragmentActivity > SlidingActivity", screen);
			Assert.Contains("ListView #content_list", screen);
			Assert.Contains("DWWebView <about:blank> \"one\"", screen);
		}
	}
}
