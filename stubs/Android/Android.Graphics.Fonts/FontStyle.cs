// Stand-in for Mono.Android's Android.Graphics.Fonts.FontStyle: a font's weight (100..1000) and slant.
namespace Android.Graphics.Fonts
{
	public sealed partial class FontStyle : Java.Lang.Object
	{
		public const int FontWeightNormal = 400;
		public const int FontWeightBold = 700;
		public const int FontSlantUpright = 0;
		public const int FontSlantItalic = 1;

		public FontStyle() : this(FontWeightNormal, FontSlantUpright)
		{
		}

		public FontStyle(int weight, int slant)
		{
			Weight = weight;
			Slant = slant;
		}

		public int Weight { get; private set; }
		public int Slant { get; private set; }
	}
}
