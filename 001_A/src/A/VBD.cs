using System.Collections.Generic;
using System.Xml.Linq;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The copy's Pelvedor.Logic.LogicStatement as far as A/JBD (its StatementList) uses it: R holds the child
	/// statements, and DoUnwireEvents unwires and drops them.
	/// </summary>
	internal abstract class VBD : DBD, ICanUnwireEvents
	{
		protected List<DBD> R = new List<DBD>();

		protected VBD(XElement element) : base(element)
		{
		}

		public virtual void DoUnwireEvents()
		{
			foreach (DBD node in this.R)
				(node as ICanUnwireEvents)?.DoUnwireEvents();

			this.R.Clear();
		}
	}
}
