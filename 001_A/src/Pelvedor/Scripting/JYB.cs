/*
 * Forwards the control and each item's source value to the constructor's callback, passing false
 * from A and true from B.
 */
namespace Pelvedor.Scripting
{
	using System;

	internal sealed class JYB : FYB
	{
		public JYB(Pelvedor.Scripting.ControlProxy control, IBC source, Action<Pelvedor.Scripting.ControlProxy, object, bool> callback)
			: base(control, source)
		{
			SQC.A(callback);
			this.fpi = callback;
		}

		public override void A(object item)
		{
			this.fpi(base.C, this.fpe.A(item), false);
		}

		public override void B(object item)
		{
			this.fpi(base.C, this.fpe.A(item), true);
		}
	}
}
