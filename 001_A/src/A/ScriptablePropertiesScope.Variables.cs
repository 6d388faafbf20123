/*
 * Exposes the properties of an IScriptableProperties object as script variables, creating a
 * property-backed symbol the first time a known name is looked up and storing it in Symbols.
 */
namespace A {
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Internals;

    internal sealed partial class ScriptablePropertiesScope : Scope {
        private IScriptableProperties properties;
        public ScriptablePropertiesScope(Scope parent, IScriptableProperties properties) : base(parent) {
            this.properties = properties;
        }

        /// <summary>
        /// For example, the first lookup of a name whose property type is int adds a symbol; later
        /// lookups go to base.GetVariable. Names with no property type are not stored and go to the
        /// parent every time.
        /// </summary>
        public override VariableSymbol GetVariable(string name) {
            if (!Symbols.ContainsKey(name)) {
                System.Type propertyType = properties.GetPropertyType(name);
                if (propertyType != null) {
                    PropertyVariableSymbol symbol = new PropertyVariableSymbol(properties, name, propertyType);
                    Symbols.Add(name, symbol);
                    return symbol;
                }
                else {
                    return base.GetVariable(name);
                }
            }
            else {
                return base.GetVariable(name);
            }
        }
    }
}
