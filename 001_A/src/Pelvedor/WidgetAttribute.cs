using System;

namespace Pelvedor
{
	/// <summary>
	/// Registers the class as the view of a widget: MitaDexManager.RegisterClasses hands Name,
	/// WeergaveId and Weergave to Widget.RegisterView. A name alone registers display 0, labelled
	/// "default" as Widget.RegisterView(type, name) does; an id without a label is labelled with
	/// the id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class WidgetAttribute : Attribute
	{
		public WidgetAttribute(string name) : this(name, 0, "default")
		{
		}

		public WidgetAttribute(string name, int weergaveId) : this(name, weergaveId, weergaveId.ToString())
		{
		}

		public WidgetAttribute(string name, SizeType sizeType, string weergave) : this(name, (int)sizeType, weergave)
		{
		}

		public WidgetAttribute(string name, int weergaveId, string weergave)
		{
			Name = name;
			WeergaveId = weergaveId;
			Weergave = weergave;
		}

		public string Name { get; private set; }
		public int WeergaveId { get; private set; }
		public string Weergave { get; private set; }
	}
}
