using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// RuleSet's if statement: it runs the framework's Pelvedor.Logic.IfLogic of the same element (the true or the
	/// false steps, as its test parameter gives).
	/// </summary>
	internal sealed class JPZ : STZ, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.IfLogic statement;

		public JPZ(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.IfLogic(element);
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
