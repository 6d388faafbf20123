namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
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
	}
}
