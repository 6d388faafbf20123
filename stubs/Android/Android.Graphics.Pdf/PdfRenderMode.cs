// Stand-in for Mono.Android's Android.Graphics.Pdf.PdfRenderMode.
namespace Android.Graphics.Pdf
{
	public enum PdfRenderMode
	{
		ForDisplay = 1,
		ForPrint = 2,
	}
}
