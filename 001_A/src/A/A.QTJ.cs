/*
 * Carries four HSJ menu attributes; PreInitializeWidget passes the item to HQI.atp.
 */
using Pelvedor;

namespace A
{
	[HSJ("Menu", 8, "Krant")]
	[HSJ("Menu", 16, "Pretty Lights")]
	[HSJ("Menu", 19, "Big image menu")]
	[HSJ("Menu", 17, "MenuImages")]
	internal sealed class QTJ
	{
		public static void PreInitializeWidget(ApplicationItem item)
		{
			HQI.atp(item);
		}
	}
}
