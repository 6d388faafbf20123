using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's track list statement: it runs the framework's Pelvedor.Logic.MusicMethodeStatement of the same
	/// element, a method statement that takes the screen's data list and selected item from the screen in scope.
	/// </summary>
	internal sealed class UBD : DBD, ICanUnwireEvents
	{
		private readonly Pelvedor.Logic.MusicMethodeStatement statement;

		public UBD(XElement element, Action<object[]> execute, params string[] parameterNames) : base(element)
		{
			this.statement = new Pelvedor.Logic.MusicMethodeStatement(element, execute, parameterNames);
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
