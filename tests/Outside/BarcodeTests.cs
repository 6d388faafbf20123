using Android.App;
using Android.Graphics;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using Xunit;

namespace Tests.Outside
{
	// Customer cards show the user's token as a QR code; the scanner reads such a code back from a camera frame.
	public class BarcodeTests
	{
		[Fact]
		public void AQrCodeWrittenToABitmapIsReadBackFromAPreviewFrame()
		{
			BarcodeWriter writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 200, Height = 200 } };
			Bitmap bitmap = writer.Write("token-42");
			byte[] frame = new byte[bitmap.Width * bitmap.Height * 3 / 2];
			for (int y = 0; y < bitmap.Height; y++)
				for (int x = 0; x < bitmap.Width; x++)
					frame[y * bitmap.Width + x] = (byte)(bitmap.GetPixel(x, y) & 0xff);
			MobileBarcodeScanningOptions options = MobileBarcodeScanningOptions.Default;
			options.PossibleFormats.Add(BarcodeFormat.QR_CODE);
			string scanned = null;
			ZXingSurfaceView scanner = new ZXingSurfaceView(new Activity(), options, result => scanned = result.Text);

			scanner.OnPreviewFrame(frame, bitmap.Width, bitmap.Height);

			Assert.Equal("token-42", scanned);
		}
	}
}
