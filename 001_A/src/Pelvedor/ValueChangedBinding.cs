/*
 * Binding that forwards the bound value to a caller-supplied handler, adding a bool that tells
 * whether the call came from the portrait path.
 */
using System;
using Pelvedor;
using Pelvedor.Scripting;

namespace Pelvedor
{
	sealed class ValueChangedBinding : ControlBinding
	{
		public ValueChangedBinding (ControlProxy controlProxy,
						   IBindableString boundControlBindable,
						   System.Action<ControlProxy, object, bool> changeHandler) : base (controlProxy, boundControlBindable)
		{
			// The handler is checked at construction, before any invocation can call it.
			Arg.NotNull (changeHandler);
			_valueChangedHandler = changeHandler;
		}

		public override void Invoke (object currentValue)
		{
			// Passes false as the third argument; InvokePortrait is identical but passes true.
			_valueChangedHandler (ControlProxy, _boundControlBindable.Invoke (currentValue), false);
		}

		public override void InvokePortrait (object currentValue)
		{
			_valueChangedHandler (ControlProxy, _boundControlBindable.Invoke (currentValue), true);
		}

		System.Action<ControlProxy, object, bool> _valueChangedHandler;
	}
}
