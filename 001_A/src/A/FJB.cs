using Pelvedor.IoC;

namespace A
{
	/// <summary>
	/// The service locator under the name that other copies in this folder (DrawingDataProvider, YCB, FTB, JPB, KWB, A.9)
	/// give it: ct_ is <see cref="ServiceLocator.Default"/>, whose Resolve and RemoveInstance they call as R and W
	/// (Pelvedor/IoC/ServiceLocator.Names.cs).
	/// </summary>
	internal static class FJB
	{
		internal static ServiceLocator ct_
		{
			get { return ServiceLocator.Default; }
		}
	}
}
