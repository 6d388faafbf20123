using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as CallbackBinding and LocationBinding (copies of Pelvedor.ValueChangedBinding and its
	/// map sibling) name it: <see cref="OQB"/> with the bound expression named fwn.
	/// </summary>
	internal abstract class EAC : OQB
	{
		protected EAC(ControlProxy control, HDC context) : base(control, context)
		{
		}

		protected HDC fwn
		{
			get { return (HDC)value; }
		}
	}
}
