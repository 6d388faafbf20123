/*
 * Passes each value, read through the value source, to the supplied handler with the control
 * proxy; A passes false as the flag and B passes true.
 */
using System;
using Pelvedor.Scripting;

namespace A
{
	internal sealed partial class GAC : CAC
	{
		public GAC(ControlProxy proxy, FDC valueSource, Action<ControlProxy, object, bool> handler) : base(proxy, valueSource)
		{
			PSC.A(handler);
			this.fxb = handler;
		}

		public override void A(object value)
		{
			this.fxb(this.C, this.fwx.A(value), false);
		}

		public override void B(object value)
		{
			this.fxb(this.C, this.fwx.A(value), true);
		}
	}
}
