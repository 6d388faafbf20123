using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// RuleSet's method statement: it runs the framework's Pelvedor.Logic.MethodeStatement of the same element, which
	/// hands the parameter values named by parameterNames, in that order, to execute and then runs the element's children.
	/// </summary>
	internal sealed class OPZ : STZ, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.MethodeStatement statement;

		public OPZ(XElement element, Action<object[]> execute, params string[] parameterNames) : base(element)
		{
			this.statement = new Pelvedor.Logic.MethodeStatement(element, execute, parameterNames);
		}

		public override void H(Scope scope, Action<object> callback = null)
		{
			this.statement.Execute(scope, callback);
		}

		public void DoUnwireEvents()
		{
			this.statement.DoUnwireEvents();
		}
	}
}
