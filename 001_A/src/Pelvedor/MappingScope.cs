/*
 * A script variable scope that resolves names against the controls registered in a ControlBinder
 * before deferring to its parent scope.
 */
namespace Pelvedor
{
	using Android;
	using global::Android.App;
	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Views;
	using global::Android.OS;
	using global::Android.Util;
	using global::Android.Webkit;
	using Pelvedor.Scripting;
	using Pelvedor.Scripting.Internals;
	using global::Android.Support.V4.Widget;
	using Helpers;
	using static global::Android.Resource;
	using System.Net.Http;
	using global::Android.Support.V4.View;
	using global::Android.Support.V4.App;
	using global::Android.Content.PM;
	using global::Android.Text;
	using global::Android.Text.Method;
	using global::Android.Net;
	using static global::Android.Content.ClipData;

	//==============================================================================================
	internal sealed class MappingScope : Scope
	{
		private ControlBinder map;
		//==========================================================================================
		public MappingScope(Scope scope, ControlBinder map) : base(scope)
		{
			this.map = map;
		}
		//==========================================================================================
		public override VariableSymbol GetVariable(string name)
		{
			if (map != null && map.SenderMap.TryGetValue(name, out ControlProxy proxy))
			{
				// A control name, matched case-insensitively by SenderMap, shadows any outer
				// variable of the same name. The symbol's type is the proxy's runtime type, and
				// its value is the proxy itself.
				return new VariableSymbol(name, proxy.GetType()) { Value = proxy };
			}
			return base.GetVariable(name);
		}
		//==========================================================================================
		public override void DoUnwireEvents()
		{
			// Once the binder reference is dropped, later lookups skip the controls and resolve
			// only through the base scope.
			map = null;
			base.DoUnwireEvents();
		}
	}
}
