// Stand-in for ZXing.Net's Android build of ZXing.BarcodeWriter: encodes a text as a barcode with ZXing.Net and draws
// it into an Android.Graphics.Bitmap with its Renderer (a BitmapRenderer unless another is set).
using Android.Graphics;
using ZXing.Rendering;

namespace ZXing
{
	public partial class BarcodeWriter : BarcodeWriter<Bitmap>
	{
		public BarcodeWriter()
		{
			Renderer = new BitmapRenderer();
		}
	}
}
