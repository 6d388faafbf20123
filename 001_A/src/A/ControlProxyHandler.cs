/*
 * Keeps a control proxy for derived handlers, exposed read-only and replaceable through Bind.
 */
using Pelvedor.Scripting;
using Android.Util;
using Android.App;
using Android.Content;
using Android.Views;

namespace A
{
	internal abstract class ControlProxyHandler : DCZ
	{
		public ControlProxyHandler(ControlProxy proxy, PWZ context)
			: base(context)
		{
			this.proxy = proxy;
		}

		public ControlProxy Control
		{
			get
			{
				return this.proxy;
			}
		}

		/// <summary>
		/// Also overwrites the inherited context field, which the constructor instead passes to the
		/// base.
		/// </summary>
		public void Bind(ControlProxy proxy, PWZ context)
		{
			this.proxy = proxy;
			this.gcm = context;
		}
		private ControlProxy proxy;
	}
}
