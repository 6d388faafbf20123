// Stand-in for Mono.Android's Android.OS.BuildVersionCodes: the API levels.
namespace Android.OS
{
	public enum BuildVersionCodes
	{
		GingerbreadMr1 = 10,
		Honeycomb = 11,
		IceCreamSandwich = 14,
		IceCreamSandwichMr1 = 15,
		JellyBean = 16,
		Kitkat = 19,
		Lollipop = 21,
		O = 26,
	}
}
