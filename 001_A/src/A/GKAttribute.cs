using System;

/// <summary>
/// Tags the class with a widget name and display id, the same shape as WidgetAttribute;
/// no scanner of this runtime reads it, so it only records them.
/// In the global namespace because its users sit in namespaces that import no common one.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
internal sealed class GKAttribute : Attribute
{
	public GKAttribute(string name) : this(name, 0, "default")
	{
	}

	public GKAttribute(string name, int weergaveId, string weergave)
	{
		Name = name;
		WeergaveId = weergaveId;
		Weergave = weergave;
	}

	public string Name { get; private set; }
	public int WeergaveId { get; private set; }
	public string Weergave { get; private set; }
}
