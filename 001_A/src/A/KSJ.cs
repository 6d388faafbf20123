using System;

namespace A
{
	/// <summary>
	/// Data source registration of a copy of the framework in this folder: a data source factory names each
	/// data source it serves (the framework's [DataConnector] with Name, DataSourceId and DataSource). A name
	/// alone means id 0, labelled "default"; an id alone is its own label.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class KSJ : Attribute
	{
		public KSJ(string name) : this(name, 0, "default")
		{
		}

		public KSJ(string name, int dataSourceId) : this(name, dataSourceId, dataSourceId.ToString())
		{
		}

		public KSJ(string name, int dataSourceId, string dataSource)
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
