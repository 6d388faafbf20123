using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The copy's "set" statement: it runs the framework's Pelvedor.Logic.AssignmentStatement of the same element
	/// (the value attribute assigned to the variable or dotted member the name attribute gives).
	/// </summary>
	internal sealed class KVA : RFA
	{
		private readonly Pelvedor.Logic.AssignmentStatement assignment;

		public KVA(XElement element) : base(element)
		{
			this.assignment = new Pelvedor.Logic.AssignmentStatement(element);
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			this.assignment.Execute(scope, callback);
		}
	}
}
