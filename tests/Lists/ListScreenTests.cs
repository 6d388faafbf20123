using Xunit;

namespace Tests.Lists
{
	// List screens opened from the app's first menu, with the rows of their CMS lists.
	public class ListScreenTests
	{
		// Job 23: a searchable data list shows its search bar above the list control, which has a row for each item, built
		// from the item template into the row.
		[Fact]
		public void DataListShowsItsSearchBarAndRows()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Items", "DataList", "IsSearchable=true", "SearchFields=Name"), "Alpha", "Beta");
			using var device = new Device(app);

			var output = device.Run("click Items", "tree");

			Tree.Shows(output, "LinearLayout #pageContainerList", "FrameLayout #DWSearchBarContainer", "DWAdvancedSearchBar",
				"FrameLayout #dataContainer", "AdvancedGridView #CellListView", "LinearLayout", "DWLinearLayout", "DWLabel \"Alpha\"",
				"LinearLayout", "DWLinearLayout", "DWLabel \"Beta\"", "TextView #16908292 \"There seems to be no data\" (gone)");
		}

		// Job 36: the news list (from the CMS) has a row for each message with its title; a tap on a row shows that message.
		[Fact]
		public void NewsListHasARowForEachMessageAndATapShowsIt()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Headlines", "News", "datasource=1"), "Opening", "Closing");
			using var device = new Device(app);

			var output = device.Run("click Headlines", "tree", "click Closing", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("tapped")), "PullToRefreshLayout", "FrameLayout", "ListView #listView", "FrameLayout",
				"LinearLayout", "DWLinearLayout", "DWImageView", "DWLinearLayout", "DWLabel \"Opening\"",
				"LinearLayout", "DWLinearLayout", "DWImageView", "DWLinearLayout", "DWLabel \"Closing\"", "TextView #16908292 \"No data available\" (gone)");
			Assert.Contains("(page 2 of 2)", output.Substring(output.LastIndexOf("tapped")));
			Tree.Shows(output, "DWScrollView #ScrollView", "LinearLayout #ContentView", "DWLinearLayout", "DWLabel \"Closing\"");
		}

		// Job 100: the checkout shows its (empty) cart between its header and its footer with the total.
		[Fact]
		public void CheckoutShowsTheCartWithItsTotal()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Cart", "Checkout");
			using var device = new Device(app);

			var output = device.Run("click Cart", "tree");

			Tree.Shows(output, "LinearLayout #root", "LinearLayout #headerView", "ListView", "TextView #16908292 \"Your shopping cart is empty\"",
				"LinearLayout #footerView", "DWLabel \"Total:\"");
		}
	}
}
