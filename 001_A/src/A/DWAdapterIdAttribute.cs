using System;

namespace A
{
	/// <summary>
	/// Tags the class with a widget name and data source id, the same shape as DataConnectorAttribute;
	/// no scanner of this runtime reads it, so it only records them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class DWAdapterIdAttribute : Attribute
	{
		public DWAdapterIdAttribute(string name) : this(name, 0, "default")
		{
		}

		public DWAdapterIdAttribute(string name, int dataSourceId) : this(name, dataSourceId, dataSourceId.ToString())
		{
		}

		public DWAdapterIdAttribute(string name, int dataSourceId, string dataSource)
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
