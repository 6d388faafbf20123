using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The base of the logic statements of KBA, the copy of Pelvedor.Logic.LogicEngine in this folder: a
	/// <see cref="Pelvedor.Logic.Statement"/> (name from the element's "name" attribute) whose run is called PA, so
	/// that the copy's statements also run inside the framework's statement lists.
	/// </summary>
	internal abstract class RFA : Pelvedor.Logic.Statement
	{
		protected RFA()
		{
		}

		protected RFA(XElement element) : base(element)
		{
		}

		/// <summary>
		/// Runs the statement in scope; callback receives its result once it has completed.
		/// </summary>
		public abstract void PA(Scope scope, Action<object> callback = null);

		public sealed override void Execute(Scope scope, Action<object> callback)
		{
			PA(scope, callback);
		}
	}
}
