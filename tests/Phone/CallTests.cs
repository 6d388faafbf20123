using Xunit;

namespace Tests.Phone
{
	// Job 67: on a phone (it has telephony), a call item hands its number to the dialer and leaves the menu on screen.
	public class CallTests
	{
		[Fact]
		public void ACallItemDialsItsNumber()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Call", "Bellen", "telefoonnummer=012 345 678");
			using var device = new Device(app);

			var output = device.Run("click Call");

			Assert.Contains("host: intent android.intent.action.DIAL tel:012345678", output);
			Assert.DoesNotContain("Phone not supported", output);
		}
	}
}
