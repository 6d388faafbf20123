using Xunit;

namespace Tests.Phone
{
	// Job 67: on a phone (it has telephony), a call item hands its number to the dialer and leaves the menu on screen.
	// Job 68: a mail item hands its mail to the mail app.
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

		// Job 68: a mail item (Mailen) hands its address and subject to the device's mail app.
		[Fact]
		public void AMailItemHandsItsMailToTheMailApp()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Mail us", "Mailen", "EmailVersturenAan=ann@example.org", "EmailOnderwerp=Hello");
			using var device = new Device(app);

			var output = device.Run("click Mail us");

			Assert.Contains("host: intent android.intent.action.SEND type=text/html android.intent.extra.EMAIL=\"ann@example.org\" android.intent.extra.SUBJECT=\"Hello\"", output);
		}

		// Job 68: the mail item's message (EmailBericht) is the mail's body.
		[Fact]
		public void AMailItemHandsItsBodyToTheMailApp()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Mail us", "Mailen", "EmailVersturenAan=ann@example.org", "EmailBericht=Dear Ann");
			using var device = new Device(app);

			var output = device.Run("click Mail us");

			Assert.Contains("android.intent.extra.TEXT=\"Dear Ann\"", output);
		}
	}
}
