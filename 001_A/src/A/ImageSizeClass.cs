/*
 * Orders image sizes from 1 (extra small) to 5 (extra large), so numeric comparison follows size.
 */
using Android.Database;
using Android.Graphics;
using Android.Widget;

namespace A
{
	internal enum ImageSizeClass : int
	{
		ExtraSmall = 1,
		Small = 2,
		Medium = 3,
		Large = 4,
		ExtraLarge = 5,
	}
}
