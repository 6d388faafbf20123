using Xunit;

namespace Tests.Designer
{
	// The previewer: a runtime whose settings have no drawing number opens the list of installed apps.
	public class InstalledAppsTests
	{
		// Job 1: the installed app is a row of the list with its name and drawing number, under the header with the start button.
		[Fact]
		public void ThePreviewerListsTheInstalledApps()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("tree");

			Assert.Contains("host: activities: InstalledAppsActivity", output);
			Assert.Contains("Button #btnStartApp", output);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Demo\"", output);
			Assert.Contains("TextView #tvTitle2 \"1234AB\"", output);
		}
	}
}
