using Pelvedor;

namespace A
{
	/// <summary>
	/// The data connector look-up under the name that A's connector copies use (A/A.cs's FacebookProvider.Instance,
	/// WVL): Q is DataConnectors.FindDataConnectorInstance, the registered connector of a widget name and data source id.
	/// </summary>
	internal static class SPL
	{
		internal static DataConnector<T> Q<T>(string name, int dataSourceId)
		{
			return DataConnectors.FindDataConnectorInstance<T>(name, dataSourceId);
		}
	}
}
