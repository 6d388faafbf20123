using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Tests.Web
{
	// Job 30: a custom HTML/JS item downloads its app (a zip, from the documents address of the web service's host),
	// unpacks it and shows its start page in the screen's web view, served by the app's local web server.
	public class CustomJSTests
	{
		[Fact]
		public void ACustomJSItemShowsItsAppsStartPage()
		{
			var zip = new MemoryStream();
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (var page = new StreamWriter(archive.CreateEntry("index.html").Open(), Encoding.UTF8))
				page.Write("<html><body><h1>Hello from the custom app</h1></body></html>");
			using var listener = new Listener(head => head.StartsWith("GET /documents/?id=5d1b4c1e-0000-4000-8000-000000000001 ") ? zip.ToArray() : null);
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Custom", "CustomJS", "src=5d1b4c1e-0000-4000-8000-000000000001");
			using var device = new Device(app, "url=" + listener.Address + "/mobilewebservice.asmx");

			var output = device.Run("click Custom", "tree");

			Assert.Matches("WebView #WebViewRoot <http://localhost:\\d+/> \"Hello from the custom app\"", output);
		}
	}
}
