/*
 * Exposes the properties of an IScriptableProperties source as script variables. The first lookup
 * of a name creates a PropertyVariableSymbol and caches it in Symbols. Names the source has no
 * type for go to the base scope.
 */
using System;
using Pelvedor;
using Pelvedor.Scripting;


namespace A
{

	internal sealed class FBA : Pelvedor.Scripting.Scope
	{
		
		private Pelvedor.Scripting.IScriptableProperties properties;
		
		public FBA (Pelvedor.Scripting.Scope parent, Pelvedor.Scripting.IScriptableProperties source) : base(parent)
		{
			this.properties = source;
		}
		
		
		public override Pelvedor.Scripting.Internals.VariableSymbol GetVariable (string name)
		{
			if (!Symbols.ContainsKey (name)) {
				// A null type means the source lacks this property. Nothing is cached then, so
				// later lookups ask the source again.
				Type propertyType = this.properties.GetPropertyType (name);
				if (propertyType != null) {
					Pelvedor.Scripting.Internals.PropertyVariableSymbol symbol = new Pelvedor.Scripting.Internals.PropertyVariableSymbol (this.properties, name, propertyType);
					Symbols.Add (name, symbol);
					return symbol;
				} else {
					return base.GetVariable (name);
				}
			} else {
				return base.GetVariable (name);
			}
		}
	}
}
