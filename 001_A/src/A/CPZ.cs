using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// RuleSet's webservice statement: it runs the framework's Pelvedor.Logic.WebServiceLogic of the same element (the
	/// webservice of that name with its assignment, success and error steps).
	/// </summary>
	internal sealed class CPZ : STZ, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.WebServiceLogic statement;

		public CPZ(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.WebServiceLogic(element);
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
