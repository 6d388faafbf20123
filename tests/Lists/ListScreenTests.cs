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

		// Job 24: a tap on a data list's row opens its detail child (the list's WidgetId, as the designer gives it, marks it the
		// detail's list) on that row, with a titled block for each visible field of the list's data table, and its sibling next.
		[Fact]
		public void DataListRowOpensItsDetailWithTheListsFields()
		{
			var app = new AppDefinition();
			var list = app.Add(AppDefinition.Menu, "Things", "DataList");
			app.Item(list)["WidgetId"] = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			app.Item(app.Add(list, "Detail", "LijstDetail"))["WidgetId"] = System.Guid.NewGuid().ToString();
			app.AddFields(app.AddList(list, "Name=Alpha;Description=First letter", "Name=Beta;Description=Second"), "Name", "Description");
			using var device = new Device(app);

			var output = device.Run("click Things", "click Alpha", "tree");

			Assert.Contains("(page 1 of 2)", output);
			Tree.Shows(output, "LinearLayout #detailRoot", "DWLabel \"Name\"", "DWLabel \"Alpha\"",
				"DWLabel \"Description\"", "DWLabel \"First letter\"", "LinearLayout #detailRoot", "DWLabel \"Beta\"");
		}

		// Job 25: a discography (a preset CMS list, set up by its WidgetId) lists its releases (the list of the release type); a
		// tap on a release shows it above the tracks of the track list that belong to it.
		[Fact]
		public void DiscographyReleaseShowsItsOwnTracks()
		{
			var app = new AppDefinition();
			var discography = app.Add(AppDefinition.Menu, "Albums", "Discografie");
			app.Item(discography)["WidgetId"] = "782C102E-FBD6-E111-BE16-00155D130A1E";
			app.SetListType(app.AddList(discography, "Id=aaaaaaaa-0000-0000-0000-000000000001;Name=First album", "Id=aaaaaaaa-0000-0000-0000-000000000002;Name=Second album"),
				"FB28102E-FBD6-E111-BE16-00155D130A1E");
			app.SetListType(app.AddList(discography, "Name=Track one;Category__id=aaaaaaaa-0000-0000-0000-000000000001",
				"Name=Track two;Category__id=aaaaaaaa-0000-0000-0000-000000000002"), "FC28102E-FBD6-E111-BE16-00155D130A1E");
			using var device = new Device(app);

			var output = device.Run("click Albums", "click First album", "tree");

			Tree.Shows(output, "AdvancedGridView #CellListView", "FixedWidthFrameLayout", "DWLabel \"First album\"", "DWLabel \"Track one\"");
			Assert.DoesNotContain("Track two", output);
		}

		// Job 29: a PDF list (a preset CMS list) opens a row's document (DocumentId, from the documents address of the
		// settings) in the PDF viewer, a page a page with the page number.
		[Fact]
		public void PdfListRowOpensItsDocumentInTheViewer()
		{
			var app = new AppDefinition();
			var pdf = app.Add(AppDefinition.Menu, "Manuals", "PDF");
			app.Item(pdf)["WidgetId"] = "b3e4043d-3000-4d70-95f8-476b03901f76";
			app.AddList(pdf, "Name=Manual;DocumentId=11111111-1111-1111-1111-111111111111");
			using var listener = new Listener(head => head.StartsWith("GET /documents/") ? "%PDF-1.4 1 0 obj << /Type /Pages /Count 2 >> endobj " +
				"2 0 obj << /Type /Page /Parent 1 0 R >> endobj 3 0 obj << /Type /Page /Parent 1 0 R >> endobj %%EOF" : null);
			using var device = new Device(app, "system.documents=" + listener.Address + "/documents/");

			var output = device.Run("click Manuals", "click Manual", "show \"1 / 2\"", "tree");

			Assert.Contains(listener.Requests, head => head.StartsWith("GET /documents//?id=11111111-1111-1111-1111-111111111111 "));
			Tree.Shows(output, "PdfViewer", "StackedViewPager (page 1 of 2)", "PDFView", "PDFView", "TextView \"1 / 2\"");
		}

		// Job 29: a PDF viewer whose document cannot be had (404) says so, not loading on for ever.
		[Fact]
		public void PdfViewerSaysSoWhenItsDocumentCannotBeHad()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Manual", "PDFViewer", "DocumentId=22222222-2222-2222-2222-222222222222");
			using var listener = new Listener();
			using var device = new Device(app, "system.documents=" + listener.Address + "/documents/");

			var output = device.Run("click Manual", "show Error loading PDF");

			Assert.Contains("host: toast \"Error loading PDF\"", output);
			Assert.Contains(listener.Requests, head => head.StartsWith("GET /documents//?id=22222222-2222-2222-2222-222222222222 "));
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

		// Job 36: a news feed whose reply its parser cannot read (null) ends the data source's update as failed.
		[Fact]
		public void NewsFeedThatCannotBeParsedFailsTheUpdate()
		{
			var cache = new Pelvedor.Cache<string, string>(string.Empty, (byte[] input, Pelvedor.ICacheRequest<string> r, out byte[] output) => { output = input; return null; }, null, System.IO.Path.GetTempPath());
			var request = new Pelvedor.InternalDataRequest("feed", "http://feeds.example.com/rss.xml", "feed.dat");
			var source = new Pelvedor.GenericDataSource<string, string, string>(cache, request) { ParseHandler = data => null };
			var failed = false;
			source.UpdateFailed += error => failed = true;
			cache["feed"] = "<html>Not a feed</html>";

			request.FireCompleted();

			Assert.True(failed);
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
