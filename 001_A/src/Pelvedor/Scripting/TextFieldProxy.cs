namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a text field: its value is the text typed; PlaceHolder is the hint shown while it is empty.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class TextFieldProxy : ControlProxy
	{
		public TextFieldProxy(DWTextField control)
			: base(control)
		{
		}

		public DWTextField TextField
		{
			get { return view as DWTextField; }
		}

		/// <summary>The text shown; the same as Value.</summary>
		public string Text
		{
			get { return Value; }
			set { Value = value; }
		}

		public string PlaceHolder
		{
			get { return TextField != null ? TextField.Placeholder : null; }
			set
			{
				if (TextField != null)
					TextField.Hint = value;
			}
		}
	}
}
