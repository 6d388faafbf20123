/*
 * Resolves variable names from a property source first, and falls back to the base scope lookup
 * for anything that source doesn't know.
 */
namespace A
{
    using System;
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Internals;

    internal sealed class PropertyScope : Scope
    {
        private IScriptableProperties properties;

        public PropertyScope(Scope parent, IScriptableProperties properties) : base(parent)
        {
            this.properties = properties;
        }

        /// <summary>
        /// A property is queried only on the first lookup of a name; its symbol is then cached in
        /// Symbols, so later lookups skip the property query.
        /// </summary>
        public override VariableSymbol GetVariable(String name)
        {
            var propertyType = default(Type);
            var variable = default(VariableSymbol);

            if (!Symbols.ContainsKey(name))
            {
                // A null type means the source has no such property, and the name is resolved by
                // the base lookup instead.
                propertyType = this.properties.GetPropertyType(name);

                if (null != propertyType)
                {
                    variable = new PropertyVariableSymbol(this.properties, name, propertyType);

                    Symbols.Add(name, variable);

                    return variable;
                }

                return base.GetVariable(name);
            }

            return base.GetVariable(name);
        }
    }
}
