namespace Pelvedor.IoC
{
	internal partial class ServiceLocator
	{
		/// <summary>The one locator (Default) under the name of GoogleCMSServiceProvider, CCCardController, LocationSelectionCell, CMSListPage.</summary>
		internal static ServiceLocator Instance
		{
			get { return Default; }
		}
	}
}
