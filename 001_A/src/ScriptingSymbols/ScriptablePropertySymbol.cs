/*
 * Binds a script variable to a named property of an IScriptableProperties object, passing each
 * read and write of Value through by name.
 */
using System;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting;

namespace ScriptingSymbols
{
	sealed class ScriptablePropertySymbol : VariableSymbol
	{
		IScriptableProperties properties;
		public ScriptablePropertySymbol (IScriptableProperties properties, string name, Type type)
			: base (name, type)
		{
			this.properties = properties;
		}

		/// <summary>
		/// Nothing is cached here, so each get returns the property's current value.
		/// </summary>
		public override object Value {
			get { 
				return properties.GetProperty (Name); 
			}
			set { 
				properties.SetProperty (Name, value);
			}
		}
	}

}
