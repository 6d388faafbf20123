namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class ButtonProxy : ControlProxy
	{
		public ButtonProxy(DWButton control)
			: base(control)
		{
		}

		public DWButton Button
		{
			get { return view as DWButton; }
		}
	}
}
