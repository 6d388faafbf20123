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

		// A signed-in user's Upgrade with the app's upgrade code sends the code once, however often its row was drawn.
		[Fact]
		public void TheUpgradeButtonSendsTheCodeOnce()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			app.Set(AppDefinition.ApplicationItem, "IsUserLoginEnabled", "true");
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			app.Add(AppDefinition.Menu, "Settings", "Settings");
			using var server = new ServerHost(app);
			server.AddAccount("ann@example.org");
			using var device = server.Device(app);

			var output = device.Run("click Account", "type DWTextField[0] ann@example.org", "type DWTextField[1] secret1", "click Log in",
				"show \"Sign out\"", "back", "click Settings", "type DWTextField[0] STAFF-1", "click Upgrade", "waitfor Usage:UpdateAuthorizationLevel");

			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "Usage:UpgradeUsingUpgradeCode"));
		}
	}
}
