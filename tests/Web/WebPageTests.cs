using Xunit;

namespace Tests.Web
{
	// Job 28: a web page item opens its address in the screen's web view (the page's progress bar, a horizontal one,
	// overlays it while the page loads).
	public class WebPageTests
	{
		[Fact]
		public void AWebPageItemOpensItsAddress()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Web", "WebPage", "url=http://127.0.0.1:9/page.html");
			using var device = new Device(app);

			var output = device.Run("click Web", "tree");

			Assert.Contains("DWWebView <http://127.0.0.1:9/page.html>", output);
			Assert.DoesNotContain("kills UIThread", output);
		}
	}
}
