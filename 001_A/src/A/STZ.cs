using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The base of the logic statements of RuleSet, the copy of Pelvedor.Logic.LogicEngine in this folder: a
	/// <see cref="Pelvedor.Logic.Statement"/> (name from the element's "name" attribute) whose run is called H, so
	/// that the copy's statements also run inside the framework's statement lists.
	/// </summary>
	internal abstract class STZ : Pelvedor.Logic.Statement
	{
		protected STZ()
		{
		}

		protected STZ(XElement element) : base(element)
		{
		}

		/// <summary>
		/// Runs the statement in scope; callback receives its result once it has completed.
		/// </summary>
		public abstract void H(Scope scope, Action<object> callback = null);

		public sealed override void Execute(Scope scope, Action<object> callback)
		{
			H(scope, callback);
		}
	}
}
