using System;
using System.CodeDom.Compiler;
using Pelvedor.Scripting;

namespace A
{
	internal sealed partial class LYB : HYB
	{
		/// <summary>
		/// UQC.A receives the callback before it is stored in fpk.
		/// </summary>
		public LYB(ControlProxy control, KBC value, Action<ControlProxy, object, bool> apply)
			: base(control, value)
		{
			UQC.A(apply);
			fpk = apply;
		}

		/// <summary>
		/// A and B pass the same control and evaluated value to fpk, differing only in the flag:
		/// false here, true in B.
		/// </summary>
		public override void A(object context)
		{
			fpk(base.C, fpg.A(context), false);
		}

		public override void B(object context)
		{
			fpk(base.C, fpg.A(context), true);
		}
	}
}
