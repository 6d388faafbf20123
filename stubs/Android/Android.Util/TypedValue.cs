// Stand-in for Mono.Android's Android.Util.TypedValue: a resolved resource value, and dimensions in a unit turned
// into pixels.
namespace Android.Util
{
	public partial class TypedValue : Java.Lang.Object
	{
		public TypedValue()
		{
		}

		// What a theme attribute resolved to: its kind, its raw data (a colour for the colour kinds) and the
		// resource it came from.
		public DataType Type { get; set; }

		public int Data { get; set; }

		public int ResourceId { get; set; }

		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Px:
					return value;
				case ComplexUnitType.Dip:
					return value * metrics.Density;
				case ComplexUnitType.Sp:
					return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt:
					return value * metrics.Xdpi * (1.0f / 72);
				case ComplexUnitType.In:
					return value * metrics.Xdpi;
				case ComplexUnitType.Mm:
					return value * metrics.Xdpi * (1.0f / 25.4f);
				default:
					return 0;
			}
		}
	}
}
