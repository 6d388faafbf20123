using System;

/// <summary>
/// View registration of this runtime version: SBI.RegisterMasterViewers (A/SBI.cs)
/// hands Name, WeergaveId and Weergave to FGI.D. A name alone means id 0, labelled "default".
/// In the global namespace because its users sit in namespaces that import no common one.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
internal sealed class UCU : Attribute
{
	public UCU(string name) : this(name, 0, "default")
	{
	}

	public UCU(string name, int weergaveId, string weergave)
	{
		Name = name;
		WeergaveId = weergaveId;
		Weergave = weergave;
	}

	public string Name { get; private set; }
	public int WeergaveId { get; private set; }
	public string Weergave { get; private set; }
}
