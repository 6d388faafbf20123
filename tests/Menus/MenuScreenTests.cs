using Xunit;

namespace Tests.Menus
{
	// The app's first menu in its other forms, on a fresh device (Menu items of the bundled app: News and Contact).
	public class MenuScreenTests
	{
		// Job 13: the side menu lists the menu's children in its frame (menu_frame); a tap on a row slides it away and shows
		// the row's page (Contact, with its phone row and title).
		[Fact]
		public void SideMenuListsTheChildrenAndATapClosesIt()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.Menu, "Weergave", "15");
			app.MakeDataSource(app.Add(AppDefinition.Menu, "Styling", "MenuStyling"));
			using var device = new Device(app);

			var output = device.Run("tree", "click Contact", "tree");

			Tree.Shows(output.Substring(0, output.IndexOf("tapped")), "SlidingMenu", "FrameLayout", "LinearLayout #list_container", "ListView #content_list",
				"LinearLayout #imageLayout", "TextView #text1 \"News\"", "LinearLayout #imageLayout", "TextView #text1 \"Contact\"");
			Tree.Shows(output, "SlidingMenu", "FrameLayout (invisible)", "LinearLayout #list_container", "FrameLayout #16908290", "TableLayout #tblContact",
				"TableRow", "TextView \"Phone\"", "TextView \"012 345 678\"", "AMActionBar", "LinearLayout", "DWButton", "TextView \"Contact\"");
		}

		// Job 14: the tab bar has a tab (menu_item_view) with the caption of each child.
		[Fact]
		public void TabBarHasATabForEachChild()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.Menu, "Weergave", "1");
			using var device = new Device(app);

			var output = device.Run("tree");

			Tree.Shows(output, "TabPageIndicator", "FrameLayout", "LinearLayout #kpi_text", "TextView #kpi_text1 \"News\"",
				"FrameLayout", "LinearLayout #kpi_text", "TextView #kpi_text1 \"Contact\"", "StackedViewPager");
		}

		// Job 19: the tab header menu has a tab (tab_layout) with the caption of each child.
		[Fact]
		public void TabHeaderHasATabForEachChild()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.Menu, "Weergave", "4");
			using var device = new Device(app);

			var output = device.Run("tree");

			Tree.Shows(output, "TabPageIndicator", "FrameLayout", "DWImageView #iv", "TextView #tv \"News\"", "FrameLayout", "DWImageView #iv", "TextView #tv \"Contact\"");
		}
	
		// Job 17: the icon menu (styled) scrolls its icons (menu_item_view), and a tap on an icon opens its screen.
		[Fact]
		public void IconMenuShowsTheIconsAndATapOpensTheChild()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.Menu, "Weergave", "6");
			app.MakeDataSource(app.Add(AppDefinition.Menu, "Styling", "MenuStyling"));
			using var device = new Device(app);

			var output = device.Run("tree", "click News", "tree");

			Tree.Shows(output.Substring(0, output.IndexOf("tapped")), "LinearLayout #Outer", "ScrollView #scrollview", "LinearLayout #linearlayout",
				"LinearLayout #kpi_text", "TextView #kpi_text1 \"News\"", "LinearLayout #kpi_text", "TextView #kpi_text1 \"Contact\"");
			Tree.Shows(output, "DWWebView <about:blank> \"Welcome to the demo app.\"", "AMActionBar", "TextView \"News\"");
		}

		// Job 17: the icon menu styled with one icon a page pages its icons (MenuPaging); its pager (wrap_content) fills the
		// room below the headers as a device's does, so a swipe below the icon's row shows the next page, whose icon a tap opens.
		[Fact]
		public void PagedIconMenuSwipesToTheNextIconAndATapOpensIt()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.Menu, "Weergave", "6");
			app.MakeDataSource(app.Add(AppDefinition.Menu, "Styling", "MenuStyling", "Rows=1", "Columns=1", "RowHeight=120"));
			using var device = new Device(app);

			var output = device.Run("drag pager 600,400 400,400 100,400", "click Contact", "tree");

			Tree.Shows(output, "TableLayout #tblContact");
		}
	}
}
