using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as VPB, XPB, UPB and WPB (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment) name it:
	/// <see cref="OQB"/> with the bound expression named cxv.
	/// </summary>
	internal abstract class TPB : OQB
	{
		protected TPB(ControlProxy control, USB context) : base(control, context)
		{
		}

		protected USB cxv
		{
			get { return (USB)value; }
		}
	}
}
