/*
 * Exposes a named property of an IScriptableProperties object as a script variable, forwarding
 * each read and write of Value to it by the symbol's name.
 */
using System;
using Pelvedor.Scripting;

namespace Pelvedor.Scripting.Internals
{
	internal sealed class PropertyVariableSymbol : VariableSymbol
	{
		private IScriptableProperties scriptableProperties;
		public PropertyVariableSymbol(IScriptableProperties properties, string name, Type type) : base(name, type)
		{
			this.scriptableProperties = properties;
		}

		public override object Value
		{
			// No value is cached here, so each read calls GetProperty again.
			get { return this.scriptableProperties.GetProperty(Name); }
			set { this.scriptableProperties.SetProperty(Name, value); }
		}
	}
}
