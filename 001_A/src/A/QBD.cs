using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's validation statement: it runs the framework's Pelvedor.Logic.ValidationLogic of the same element (the
	/// success or error steps, as the screen in scope validates).
	/// </summary>
	internal sealed class QBD : DBD, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.ValidationLogic statement;

		public QBD(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.ValidationLogic(element);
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
