namespace Pelvedor.IoC
{
	internal partial class ServiceLocator
	{
		/// <summary>The one locator (Default) under the name of GoogleCMSServiceProvider, CCCardController, LocationSelectionCell, CMSListPage.</summary>
		internal static ServiceLocator Instance
		{
			get { return Default; }
		}

		/// <summary>Resolve under the name of A/FJB's users (DrawingDataProvider, YCB, FTB, JPB, A.9).</summary>
		internal TService R<TService>()
		{
			return Resolve<TService>();
		}

		/// <summary>Resolve of the instance registered under a tag (the application id), under the name of A/FJB's users.</summary>
		internal TService R<TService>(object tag)
		{
			return Resolve<TService>(tag);
		}
	}
}
