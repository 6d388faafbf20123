using System;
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

		// Job 12: the app's config items are its settings: in a white-labelled app (the Application item's IsWhitelabeled),
		// the store link item (GooglePlay) gives the link that the info screen's share page opens to rate the app.
		[Fact]
		public void TheStoreLinkItemIsTheLinkToRateTheApp()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "IsWhitelabeled", "true");
			var store = app.Add(AppDefinition.ApplicationItem, "Store", "GooglePlay", "DownloadURL=http://example.org/app");
			app.Item(store)["WidgetId"] = "882C102E-FBD6-E111-BE16-00155D130A1E";
			app.Add(app.Add(AppDefinition.Menu, "More", "Menu", "Weergave=2"), "Info", "AppInfo");
			using var device = new Device(app);

			var output = device.Run("click More", "click Info", "click Share this app", "click Rate in Google Play");

			Assert.Contains("host: intent android.intent.action.VIEW http://example.org/app", output);
		}

		static AppDefinition App()
		{
			var app = new AppDefinition();
			// As the server gives them, the item has a widget id (the bundled app's items have theirs).
			app.Item(app.Add(AppDefinition.Menu, "About", "AppInfo"))["WidgetId"] = Guid.NewGuid().ToString();
			return app;
		}
	}
}
