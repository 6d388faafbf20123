namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
		public System.DateTime Date
		{
			get { return Picker != null ? Picker.Date : default(System.DateTime); }
			set
			{
				if (Picker != null)
					Picker.Date = value;
			}
		}

	/// </summary>
	[Preserve(AllMembers = true)]
	internal class DateTimePickerProxy : ControlProxy
	{
		public DateTimePickerProxy(DWDatePickerView control)
			: base(control)
		{
		}

		public DWDatePickerView Picker
		{
			get { return view as DWDatePickerView; }
		}
	}
}
