/*
 * A script variable with no stored value: every read and write of Value goes to the wrapped
 * IScriptableProperties under the symbol's Name.
 */
using System;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class PropertyVariableSymbol : Pelvedor.Scripting.Internals.VariableSymbol
	{
		private IScriptableProperties properties;

		public override object Value
		{
			get
			{
				return this.properties.GetProperty(Name);
			}
			set
			{
				this.properties.SetProperty(Name, value);
			}
		}

		public PropertyVariableSymbol(IScriptableProperties properties, string name, Type type) : base(name, type)
		{
			this.properties = properties;
		}
	}
}
