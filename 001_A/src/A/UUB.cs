using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as ValueBinding and VisibilityBinding (copies of Pelvedor.ControlValueAssignment and
	/// VisibilityAssignment) name it: <see cref="OQB"/> with the bound expression named dgj.
	/// </summary>
	internal abstract class UUB : OQB
	{
		protected UUB(ControlProxy control, WXB context) : base(control, context)
		{
		}

		protected WXB dgj
		{
			get { return (WXB)value; }
		}
	}
}
