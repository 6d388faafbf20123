using System;
using Xunit;

namespace Tests.Connectivity
{
	// Connectivity (job 111): when the device loses its network, the system's broadcast reaches the app's declared
	// receiver, and a web page then tells the user that it needs the internet instead of loading.
	public class NetworkChangeTests
	{
		[Fact]
		public void AWebPageOpenedOfflineSaysSo()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Web", "WebPage", "url=http://127.0.0.1:9/page");
			using var device = new Device(app);

			var output = device.Run("click Web", "back", "network down", "click Web");

			int offline = output.LastIndexOf("tapped", StringComparison.Ordinal);
			Assert.DoesNotContain("host: dialogs: 1", output.Substring(0, offline));
			Assert.Contains("host: dialogs: 1", output.Substring(offline));
		}
	}
}
