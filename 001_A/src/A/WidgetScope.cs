/*
 * A scope that resolves script variable names to application widgets before falling back to the
 * base Scope lookup.
 */
using System;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace A
{
	internal sealed class WidgetScope : Scope
	{
		private ApplicationInfo applicationInfo;

		public WidgetScope(Scope parent, ApplicationInfo applicationInfo) : base(parent)
		{
			this.applicationInfo = applicationInfo;
		}

		private bool HasVariableName(SXH widget, string name)
		{
			return string.Equals(widget.VariableName, name, StringComparison.OrdinalIgnoreCase);
		}

		public override VariableSymbol GetVariable(string name)
		{
			SXH widget = this.applicationInfo.W(name, new PJQ(XSZ.H));
			if (widget != null)
			{
				// A widget with this fixed id is not exposed, and its name resolves through the
				// base lookup instead.
				if (string.Equals(widget.WidgetId, YWC.H(24027), StringComparison.OrdinalIgnoreCase))
				{
					return base.GetVariable(name);
				}
				// A new symbol is built on each lookup, typed by the widget's runtime type and
				// holding the widget itself.
				VariableSymbol variableSymbol = new VariableSymbol(name, widget.GetType());
				variableSymbol.Value = widget;
				return variableSymbol;
			}
			return base.GetVariable(name);
		}

		public override void DoUnwireEvents()
		{
		}
	}
}
