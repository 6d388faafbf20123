using Pelvedor;

namespace A
{
	/// <summary>
	/// HQI is another name that copies of the framework in this folder give to the menu layout settings,
	/// Pelvedor.MenuLayoutData (A.UTJ takes its settings as HQI); atp is its PreInitializeMenuWidget (the shared setup
	/// of the menu widgets that QTJ, KTJ, OTJ and DTJ run before a menu is shown).
	/// </summary>
	internal class HQI : MenuLayoutData
	{
		internal static void atp(ApplicationItem item)
		{
			PreInitializeMenuWidget(item);
		}
	}
}
