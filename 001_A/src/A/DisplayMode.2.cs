/*
 * Two display modes; Normal is the zero and default value.
 */
namespace A
{
	internal enum DisplayMode
	{
		Normal,
		Fullscreen
	}
}
