/*
 * Registers the Twitter timeline and hash list widgets and lets TwitterHelper choose the view for
 * each item.
 */
using System.Reflection;
using Pelvedor.Helpers;
using Android.Widget;

namespace Pelvedor
{
	[Widget("Twitter", 10, "timeline")]
	[Widget("Twitter", 11, "Hashlist")]
	class TwitterLauncher
	{
		[Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
			if (item != null) {
				TwitterHelper.DetermineTwitterView (item);

			}
		}
	}	
}
