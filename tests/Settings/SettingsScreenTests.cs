using Xunit;

namespace Tests.Settings
{
	// The settings screen (110) on a device, against the app builder's server (stubs/AppServer).
	public class SettingsScreenTests
	{
		// Its rows show, each once, under their sections' captions; the notifications switch turned on registers the
		// device for push messages.
		[Fact]
		public void TheNotificationsSwitchRegistersTheDevice()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Settings", "Settings");
			using var server = new ServerHost(app);
			using var device = server.Device(app);

			var output = device.Run("click Settings", "click DWSwitch[0]", "tree");

			Assert.Contains("usage: NotificationRegister", server.Log);
			Assert.DoesNotContain("usage: NotificationUnregister", server.Log);
			Tree.Shows(output, "TextView #lvActiveWidget \"PUSH NOTIFICATIONS\"", "DWLabel \"Enable notifications\"", "DWSwitch",
				"TextView #lvActiveWidget \"ACKNOWLEDGEMENTS\"", "DWLabel \"Open source licenses\"");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.Substring(output.LastIndexOf("\nFrameLayout\n")), "Enable notifications"));
		}

		// Its rows react to a tap: "Open source licenses" shows the app's licenses page (an asset) in a web view.
		[Fact]
		public void OpenSourceLicensesShowsTheLicensesPage()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Settings", "Settings");
			using var device = new Device(app);

			var output = device.Run("click Settings", "click Open source licenses", "show Newtonsoft.Json: MIT License");

			Assert.Matches("WebView <file:///android_asset/licenses.html> \"Open source licenses .*Newtonsoft.Json: MIT License", output);
		}

		// Its rows react to a tap: with user login on, the account section's Login opens the login page.
		[Fact]
		public void LoginOpensTheLoginPage()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "IsUserLoginEnabled", "true");
			app.Add(AppDefinition.Menu, "Settings", "Settings");
			using var server = new ServerHost(app);
			using var device = server.Device(app);

			var output = device.Run("click Settings", "click Login", "show Log in");

			Tree.Shows(output, "DWLabel \"Email address\"", "DWButton \"Log in\"");
		}

		// The account section names the signed-in user as typed, also a name with an ampersand.
		[Fact]
		public void TheSignedInUsersNameShowsAsTyped()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "IsUserLoginEnabled", "true");
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			app.Add(AppDefinition.Menu, "Settings", "Settings");
			using var server = new ServerHost(app);
			server.AddAccount("ann@example.org").Name = "Ann & Bob";
			using var device = server.Device(app);

			var output = device.Run("click Account", "type DWTextField[0] ann@example.org", "type DWTextField[1] secret1", "click Log in",
				"show \"Sign out\"", "back", "click Settings", "show Ann & Bob");

			Tree.Shows(output, "DWLabel \"Ann & Bob\"", "DWLabel \"Logout\"");
		}

		// The app's upgrade code, typed in the settings by a signed-in user, is sent once, however often its row was drawn,
		// and upgrades the app to the boss level that it asks the server for.
		[Fact]
		public void TheUpgradeCodeIsSentOnceAndMakesTheUserTheBoss()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			app.Set(AppDefinition.ApplicationItem, "IsUserLoginEnabled", "true");
			app.Set(AppDefinition.ApplicationItem, "AllowUserRegistration", "true");
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			app.Add(AppDefinition.Menu, "Settings", "Settings");
			using var server = new ServerHost(app);
			server.AddAccount("ann@example.org");
			using var device = server.Device(app);

			var output = device.Run("click Account", "type DWTextField[0] ann@example.org", "type DWTextField[1] secret1", "click Log in",
				"show \"Sign out\"", "back", "click Settings", "type DWTextField[0] STAFF-1", "click Upgrade", "show You've upgraded");

			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "Usage:UpgradeUsingUpgradeCode"));
			Assert.Contains("host: dialog \"\" \"You've upgraded your app to authorization level Boss\" [OK]", output);
			Assert.Contains("level of ann@example.org: 30", server.Log);
		}
	}
}
