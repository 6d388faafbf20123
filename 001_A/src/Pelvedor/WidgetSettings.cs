namespace Pelvedor
{
	/// <summary>
	/// WidgetSettings is the name that screens of an older framework version give to the menu layout
	/// settings, <see cref="MenuLayoutData"/>; PreInitialize is its PreInitializeMenuWidget (the shared
	/// setup of the menu widgets).
	/// </summary>
	internal class WidgetSettings : MenuLayoutData
	{
		internal static void PreInitialize(ApplicationItem item)
		{
			PreInitializeMenuWidget(item);
		}
	}
}
