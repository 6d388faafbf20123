using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as QPB and SPB (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment) name it:
	/// <see cref="OQB"/> with the bound expression named cyi.
	/// </summary>
	internal abstract class OPB : OQB
	{
		protected OPB(ControlProxy control, PSB context) : base(control, context)
		{
		}

		protected PSB cyi
		{
			get { return (PSB)value; }
		}
	}
}
