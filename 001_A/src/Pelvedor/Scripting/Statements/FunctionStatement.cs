using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
	/// <summary>
	/// A function of the script. Executing the declaration defines it in the scope it runs in;
	/// a call runs its statements in a new scope under the scope it was made for, with the
	/// parameters as variables, and gives the value of its return (converted to the result type).
	/// </summary>
	public class FunctionStatement : Statement
	{
		private readonly Scope scope;
		private readonly Type type;
		private readonly List<VariableSymbol> parameters;
		private readonly List<Statement> statements;

		public FunctionStatement(Scope scope, string name, List<VariableSymbol> symbols, List<Statement> statements)
			: this(scope, name, null, symbols, statements)
		{
		}

		public FunctionStatement(Scope scope, string name, Type type, List<VariableSymbol> symbols, List<Statement> statements)
		{
			this.scope = scope;
			Name = name;
			this.type = type;
			this.parameters = symbols ?? new List<VariableSymbol>();
			this.statements = statements ?? new List<Statement>();
		}

		public string Name { get; private set; }

		public override void Execute(Scope scope)
		{
			scope.DefineFunction(this);
			var handler = ExecutionCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(null));
		}

		/// <summary>
		/// Runs the function with the argument values; done gets the returned value.
		/// </summary>
		internal void Invoke(List<object> arguments, Action<object> done)
		{
			if (arguments.Count != parameters.Count)
				throw new ScriptExecuteException(string.Format("'{0}' takes {1} argument(s), not {2}", Name, parameters.Count, arguments.Count));

			var local = new Scope(scope);
			for (int i = 0; i < parameters.Count; i++)
				local.DefineVariable(parameters[i].Name, parameters[i].Type ?? typeof(object), true).Value = ScriptValues.ConvertTo(arguments[i], parameters[i].Type);

			Block.Run(statements, local, e => done(ScriptValues.ConvertTo(e is ReturnEventArgs ? e.Result : null, type)));
		}

		public override event EventHandler<ResultEventArgs> ExecutionCompleted;
	}
}
