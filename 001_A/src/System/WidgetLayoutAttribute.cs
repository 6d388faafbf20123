namespace System
{
	/// <summary>
	/// Names the layout template file of a widget; WidgetBase.AMSetupControls loads LayoutFile and
	/// builds the widget's view from it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class WidgetLayoutAttribute : Attribute
	{
		public WidgetLayoutAttribute(string layoutFile)
		{
			LayoutFile = layoutFile;
		}

		public string LayoutFile { get; private set; }
	}
}
