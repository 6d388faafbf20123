using System.IO;
using Xunit;

namespace Tests.Update
{
	// An app update (8) from the app builder's server (stubs/AppServer), run as a user runs the app: the device has the
	// bundled version of the app; the server's version has one more item. After the start the app downloads the server's
	// version, installs it and starts again with it, in place of the screens of the bundled version (back leaves the app).
	public class AppUpdateTests
	{
		[Fact]
		public void TheServersNewerVersionIsDownloadedInstalledAndShown()
		{
			var installed = new AppDefinition();
			var published = new AppDefinition();
			published.Add(AppDefinition.Menu, "Opening hours", "Informatie", "text=Open daily");
			using var server = new ServerHost(published);
			using var device = new Device(installed, "url=" + server.Server.Url, "system.update=" + server.Base + "/updates", "system.usage=" + server.Base);

			var output = device.Run("waitfor [updated]", "show Opening hours", "tree", "back");

			Assert.Contains("[Data] Usage:RegisterDevice", output);
			Assert.Contains("update: 1234AB", server.Log);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Opening hours\"", output);
			Assert.Contains("host: activities: none", output.Substring(output.LastIndexOf("Opening hours")));
			Assert.True(File.Exists(Path.Combine(device.Files, "1234AB", "dd.dat")));
		}

		// The previewer (1, 3): the designer changed the app on the server (a new page, a changed text); the first open of
		// the installed app merges the change and shows it, and the next open finds the app up to date.
		[Fact]
		public void ThePreviewerShowsTheDesignersChangeAtTheFirstOpen()
		{
			var published = new AppDefinition();
			published.Add(AppDefinition.Menu, "Opening hours", "Informatie", "text=Open daily");
			published.Set(new System.Guid("a1234ab0-0000-4000-8000-000000000013"), "text", "<p>Welcome back.</p>");
			using var server = new ServerHost(published);
			using var device = server.Device(new AppDefinition(), "drawing=");

			var output = device.Run("click Demo", "waitfor Starting app after update", "show Opening hours", "click Opening hours", "show Open daily",
				"back", "click News", "show Welcome back.", "back", "back", "show 1234AB", "click 1234AB", "show Opening hours", "tree", "back");

			var first = output.Substring(0, output.IndexOf("host: activities: InstalledAppsActivity", output.IndexOf("Starting app after update")));
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Opening hours\"", first);
			Assert.Contains("DWWebView <about:blank> \"Open daily\"", first);
			Assert.Contains("DWWebView <about:blank> \"Welcome back.\"", first);
			Tree.Shows(output, "TextView #View_DWSingleImageTextCell_Title \"Opening hours\"");
			// The relaunch after the update and the second open ask for the changes and get none.
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output, @"Update check \[\d+ms\] 1234AB \(no change\)").Count);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(server.Log, "GetApplicationStructureUpdates"));
			Assert.DoesNotContain("Update conflict", output);
		}

		// A fresh device with the bundled app, whose server serves the bundled definition, finds it up to date at the start.
		[Fact]
		public void TheBundledVersionIsUpToDateWithTheServedOne()
		{
			using var server = new ServerHost(new AppDefinition());
			File.Copy(Path.Combine(Repository.Root, "001_A", "Assets", "resources", AppDefinition.DrawingNo, "dd.xml"), Path.Combine(server.Folder, AppDefinition.DrawingNo, "dd.xml"), true);
			using var device = new Device(new AppDefinition(), "url=" + server.Server.Url, "system.update=" + server.Base + "/updates", "system.usage=" + server.Base);

			device.Log = () => server.Log;

			var output = device.Run("waitfor update: 1234AB");

			Assert.Contains("update: 1234AB up to date", server.Log);
			Assert.DoesNotContain("Full update", output);
		}
	}
}
