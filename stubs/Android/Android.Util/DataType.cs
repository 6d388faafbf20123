// Stand-in for Mono.Android's Android.Util.DataType: the kinds of a TypedValue.
namespace Android.Util
{
	public enum DataType
	{
		Null = 0,
		Reference = 1,
		Attribute = 2,
		String = 3,
		Float = 4,
		Dimension = 5,
		Fraction = 6,
		FirstInt = 16,
		IntDec = 16,
		IntBoolean = 18,
		IntColorArgb8 = 28,
		LastInt = 31,
	}
}
