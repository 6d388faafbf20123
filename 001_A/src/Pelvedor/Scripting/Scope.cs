using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Holds the variables and functions of a script level. A name that is not defined here is
	/// looked up in the parent scope; names are matched ignoring case.
	/// </summary>
	public class Scope
	{
		private readonly Dictionary<string, VariableSymbol> symbols = new Dictionary<string, VariableSymbol>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, FunctionStatement> functions = new Dictionary<string, FunctionStatement>(StringComparer.OrdinalIgnoreCase);

		public Scope()
		{
		}

		public Scope(Scope parent)
		{
			Parent = parent;
		}

		public Scope Parent { get; private set; }

		internal Dictionary<string, VariableSymbol> Symbols
		{
			get { return symbols; }
		}

		/// <summary>
		/// The variable of that name here or in a parent scope, or null.
		/// </summary>
		public virtual VariableSymbol GetVariable(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			VariableSymbol symbol;
			if (symbols.TryGetValue(name, out symbol))
				return symbol;

			return Parent != null ? Parent.GetVariable(name) : null;
		}

		/// <summary>
		/// Defines a variable in this scope. An existing one of the same name is kept unless
		/// replace is set, in which case it is replaced by a new, empty variable.
		/// </summary>
		public VariableSymbol DefineVariable(string name, Type type, bool replace)
		{
			VariableSymbol symbol;
			if (symbols.TryGetValue(name, out symbol) && !replace)
				return symbol;

			symbol = new VariableSymbol(name, type);
			symbols[name] = symbol;
			return symbol;
		}

		/// <summary>
		/// Defines (or replaces) a variable with its value.
		/// </summary>
		public VariableSymbol DefineVariable(string name, object value)
		{
			var symbol = DefineVariable(name, value != null ? value.GetType() : typeof(object), true);
			symbol.Value = value;
			return symbol;
		}

		internal void DefineFunction(FunctionStatement function)
		{
			functions[function.Name] = function;
		}

		/// <summary>
		/// The script function of that name here or in a parent scope, or null.
		/// </summary>
		internal FunctionStatement GetFunction(string name)
		{
			FunctionStatement function;
			if (!string.IsNullOrEmpty(name) && functions.TryGetValue(name, out function))
				return function;

			return Parent != null ? Parent.GetFunction(name) : null;
		}

		/// <summary>
		/// Forgets the variables and functions of this scope; subclasses detach what they wired
		/// first. The parent is left alone, as other scopes may share it.
		/// </summary>
		public virtual void DoUnwireEvents()
		{
			symbols.Clear();
			functions.Clear();
		}
	}
}
