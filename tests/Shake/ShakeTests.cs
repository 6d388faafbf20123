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

		// A shake before the user linked a profile finds the app's Attendees block (its WidgetId in upper case, as the
		// app's ids are) and shows the Shake block's introduction.
		[Fact]
		public void AShakeWithoutAProfileShowsTheIntroduction()
		{
			var app = new AppDefinition();
			var shake = app.Add(AppDefinition.Menu, "Shake", "Shake", "introduction=Shake your phone to meet people");
			app.Item(shake)["WidgetId"] = "DCB1E29E-A068-4F67-B152-8F9C126451F1";
			app.Item(app.Add(AppDefinition.Menu, "People", "Attendees"))["WidgetId"] = "A77E0DE5-5B84-481B-9C6F-06E7D37943BE";
			using var device = new Device(app);

			var output = device.Run("shake", "show Shake your phone to meet people");

			Assert.DoesNotContain("No attendees block present!", output);
			Assert.Contains("Show introduction screen", output);
		}
	}
}
