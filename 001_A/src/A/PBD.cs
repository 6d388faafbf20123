using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's while statement: it runs the framework's Pelvedor.Logic.WhileLogic of the same element (its steps
	/// again while the test parameter holds, then the done steps).
	/// </summary>
	internal sealed class PBD : DBD, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.WhileLogic statement;

		public PBD(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.WhileLogic(element);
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
