using System;

/// <summary>
/// Data connector registration of this runtime version: SBI.RegisterMasterViewers (A/SBI.cs)
/// hands Name, DataSourceId and DataSource to FGI.Z. A name alone means id 0, labelled "default".
/// In the global namespace because its users sit in namespaces that import no common one.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
internal sealed class RCU : Attribute
{
	public RCU(string name) : this(name, 0, "default")
	{
	}

	public RCU(string name, int dataSourceId) : this(name, dataSourceId, dataSourceId.ToString())
	{
	}

	public RCU(string name, int dataSourceId, string dataSource)
	{
		Name = name;
		DataSourceId = dataSourceId;
		DataSource = dataSource;
	}

	public string Name { get; private set; }
	public int DataSourceId { get; private set; }
	public string DataSource { get; private set; }
}
