/*
 * Resolves script variable names to application widgets, and defers to the parent scope otherwise.
 * GetVariable looks the name up in MitaDex, scoped to the host's application item while the weakly
 * held host is still alive. Custom-block callers are redirected to their definition item, then to
 * the widget with that item's variable name in the item tree, if one exists.
 */
namespace TuringMachine.Scripting
{
	using Pelvedor;
	using Pelvedor.Scripting;
	using Pelvedor.Scripting.Internals;
	using System;
	using System.Linq;

	internal sealed class WidgetScope : Scope
	{
		private ApplicationInfo MitaDex;
		private GenericWeakReference<ScriptHost> host;

		public WidgetScope(Scope parent, ScriptHost scriptHost) : base(parent)
		{
			this.host = new GenericWeakReference<ScriptHost>(scriptHost);
			this.MitaDex = ApplicationInfo.WgetInstance;
		}

		public override VariableSymbol GetVariable(string name)
		{
			Widget definition;
			Widget widget = MitaDex.GetWidget(name, (!host.IsAlive || (host.TypedTarget == null)) ? null : host.TypedTarget.ApplicationItem);
			if (!ReferenceEquals(widget, null))
			{
				if (string.Equals(widget.WidgetId, "VPS.CUSTOM_BLOCK_CALLER", StringComparison.OrdinalIgnoreCase))
				{
					widget = definition = MitaDex.Items.FirstOrDefault<Widget>(delegate(Widget item)
					{
						if (item.CustomBlockDefinition == null)
						{
							return false;
						}
						return item.CustomBlockDefinition.Id == widget.Id;
					});
					if (definition != null)
					{
						Widget match = FindByVariableName(definition.VariableName, (!host.IsAlive || (host.TypedTarget == null)) ? null : host.TypedTarget.ApplicationItem);
						if (match != null)
						{
							widget = match;
						}
					}

					// Reached when no item's custom block definition has the caller's Id, because
					// the search result overwrote widget.
					if (widget == null)
					{
						return base.GetVariable(name);
					}
				}
				if (string.Equals(widget.WidgetId, "VPS.CUSTOM_BLOCK_LOCALVAR", StringComparison.OrdinalIgnoreCase))
				{
					return base.GetVariable(name);
				}
				// The symbol is typed by the widget's runtime type.
				return new VariableSymbol(name, widget.GetType())
				{
					Value = widget
				};
			}
			return base.GetVariable(name);
		}

		/// <summary>
		/// Depth-first, pre-order search. The first widget in child order whose VariableName equals
		/// the argument is returned, and a null root yields null.
		/// </summary>
		private Widget FindByVariableName(string variableName, Widget root)
		{
			if (root == null)
			{
				return null;
			}
			if (root.VariableName == variableName)
			{
				return root;
			}
			foreach (Widget widget in root.Children)
			{
				Widget match = FindByVariableName(variableName, widget);
				if (match != null)
				{
					return match;
				}
			}
			return null;
		}
	}
}
