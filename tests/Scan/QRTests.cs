using Pelvedor.Widgets;
using Xunit;

namespace Tests.Scan
{
	// The "QRCode" scanner (QRScannerController) and its "QRHistory" list, reached from the menu on a fresh device,
	// and the rule by which QRScanHelper turns a scanned text into an action.
	public class QRTests
	{
		// Job 64: the scanner shows the camera; a code that the camera sees (the host's "scan") is recognized, here as
		// plain text, which is shown in a message.
		[Fact]
		public void AQRCodeItemOpensTheScanner()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Scan", "QRCode", "PreserveScanningHistory=true");
			using var device = new Device(app);

			var output = device.Run("click Scan", "tree", "scan table 12");
			var screen = After("click Scan", output);

			Assert.Contains("FrameLayout #qr_scanner_placeholder", screen);
			Assert.Contains("ZXingSurfaceView", screen);
			Assert.Contains("DWButton \"History\"", screen);
			Assert.Contains("host: dialog \"Scan\" \"table 12\" [Ok]", output.Substring(output.IndexOf("scanned \"table 12\"")));
		}

		// Job 64: a code of spaces alone is nothing to act on, and the scanner goes on scanning: the next code is shown.
		[Fact]
		public void TheScannerScansOnAfterABlankCode()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Scan", "QRCode");
			using var device = new Device(app);

			var output = device.Run("click Scan", "scan   ", "scan table 12", "waitfor dialog \"Scan\" \"table 12\"");

			Assert.Contains("host: dialog \"Scan\" \"table 12\" [Ok]", output.Substring(output.IndexOf("scanned \"table 12\"")));
		}

		[Fact]
		public void AQRHistoryItemOpensTheHistoryWithItsExport()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Scans", "QRHistory");
			using var device = new Device(app);

			var screen = After("click Scans", device.Run("click Scans", "tree"));

			Assert.Contains("TextView \"Scans\"", screen);
			Assert.Contains("DWButton \"Export\"", screen);
		}

		// Job 65: the scanner's history lists the scans that it kept, and its export mails them as a CSV file.
		[Fact]
		public void TheScannersHistoryListsTheScansAndExportsThem()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Scan", "QRCode", "PreserveScanningHistory=true");
			using var device = new Device(app);

			var output = device.Run("click Scan", "scan table 12", "click Ok", "click History", "tree", "click Export");
			var screen = output.Substring(output.LastIndexOf("chose Ok"));

			Assert.Contains("TextView \"History\"", screen);
			Assert.Contains("DWLabel \"table 12\"", screen);
			var export = System.Text.RegularExpressions.Regex.Match(screen, "host: intent android.intent.action.SEND type=text/html .*STREAM=\"file://([^\"]+)\"");
			Assert.True(export.Success, screen);
			Assert.Contains("table 12", System.IO.File.ReadAllText(export.Groups[1].Value));
		}

		// Job 65: a tap on a row of the history does what the scan did, here a phone number: the dialer.
		[Fact]
		public void ATappedHistoryRowDialsItsNumber()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Scan", "QRCode", "PreserveScanningHistory=true");
			using var device = new Device(app);

			var output = device.Run("click Scan", "scan tel:0201234567", "waitfor intent android.intent.action.DIAL", "click History", "show 0201234567", "click 0201234567");

			Assert.Contains("host: intent android.intent.action.DIAL tel:0201234567", output.Substring(output.LastIndexOf("DWLabel \"0201234567\"")));
		}

		[Theory]
		[InlineData("BB:Contact", "BuildingBlock")]
		[InlineData("tel:+31201234567", "PhoneNumber")]
		[InlineData("mailto:info@example.org?subject=Hi", "Email")]
		[InlineData("SMSTO:+31201234567:hello", "SMS")]
		[InlineData("BEGIN:VCARD\nFN:Ann\nEND:VCARD", "ContactInfo")]
		[InlineData("https://example.org/a", "URL")]
		[InlineData("www.example.org", "URL")]
		[InlineData("table 12", "Text")]
		public void AScannedTextIsRecognizedByItsForm(string text, string expected)
		{
			var action = QRScanHelper.HandleAction(null, text, out bool recognized, out QRResultType type);

			Assert.True(recognized);
			Assert.Equal(expected, type.ToString());
			Assert.NotNull(action);
		}

		[Fact]
		public void AnEmptyScanGivesNoAction()
		{
			var action = QRScanHelper.HandleAction(null, "  ", out bool recognized, out QRResultType type);

			Assert.False(recognized);
			Assert.Equal(QRResultType.Empty, type);
			Assert.Null(action);
		}

		// What the host printed after the command: the screen that the click opened.
		internal static string After(string command, string output)
		{
			int at = output.IndexOf("tapped");
			Assert.True(at >= 0, output);
			return output.Substring(at);
		}
	}
}
