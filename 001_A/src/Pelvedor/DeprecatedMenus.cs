/*
 * Several older menu styles are registered on this one class, whose only hook hands each item to
 * the shared menu layout pre-initialization.
 */
using System.Reflection;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.UI;

namespace Pelvedor
{
    [Widget("Menu", 17, "MenuImages")]
    [Widget("Menu", 19, "Big image menu")]
	[Widget ("Menu", 16, "Pretty Lights")]
	[Widget ("Menu", 8, "Krant")]
	class DeprecatedMenus
	{		

		[Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
            MenuLayoutData.PreInitializeMenuWidget(item);
        }
	}
}
