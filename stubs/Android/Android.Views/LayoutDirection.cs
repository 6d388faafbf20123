// Stand-in for Mono.Android's Android.Views.LayoutDirection: left to right or right to left.
namespace Android.Views
{
	public enum LayoutDirection
	{
		Inherit = 2,
		Locale = 3,
	}
}
