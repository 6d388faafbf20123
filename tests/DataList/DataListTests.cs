using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Xunit;

namespace Tests.DataList
{
	public class DataListTests
	{
		// Job 23: the app's CMS lists are prepared (read from their files) as the app opens, and the data list shows a
		// row per row of its list, in the default template (a label of the row's title field).
		[Fact]
		public void TheDataListShowsTheRowsOfItsListReadAsTheAppOpens()
		{
			var app = new AppDefinition();
			var list = app.AddList(app.Add(AppDefinition.Menu, "Things", "DataList"), "Alpha", "Beta");
			using var device = new Device(app);

			var output = device.Run("click Things", "tree");

			var start = output.Substring(0, output.IndexOf("host: activities:"));
			Assert.Contains("CmsContent_" + list.ToString("N") + ".dat", start);
			Assert.Contains("DWLabel \"Alpha\"", output);
			Assert.Contains("DWLabel \"Beta\"", output);
		}

		// Job 20: a tapped row opens its detail (the list's child) at its place among the rows' details: the action bar's
		// next button pages to the next row's detail.
		[Fact]
		public void TheNextButtonPagesToTheNextRowsDetail()
		{
			var app = new AppDefinition();
			var list = app.Add(AppDefinition.Menu, "Things", "DataList");
			app.AddList(list, "Alpha", "Beta", "Gamma");
			app.Add(list, "Detail", "Informatie");
			using var device = new Device(app);

			var output = device.Run("click Things", "click Beta", "tree", "click DWButton[2]", "tree");

			var detail = output.Substring(output.LastIndexOf("tapped"));
			Assert.Contains("host: activities: WidgetFragmentActivity > WidgetFragmentActivity > SiblingNavigationViewController", detail);
			Assert.Contains("(page 2 of 3)", detail.Substring(0, detail.IndexOf("clicked")));
			Assert.Contains("(page 3 of 3)", detail.Substring(detail.IndexOf("clicked")));
		}

		// Job 23: the list's filter (FilterExpression) keeps the rows that it names: a not-equals written without spaces
		// and a quoted value with a doubled quote, as AMFilterParser reads them, each with a condition after it.
		[Fact]
		public void TheFilterExpressionKeepsTheRowsThatItNames()
		{
			var app = new AppDefinition();
			var things = app.Add(AppDefinition.Menu, "Things", "DataList", "FilterExpression=Name!='Beta' and Name != 'O''Neil' and Name != 'Gamma'");
			app.AddFields(app.AddList(things, "Alpha", "Beta", "O'Neil", "Gamma", "Delta"), "Name");
			using var device = new Device(app);

			var output = device.Run("click Things", "show Delta", "tree");

			var screen = output.Substring(output.LastIndexOf("tapped"));
			Assert.Contains("DWLabel \"Alpha\"", screen);
			Assert.DoesNotContain("DWLabel \"Beta\"", screen);
			Assert.DoesNotContain("DWLabel \"O'Neil\"", screen);
			Assert.DoesNotContain("DWLabel \"Gamma\"", screen);
		}

		// Job 32: the list's chart view (IsChartViewEnabled) draws a point per row, its label and value fields (Name, Price).
		[Fact]
		public void TheChartDrawsAPointPerRow()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Sales", "DataList", "IsChartViewEnabled=true", "ListViewEnabled=false"), "Name=Alpha;Price=3", "Name=Beta;Price=5");
			using var device = new Device(app);

			var output = device.Run("click Sales", "show DWWebView <javascript:", "tree");

			var chart = output.Substring(output.LastIndexOf("DWWebView <javascript:")).Replace("\r", "");
			Assert.Contains("chart.series[0].update({data: [\n  [\n    \"Alpha\",\n    3.0\n  ],\n  [\n    \"Beta\",\n    5.0\n  ]\n]});", chart);
		}

		// Job 57: a detail's "Save event" (IsSaveEventEnabled, a list with a date field) opens the device calendar's editor
		// with the row's name as title, also when tapped a second time.
		[Fact]
		public void ASecondSaveEventKeepsTheRowsNameAsTitle()
		{
			var app = new AppDefinition();
			var things = app.Add(AppDefinition.Menu, "Things", "DataList");
			app.Item(things)["WidgetId"] = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
			var list = app.AddList(things, "Name=Concert;start_date=2026-12-20 20:00;end_date=2026-12-20 23:00");
			app.AddFields(list, "Name", "start_date", "end_date");
			app.Data.Tables["DataField"].Rows[1]["DataTypeId"] = new System.Guid("4829102e-fbd6-e111-be16-00155d130a1e");
			app.Item(app.Add(things, "Detail", "LijstDetail", "IsSaveEventEnabled=true"))["WidgetId"] = System.Guid.NewGuid().ToString();
			using var device = new Device(app);

			var output = device.Run("click Things", "show Save event", "click Save event", "click Save event");

			Assert.Contains("host: intent android.intent.action.EDIT type=vnd.android.cursor.item/event title=\"Concert\" beginTime=", output.Substring(output.LastIndexOf("clicked")));
		}

		// Job 23: a page of the list's pager (DLPagerControl's ItemTemplateFragment) shows its template again when its view
		// is made anew while it stays attached, as when it comes back from the back stack.
		[Fact]
		public void APagerPageShowsItsTemplateAgainWhenItComesBackFromTheBackStack()
		{
			ActivityThread.RunOnMain(() => Assert.Contains("Alpha", TextsAfterTheBackStack(
				new Pelvedor.Controls.Fragments.ItemTemplateFragment(new Pelvedor.Style(null), "<container direction=\"vertical\"><label value=\"Alpha\" /></container>"))));
		}

		// The same for the list content fragment of the other version (A.CMSListContentFragment, a LayoutFragment).
		[Fact]
		public void AListContentFragmentShowsItsTemplateAgainWhenItComesBackFromTheBackStack()
		{
			ActivityThread.RunOnMain(() => Assert.Contains("Alpha", TextsAfterTheBackStack(
				new A.CMSListContentFragment(new Pelvedor.Style(null), "<container direction=\"vertical\"><label value=\"Alpha\" /></container>"))));
		}

		// The texts of a page added to a host, replaced onto the back stack and brought back.
		static string[] TextsAfterTheBackStack(Fragment page)
		{
			var activity = new PageHost();
			activity.Show();
			var manager = activity.SupportFragmentManager;
			manager.BeginTransaction().Add(PageHost.ContainerId, page).Commit();
			manager.BeginTransaction().Replace(PageHost.ContainerId, new Fragment()).AddToBackStack(null).Commit();
			manager.ExecutePendingTransactions();

			activity.OnBackPressed();

			return Texts(page.View);
		}

		// Job 23: the featured items' slider (ItemSlider's ViewAdapter) shows the pages of a longer list given to it
		// while it is shown.
		[Fact]
		public void TheSliderShowsThePagesOfANewLongerList()
		{
			var pager = new Android.Support.V4.View.ViewPager(new ContextWrapper(null));
			ActivityThread.RunOnMain(() =>
			{
				var adapter = new Pelvedor.Controls.ViewAdapter<string>((i, text) => new TextView(pager.Context) { Text = text }, new[] { "Alpha" });
				pager.Adapter = adapter;
				pager.Measure(0, 0);
				adapter.SetData(new[] { "Alpha", "Beta" });
			});

			ActivityThread.RunOnMain(() => Assert.Contains("Beta", Texts(pager)));
		}

		// Job 23: a row's link label (type="phone") that the list binds to another row, as a search does, dials that row's
		// number alone when tapped.
		[Fact]
		public void ARowsPhoneLinkDialsOnlyItsOwnNumberAfterASearch()
		{
			var app = new AppDefinition();
			var things = app.Add(AppDefinition.Menu, "Things", "DataList", "IsSearchable=true", "SearchFields=Name",
				"ItemTemplate=<container direction=\"vertical\"><label type=\"phone\" data-field=\"Phone\" height=\"80\" /></container>");
			app.AddFields(app.AddList(things, Enumerable.Range(10, 30).Select(i => "Name=N" + i + ";Phone=01234567" + i).ToArray()), "Name", "Phone");
			using var device = new Device(app);

			var output = device.Run("click Things", "type DWTextField[0] N39", "enter DWTextField[0]", "show 0123456739", "click 0123456739");

			var tapped = output.Substring(output.LastIndexOf("clicked"));
			Assert.Contains("host: intent android.intent.action.DIAL tel:0123456739", tapped);
			Assert.DoesNotContain("tel:0123456710", tapped);
		}

		sealed class PageHost : FragmentActivity
		{
			internal const int ContainerId = 0x7f0a0001;

			internal void Show()
			{
				OnCreate(null);
				SetContentView(new FrameLayout(this) { Id = ContainerId });
				OnStart();
				OnResume();
			}
		}

		static string[] Texts(View view)
		{
			var group = view as ViewGroup;
			var texts = group == null ? new string[0] : Enumerable.Range(0, group.ChildCount).SelectMany(i => Texts(group.GetChildAt(i)));
			return (view is TextView text ? texts.Append(text.Text) : texts).ToArray();
		}
	}
}
