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

		// Job 16: the simple sub-menu (Menu, variant 2) lists its children, and a tap on a row opens that child's screen.
		[Fact]
		public void TheSubMenuListsItsChildrenAndOpensOne()
		{
			var app = new AppDefinition();
			var more = app.Add(AppDefinition.Menu, "More", "Menu", "Weergave=2");
			app.Add(more, "One", "Informatie", "text=one");
			app.Add(more, "Two", "Informatie", "text=two");
			using var device = new Device(app);

			var output = device.Run("click More", "tree", "click Two", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("tapped")), "ListView #listview", "TextView #View_DWSingleImageTextCell_Title \"One\"",
				"TextView #View_DWSingleImageTextCell_Title \"Two\"", "AMActionBar", "TextView \"More\"");
			Tree.Shows(output, "DWWebView <about:blank> \"two\"", "AMActionBar", "TextView \"Two\"");
		}

		// Job 21: a GoTo item (its WidgetReference names another item) shows the item that it refers to, under its own caption.
		[Fact]
		public void AGoToItemOpensTheItemItRefersTo()
		{
			var app = new AppDefinition();
			var target = app.Add(AppDefinition.Menu, "Target", "Informatie", "text=the target");
			app.Add(AppDefinition.Menu, "Jump", "GoTo", "WidgetReference=" + target);
			using var device = new Device(app);

			var output = device.Run("click Jump", "tree");

			Tree.Shows(output, "DWWebView <about:blank> \"the target\"", "AMActionBar", "TextView \"Jump\"");
		}
	}
}
