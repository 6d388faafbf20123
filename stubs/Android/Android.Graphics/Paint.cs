// Stand-in for Mono.Android's Android.Graphics.Paint (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public partial class Paint : Java.Lang.Object
	{
		public Paint()
		{
		}

		public float TextSize { get; set; } = 12f;

		public Align TextAlign { get; set; }

		public float MeasureText(string text)
		{
			return text.Length * TextSize * 0.55f;
		}

		public float Ascent()
		{
			return -TextSize * 0.928f;
		}

		public float Descent()
		{
			return TextSize * 0.236f;
		}

		public enum Align
		{
			Left,
			Center,
			Right,
		}
	}
}
