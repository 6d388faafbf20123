/*
 * Holds a script variable's name, optional type and value, with Value virtual so subclasses can
 * keep it elsewhere.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Scripting.Internals {

    public class VariableSymbol
    {
        public string Name { get; set; }

        public Type Type { get; set; }

        private object _value;
        public virtual object Value { get { return _value; } set { _value = value; } }

        public VariableSymbol(string name, Type type=null, object value=null)
        {
            Name = name;
            Type = type;
            // Writes the field directly, so an overridden Value setter is not called during
            // construction.
            _value = value;
        }
    }
}
