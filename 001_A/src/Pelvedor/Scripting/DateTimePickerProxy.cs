namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a date picker: Date is the date chosen; the value is its text.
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

		public System.DateTime Date
		{
			get { return Picker != null ? Picker.Date : default(System.DateTime); }
			set
			{
				if (Picker != null)
					Picker.Date = value;
			}
		}
	}
}
