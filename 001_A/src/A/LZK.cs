using Android.Graphics;
using System;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// Linking implementation that binds a control's property to an object in the data structure
	/// </summary>
	internal sealed class LZK: RZK
	{
		public LZK(ControlProxy pr, ZLK p, System.Action<ControlProxy, Object, Boolean> d): base(pr, p)
		{
			// The delegate is checked through RHK before it is stored, because Q and R always
			// invoke it.
			RHK.Q(d);
			gat = d;
		}

		public override void Q(object cf)
		{
			// The third argument is false here and true in R, so the delegate can tell the two
			// call paths apart.
			gat(Z, gap.Q(cf), false);
		}

		public override void R(object cf)
		{
			gat(Z, gap.Q(cf), true);
		}
	}
}
