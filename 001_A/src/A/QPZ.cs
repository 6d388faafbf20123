using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// RuleSet's while statement: it runs the framework's Pelvedor.Logic.WhileLogic of the same element (its steps
	/// again while the test parameter holds, then the done steps).
	/// </summary>
	internal sealed class QPZ : STZ, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.WhileLogic statement;

		public QPZ(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.WhileLogic(element);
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
