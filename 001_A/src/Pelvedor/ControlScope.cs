/*
 * Resolves script variable names against the layout's registered controls first and falls back to
 * the parent scope. After unwiring, the layout is dropped, so lookups reach only the parent.
 */
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	class ControlScope: Scope
	{
		LayoutTemplate layout;
		
		public ControlScope(Scope parent, LayoutTemplate layout):base(parent)
		{
			this.layout = layout;
		}

		public override VariableSymbol GetVariable (string name)
		{
			ControlProxy value;
			// Control lookup is case-insensitive because LayoutTemplate's dictionary uses
			// OrdinalIgnoreCase.
			if (layout != null && layout.Controls.TryGetValue (name, out value)) {
				return new VariableSymbol (name, value.GetType ()) { Value = value };
			} 

			return base.GetVariable (name);
		}

		public override void DoUnwireEvents ()
		{
			layout = null;
			base.DoUnwireEvents ();
		}
	}
}
