using Xunit;

namespace Tests.Web
{
	public class WebPageTests
	{
		// Job 28: a web page item opens its address in the screen's web view (the page's progress bar, a horizontal one,
		// overlays it while the page loads).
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

		// Job 28: a web page item without an address (a web shop's, whose widget has no data connector) hides its web view
		// and says that there is no site.
		[Fact]
		public void AWebPageItemWithoutAnAddressSaysSo()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Shop", "WebshopUrl");
			using var device = new Device(app);

			var output = device.Run("click Shop", "tree");

			Assert.Contains("host: toast \"No web shop site available.\"", output);
			Assert.Contains("DWWebView (gone)", output);
		}

		// Job 26: an information page shows its header image (TopImage) above its text, the item's HTML in a web view.
		[Fact]
		public void AnInformationPageShowsItsHeaderImageAboveItsText()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "About", "Informatie", "text=<p>Hello <b>there</b></p>", "TopImage=http://127.0.0.1:9/top.png");
			using var device = new Device(app);

			var output = device.Run("click About", "tree");

			Tree.Shows(output, "DWScrollView", "LinearLayout", "ParallaxImageView", "DWWebView <about:blank> \"Hello there\"");
		}

		// Job 26: an image of the page's text whose attributes stand in single quotes is shown in the text as well.
		[Fact]
		public void AnInformationPageShowsATextWithAnImageInSingleQuotes()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "About", "Informatie", "text=<p>Hello</p><img data-imageguid='abc' src='http://127.0.0.1:9/x.png'>");
			using var device = new Device(app);

			var output = device.Run("click About", "show DWWebView");

			Tree.Shows(output, "DWWebView <about:blank> \"Hello\"");
		}
	}
}
