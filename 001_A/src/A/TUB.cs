using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as ControlValueBinding and ControlVisibilityBinding (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment) name it:
	/// <see cref="OQB"/> with the bound expression named dge.
	/// </summary>
	internal abstract class TUB : OQB
	{
		protected TUB(ControlProxy control, IExpression context) : base(control, context)
		{
		}

		protected IExpression dge
		{
			get { return value; }
		}
	}
}
