/*
 * Exposes a property of an IScriptableProperties object as a script variable, passing reads and
 * writes through to that object.
 */
using System;

namespace Pelvedor.Scripting.Internals
{
    sealed class ScriptablePropertySymbol : VariableSymbol
    {
        private readonly IScriptableProperties _target;
        public ScriptablePropertySymbol(IScriptableProperties obj, string name, Type type) : base(name, type)
        {
            _target = obj;
        }

        public override object Value
        {
            // Looks up by the current Name, so renaming the symbol redirects it.
            get { return _target.GetProperty(Name); }
            set { _target.SetProperty(Name, value); }
        }
    }
}
