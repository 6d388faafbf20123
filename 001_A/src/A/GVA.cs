using System;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The copy's Pelvedor.Logic.StatementList: the element's children, each parsed by KBA.R (unknown ones left
	/// out), run in order, each starting when the one before calls back. The last result that is not null goes to
	/// callback, which is called once.
	/// </summary>
	internal class GVA : IVA
	{
		public GVA(XElement element) : base(element)
		{
			foreach (XElement child in element.Elements())
			{
				RFA node = KBA.R(child);
				if (node != null)
					this.children.Add(node);
			}
		}

		public override void PA(Scope scope, Action<object> callback = null)
		{
			this.Run(scope, 0, null, callback);
		}

		void Run(Scope scope, int index, object result, Action<object> callback)
		{
			if (index < this.children.Count)
				this.children[index].PA(scope, value => this.Run(scope, index + 1, value ?? result, callback));
			else if (callback != null)
				callback(result);
		}
	}
}
