using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Analytics
{
	// Google Analytics (job 109): the Application item's googleanalytics property sets up the tracker as the app
	// opens; the first screen the user opens starts its session, whose visitor state the tracker keeps in the
	// device's settings under its tracking code.
	public class GoogleAnalyticsTests
	{
		[Fact]
		public void OpeningAScreenStartsTheTrackersSession()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "googleanalytics", "UA-1234567-1");
			using var device = new Device(app);

			device.Run("click News");

			var settings = Directory.GetFiles(device.Folder, "*.xml", SearchOption.AllDirectories).Select(File.ReadAllText);
			Assert.Contains(settings, s => s.Contains("<string name=\"GAUA-1234567-1\">"));
		}
	}
}
