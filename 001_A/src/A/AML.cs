/*
 * Holds a control proxy next to the binding expression kept by the base Binding; Rebind swaps both
 * without creating a new binding.
 */
using System;
using Pelvedor.Scripting;

namespace A
{
	internal abstract class ControlBinding : Binding
	{
		private ControlProxy _control;

		public ControlBinding(ControlProxy control, BindingExpression delegateobj) : base(delegateobj)
		{
			_control = control;
		}

		public ControlProxy Control { get { return _control; } }

		public void Rebind(ControlProxy control, BindingExpression delegateobj)
		{
			_control = control;
			this.Expression = delegateobj;
		}
	}

}
