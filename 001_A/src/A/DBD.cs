using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The base of the logic statements of CCD, the copy of Pelvedor.Logic.LogicEngine in this folder: a
	/// <see cref="Pelvedor.Logic.Statement"/> (name from the element's "name" attribute) whose run is called TX, so
	/// that the copy's statements also run inside the framework's statement lists.
	/// </summary>
	internal abstract class DBD : Pelvedor.Logic.Statement
	{
		protected DBD()
		{
		}

		protected DBD(XElement element) : base(element)
		{
		}

		/// <summary>
		/// Runs the statement in scope; callback receives its result once it has completed.
		/// </summary>
		public abstract void TX(Scope scope, Action<object> callback = null);

		public sealed override void Execute(Scope scope, Action<object> callback)
		{
			TX(scope, callback);
		}
	}
}
