/*
 * Carries four FLJ Menu attributes; its static method only passes the item to VST.atw.
 */
using Pelvedor;

namespace A
{
	[FLJ("Menu", 16, "Pretty Lights")]
	[FLJ("Menu", 17, "MenuImages")]
	[FLJ("Menu", 19, "Big image menu")]
	[FLJ("Menu", 8, "Krant")]
	internal sealed class ImageMenuRegistration
	{
	    public static void PreInitializeWidget(XGT item)
		{
			VST.atw(item);
		}
	}
}
