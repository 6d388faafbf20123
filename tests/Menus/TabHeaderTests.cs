using Xunit;

namespace Tests.Menus
{
	// Job 19: a list with a tab header shows its children as pages; a finger swiped to the left moves to the next
	// one.
	public class TabHeaderTests
	{
		[Fact]
		public void SwipingMovesToTheNextTabsPage()
		{
			var app = new AppDefinition();
			var tabs = app.Add(AppDefinition.Menu, "Tabs", "Lijst", "Weergave=2");
			app.Add(tabs, "First", "Informatie", "text=<p>one</p>");
			app.Add(tabs, "Second", "Informatie", "text=<p>two</p>");
			using var device = new Device(app);

			var output = device.Run("click Tabs", "tree", "drag StackedViewPager[0] 600,300 400,300 100,300", "tree");

			int swipe = output.IndexOf("dragged");
			Assert.Contains("(page 1 of 2)", output.Substring(0, swipe));
			Assert.Contains("(page 2 of 2)", output.Substring(swipe));
		}
	}
}
