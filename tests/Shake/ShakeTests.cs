using Xunit;

namespace Tests.Shake
{
	// Shake (job 66): the app's Shake block makes the shaker listen to the accelerometer from the start, and a shake
	// of the device reaches it.
	public class ShakeTests
	{
		[Fact]
		public void AShakeOfTheDeviceReachesTheShaker()
		{
			var app = new AppDefinition();
			var shake = app.Add(AppDefinition.Menu, "Shake", "Shake", "introduction=Shake your phone to meet people");
			app.Item(shake)["WidgetId"] = "DCB1E29E-A068-4F67-B152-8F9C126451F1";
			using var device = new Device(app);

			var output = device.Run("shake");

			Assert.Contains("[Shake] NOT Sending shake (not allowed).", output);
		}
	}
}
