/*
 * Two connectors wrap the same item in an ApplicationItemDataSource, differing only in key prefix
 * and the three flags passed. Only the first is registered under "VideoNew".
 */
namespace Pelvedor
{
	[DataConnector("VideoNew")]
	internal class DataSourceDataConnector : DataConnector<IDataSource>
	{
		protected override string MakeKey(ApplicationItem properties)
		{
			return string.Format("ApplicationItemSources_{0}", properties.Id);
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new ApplicationItemDataSource(properties, false, false, true);
		}
	}

	/// <summary>
	/// Carries no DataConnector attribute here; its key prefix keeps its keys apart from
	/// DataSourceDataConnector's for the same item Id.
	/// </summary>
	internal class ChildApplicationItemsDataConnector : DataConnector<IDataSource>
	{
		protected override string MakeKey(ApplicationItem properties)
		{
			return string.Format("CombinedApplicationItemSources_{0}", properties.Id);
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new ApplicationItemDataSource(properties, false, true, false);
		}
	}
}
