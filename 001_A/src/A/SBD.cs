using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's ShowMessage statement: it runs the framework's Pelvedor.Logic.ShowMessageStatement of the same
	/// element (a message with one button per child element, whose steps run when it is picked).
	/// </summary>
	internal sealed class SBD : DBD, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.ShowMessageStatement statement;

		public SBD(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.ShowMessageStatement(element);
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
