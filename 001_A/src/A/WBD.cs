using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's method statement: it runs the framework's Pelvedor.Logic.MethodeStatement of the same element, which
	/// hands the parameter values named by parameterNames, in that order, to execute and then runs the element's children.
	/// </summary>
	internal sealed class WBD : DBD, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.MethodeStatement statement;

		public WBD(XElement element, Action<object[]> execute, params string[] parameterNames) : base(element)
		{
			this.statement = new Pelvedor.Logic.MethodeStatement(element, execute, parameterNames);
		}

		public override void TX(Scope scope, Action<object> callback = null)
		{
			this.statement.Execute(scope, callback);
		}

		public void DoUnwireEvents()
		{
			this.statement.DoUnwireEvents();
		}
	}
}
