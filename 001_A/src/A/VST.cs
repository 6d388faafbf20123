using Pelvedor;

namespace A
{
	/// <summary>
	/// VST is the name that copies of the framework in this folder give to the menu layout settings,
	/// Pelvedor.MenuLayoutData; atw is its PreInitializeMenuWidget (the shared setup of the menu widgets).
	/// </summary>
	internal class VST : MenuLayoutData
	{
		internal static void atw(ApplicationItem item)
		{
			PreInitializeMenuWidget(item);
		}
	}
}
