namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a picker wheel: its value is the chosen item.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class PickerWheelProxy : ControlProxy
	{
		public PickerWheelProxy(Controls.DWPickerWheelView control)
			: base(control)
		{
		}

		public Controls.DWPickerWheelView Picker
		{
			get { return view as Controls.DWPickerWheelView; }
		}
	}
}
