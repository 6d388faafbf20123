using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// RuleSet's rule (the top-level statement it keeps and runs by name and type): the framework's Pelvedor.Logic.Event
	/// of the same element, a statement list with the type of event it handles.
	/// </summary>
	internal sealed class HPZ : STZ, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.Event statement;

		public HPZ(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.Event(element);
		}

		public string Type
		{
			get { return this.statement.Type; }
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
