namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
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
