/*
 * A sealed partial Scope subclass that holds one IScriptableProperties reference.
 */
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace A
{
    sealed partial class ScriptablePropertiesScope : Scope
    {
        /// <summary>
        /// Private by default, so only members of this class can reach it.
        /// </summary>
        IScriptableProperties scriptable;
    }
}
