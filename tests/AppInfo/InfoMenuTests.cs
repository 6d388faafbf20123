using System;
using System.Data;
using Xunit;

namespace Tests.AppInfo
{
	// Job 11: with an app info item, the main menu's action bar has an info button (no id, no text: the first DWButton)
	// whose popup menu lists the info entries; Permissions opens the app's page in the device's settings.
	public class InfoMenuTests
	{
		[Fact]
		public void TheInfoButtonsPermissionsEntryOpensTheAppsSettings()
		{
			using var device = new Device(App());

			var output = device.Run("click DWButton[0]", "click Permissions");

			Assert.Contains("host: popup menu [Information] [Settings] [Permissions]", output);
			Assert.Contains("host: intent android.settings.APPLICATION_DETAILS_SETTINGS package:androidhost", output);
		}

		// Its Information entry opens the info screen: the app's name, the buttons and the footer image (of its layout).
		[Fact]
		public void TheInfoButtonsInformationEntryShowsTheInfoScreen()
		{
			using var device = new Device(App());

			var output = device.Run("click DWButton[0]", "click Information", "tree");

			Tree.Shows(output, "ScrollView #scrlView", "LinearLayout #Root", "TextView #tvInfoHeading \"Application\"", "LinearLayout #linButtons",
				"DWButton #btnRate", "DWButton #btnProblem", "LinearLayout #linPoweredBy", "ImageView #imgFooter");
		}

		static AppDefinition App()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "About", "AppInfo");
			// As the server gives them, every item has a widget id.
			foreach (DataRow row in app.Data.Tables["ApplicationItems"].Rows)
				if (!(row["WidgetId"] is string id) || id.Length == 0)
					row["WidgetId"] = Guid.NewGuid().ToString();
			return app;
		}
	}
}
