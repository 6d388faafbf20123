namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
		public string PlaceHolder
		{
			get { return TextField != null ? TextField.Placeholder : null; }
			set
			{
				if (TextField != null)
					TextField.Hint = value;
			}
		}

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
	}
}
