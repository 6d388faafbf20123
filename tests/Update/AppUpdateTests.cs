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
