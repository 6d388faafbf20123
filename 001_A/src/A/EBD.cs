using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's script statement: it runs the framework's Pelvedor.Logic.ScriptLogic of the same element (the
	/// element's text as a script, parsed on the first run).
	/// </summary>
	internal sealed class EBD : DBD, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.ScriptLogic statement;

		public EBD(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.ScriptLogic(element);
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
