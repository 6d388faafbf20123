// Stand-in for Mono.Android's Android.Views.TextAlignment: how text lines up in a view.
namespace Android.Views
{
	public enum TextAlignment
	{
		Inherit = 0,
		Gravity = 1,
		Center = 4,
	}
}
