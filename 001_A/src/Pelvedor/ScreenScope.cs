using System;
using System.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	/// <summary>
	/// The scope of a screen's script: the names of the app's items (their variable names, any
	/// case) stand for those items, the screen's own sub-items first. Without a parent scope the
	/// app's script scope is the parent, so "app" and the app's variables are reachable.
	/// </summary>
	internal sealed class ScreenScope : Scope
	{
		/// <summary>
		/// Weak, so that the scope does not keep a closed screen alive.
		/// </summary>
		private GenericWeakReference<ISupportsApplicationItem> host;

		public ScreenScope(Scope parent, ISupportsApplicationItem host)
			: base(parent ?? AppScope())
		{
			this.host = new GenericWeakReference<ISupportsApplicationItem>(host);
		}

		static Scope AppScope()
		{
			var application = AppData.Services.IApplicationService.CurrentApplication;
			return application != null ? application.ScriptScope : null;
		}

		public override VariableSymbol GetVariable(string name)
		{
			var symbol = base.GetVariable(name);
			if (symbol != null || host == null)
				return symbol;

			var current = host.IsAlive && host.TypedTarget != null ? host.TypedTarget.ApplicationItem : null;
			var item = FindByVariableName(name, current);
			if (item == null)
			{
				var application = AppData.Services.IApplicationService.CurrentApplication;
				if (application != null && application.Items != null)
					item = application.Items.FirstOrDefault(candidate => SameName(candidate, name));
			}
			if (item == null)
				return null;

			return new VariableSymbol(name, item.GetType()) { Value = item };
		}

		static bool SameName(ApplicationItem item, string name)
		{
			return string.Equals(item.VariableName, name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Depth-first from the item itself; the first match in child order, or null.
		/// </summary>
		static ApplicationItem FindByVariableName(string name, ApplicationItem item)
		{
			if (item == null)
				return null;
			if (SameName(item, name))
				return item;
			if (item.Children != null)
				foreach (var child in item.Children)
				{
					var found = FindByVariableName(name, child);
					if (found != null)
						return found;
				}
			return null;
		}

		public override void DoUnwireEvents()
		{
			host = null;
			base.DoUnwireEvents();
		}
	}
}
