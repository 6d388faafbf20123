namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a label: its value is its text.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class LabelProxy : ControlProxy
	{
		public LabelProxy(DWLabel control)
			: base(control)
		{
		}

		public DWLabel LabelView
		{
			get { return view as DWLabel; }
		}

		/// <summary>The text shown; the same as Value.</summary>
		public string Text
		{
			get { return Value; }
			set { Value = value; }
		}
	}
}
