using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	/// <summary>
	/// The scope of a detail screen's content: the names of the content layout's controls stand
	/// for their proxies (any case, as the layout keeps them) before the names of the scope
	/// above.
	/// </summary>
	internal sealed class ContentScope : Scope
	{
		private ContentLayout layout;

		public ContentScope(Scope parent, ContentLayout layout)
			: base(parent)
		{
			this.layout = layout;
		}

		public override VariableSymbol GetVariable(string name)
		{
			ControlProxy proxy;
			if (layout != null && layout.ControlProxies != null && name != null && layout.ControlProxies.TryGetValue(name, out proxy))
				return new VariableSymbol(name, proxy.GetType()) { Value = proxy };

			return base.GetVariable(name);
		}

		public override void DoUnwireEvents()
		{
			// Once the layout is torn down its controls are no longer looked up.
			layout = null;
			base.DoUnwireEvents();
		}
	}
}
