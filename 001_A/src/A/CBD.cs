using System;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// CCD's "set" statement: it runs the framework's Pelvedor.Logic.AssignmentStatement of the same element (the
	/// value attribute assigned to the variable or dotted member the name attribute gives).
	/// </summary>
	internal sealed class CBD : DBD
	{
		private readonly Pelvedor.Logic.AssignmentStatement statement;

		public CBD(XElement element) : base(element)
		{
			this.statement = new Pelvedor.Logic.AssignmentStatement(element);
		}

		public override void TX(Scope scope, Action<object> callback = null)
		{
			this.statement.Execute(scope, callback);
		}
	}
}
