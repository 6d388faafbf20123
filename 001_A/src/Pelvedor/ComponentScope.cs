/*
 * Resolves script variable names against the attached control's proxies before falling back to the
 * parent scope. Once DoUnwireEvents clears the control, every lookup goes to the base scope.
 */
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	internal sealed class ComponentScope : Pelvedor.Scripting.Scope
	{
		private ISignatureHost _control;

		public ComponentScope(Pelvedor.Scripting.Scope parent, ISignatureHost control)
			: base(parent)
		{
			_control = control;
		}

		public override VariableSymbol GetVariable(string name)
		{
			if (_control != null)
			{
				ControlProxy proxy;
				if (_control.Variables.TryGetValue(name, out proxy))
				{
					// The symbol is typed by the proxy's runtime type.
					var result = new VariableSymbol(name, proxy.GetType());
					result.Value = proxy;
					return result;
				}
			}
			return base.GetVariable(name);
		}
		public override void DoUnwireEvents()
		{
			_control = null;
			base.DoUnwireEvents();
		}
	}
}
