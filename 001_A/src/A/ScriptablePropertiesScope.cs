using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace A
{
    sealed class ScriptablePropertiesScope : Scope
    {
        IScriptableProperties scriptable;
        public ScriptablePropertiesScope(Scope parent, IScriptableProperties properties) :base(parent) { scriptable = properties; }
        public override VariableSymbol GetVariable(string name)
        {
            // Names already in Symbols skip the property probe, so Add below never receives a
            // duplicate name.
            if (!Symbols.ContainsKey(name))
            {
                var propertyType = scriptable.GetPropertyType(name);
                // A null type means no such property; the name goes to base lookup uncached.
                if (propertyType != null)
                {
                    var symbol = new DSN(scriptable, name, propertyType);
                    Symbols.Add(name, symbol);
                    return symbol;
                }

                return base.GetVariable(name);
            }

            return base.GetVariable(name);
        }
    }
}
