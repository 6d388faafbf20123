// Stand-in for Mono.Android's Android.Text.TextPaint: the paint of text, with the colour of links.
using Android.Graphics;

namespace Android.Text
{
	public partial class TextPaint : Paint
	{
		public TextPaint()
		{
		}

		public int LinkColor { get; set; }
	}
}
