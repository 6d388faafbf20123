/*
 * Resolves script variable names to application items found through ApplicationInfo. Each match
 * gets a new, uncached VariableSymbol whose value is the item itself. The base scope handles a
 * name when no item is found or when the item's WidgetId matches one fixed id, ignoring case.
 */
using System;
using Pelvedor;
using Pelvedor.Scripting;


namespace A
{

	internal sealed class GBA : Pelvedor.Scripting.Scope
	{
		
		private Pelvedor.ApplicationInfo applicationInfo;
		
		public GBA (Pelvedor.Scripting.Scope parent, Pelvedor.ApplicationInfo info) : base(parent)
		{
			this.applicationInfo = info;
		}
		
		
		public override Pelvedor.Scripting.Internals.VariableSymbol GetVariable (string name)
		{
			Pelvedor.ApplicationItem controller = this.applicationInfo.FindByVariableName (name);
			if (controller != null) {
				if (string.Equals (controller.WidgetId, BIN.N(24751), System.StringComparison.OrdinalIgnoreCase)) {
					return base.GetVariable (name);
				} else {
					Pelvedor.Scripting.Internals.VariableSymbol variableSymbol2 = new Pelvedor.Scripting.Internals.VariableSymbol (name, controller.GetType ());
					variableSymbol2.Value = controller;
					return variableSymbol2;
				}
			} else {
				return base.GetVariable (name);
			}
		}
		
		
		/// <summary>
		/// Replaces the base unwiring with an empty body, so no unwiring runs for this scope.
		/// </summary>
		public override void DoUnwireEvents ()
		{
		}
	}
}
