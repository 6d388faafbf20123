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
	}
}
