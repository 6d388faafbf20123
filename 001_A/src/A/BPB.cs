using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as DPB and FPB (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment) name it:
	/// <see cref="OQB"/> with the bound expression named cwm.
	/// </summary>
	internal abstract class BPB : OQB
	{
		protected BPB(ControlProxy control, MSB context) : base(control, context)
		{
		}

		protected MSB cwm
		{
			get { return (MSB)value; }
		}
	}
}
