namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a multi-line text box: its value is the text.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class EditTextProxy : ControlProxy
	{
		public EditTextProxy(DWTextArea control)
			: base(control)
		{
		}

		public DWTextArea TextArea
		{
			get { return view as DWTextArea; }
		}

		/// <summary>The text shown; the same as Value.</summary>
		public string Text
		{
			get { return Value; }
			set { Value = value; }
		}
	}
}
