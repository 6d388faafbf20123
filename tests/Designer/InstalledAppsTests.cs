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

		// A tap on the row starts the app behind the loading screen; back from its first screen closes the app and
		// returns to the list.
		[Fact]
		public void BackOutOfAnAppReturnsToTheList()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("click Demo", "back");

			Assert.Contains("host: activities: WidgetFragmentActivity\n", output.Replace("\r", ""));
			Assert.EndsWith("host: activities: WidgetFragmentActivity > InstalledAppsActivity", output.TrimEnd());
		}

		// Job 6: a build for another environment than production shows a tab per environment; a tap on one switches
		// the runtime to it and the list shows that environment's installed apps (none in production here).
		[Fact]
		public void ATabSwitchesTheEnvironment()
		{
			using var device = new Device(new AppDefinition(), "drawing=", "url=http://mobile.accept.localhost:9/mobilewebservice.asmx");

			var output = device.Run("tree", "click Production", "tree");

			var before = output.Substring(0, output.IndexOf("Switch env Accept -> Production"));
			var after = output.Substring(before.Length);
			Assert.Contains("TextView #tvEnvironment \"Installed apps: ACCEPT\"", before);
			Assert.Contains("\"Demo\"", before);
			Assert.Contains("Live omgeving", after);
			Assert.Contains("TextView #16908292 \"Er zijn geen gegevens beschikbaar.\"\n", after.Replace("\r", ""));
			Assert.DoesNotContain("\"Demo\"", after);
		}

		// Job 4: the start button opens the drawing-number screen; the number typed into its field (a hint, no text)
		// starts that app behind the loading screen, which gives way to the app's first screen.
		[Fact]
		public void ADrawingNumberStartsItsApp()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("click btnStartApp", "type EditText[0] 1234ab", "click Start", "tree");

			Assert.Contains("host: activities: InstalledAppsActivity > DrawingNumberActivity", output);
			Assert.Contains("host: activities: WidgetFragmentActivity", output);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"News\"", output);
		}

		// Job 7: a long press on an installed app asks whether to delete it; Yes removes its folder and its row.
		[Fact]
		public void ALongPressDeletesAnApp()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("longpress Demo", "click Yes", "tree");

			Assert.Contains("host: dialog \"Delete application?\" \"Are you sure you want to delete Demo?\" [Yes] [No]", output);
			Assert.Contains("TextView #16908292 \"Er zijn geen gegevens beschikbaar.\"\n", output.Replace("\r", ""));
			Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(device.Files, AppDefinition.DrawingNo)));
		}
	}
}
