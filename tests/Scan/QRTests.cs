using Pelvedor.Widgets;
using Xunit;

namespace Tests.Scan
{
	// The "QRCode" scanner (QRScannerController) and its "QRHistory" list, reached from the menu on a fresh device,
	// and the rule by which QRScanHelper turns a scanned text into an action.
	public class QRTests
	{
		[Fact]
		public void AQRCodeItemOpensTheScanner()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Scan", "QRCode", "PreserveScanningHistory=true");
			using var device = new Device(app);

			var screen = After("click Scan", device.Run("click Scan", "tree"));

			Assert.Contains("FrameLayout #qr_scanner_placeholder", screen);
			Assert.Contains("ZXingSurfaceView", screen);
			Assert.Contains("DWButton \"History\"", screen);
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
