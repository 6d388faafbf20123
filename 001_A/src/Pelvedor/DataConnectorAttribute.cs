using System;

namespace Pelvedor
{
	/// <summary>
	/// Registers the class as a data connector of a widget: MitaDexManager.RegisterClasses hands
	/// Name, DataSourceId and DataSource to Widget.RegisterDataconnector. A name alone registers
	/// data source 0, labelled "default"; an id without a label is labelled with the id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class DataConnectorAttribute : Attribute
	{
		public DataConnectorAttribute(string name) : this(name, 0, "default")
		{
		}

		public DataConnectorAttribute(string name, int dataSourceId) : this(name, dataSourceId, dataSourceId.ToString())
		{
		}

		public DataConnectorAttribute(string name, int dataSourceId, string dataSource)
		{
			Name = name;
			DataSourceId = dataSourceId;
			DataSource = dataSource;
		}

		public string Name { get; private set; }
		public int DataSourceId { get; private set; }
		public string DataSource { get; private set; }
	}
}
