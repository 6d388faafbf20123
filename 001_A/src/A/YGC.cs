/*
 * Defers EBC loading until the VR updater is ready. When updater.A is set, EE replaces the URL
 * token and loads at once. Otherwise, unless it is refreshing, EE serves the base data or calls
 * XI, depending on whether Cache.A has a stamp. It then hands updater.A a callback built on an XGC
 * state object. ZI logs any message that VR.A extracts and calls updater.C when updater.B accepts
 * the data.
 */
using A;
using System;
using System.Runtime.CompilerServices;

namespace A
{
	internal sealed partial class YGC<TData> : EBC<TData, string>
	{
		private VR updater;

		public YGC(AJB request, NJB<string, string> cache, VR updater) : base(request, cache, null, null, null) 
		{
			this.updater = updater;
		}

		private void ReplaceUrlToken()
		{
			base.Request.Url = base.Request.Url.Replace(VSC.A(416173), this.updater.C);
		}

		private void BaseEE(bool refresh)
		{
			base.EE(refresh);
		}

		protected override void ZI(object data, YIB request)
		{
			base.ZI(data, request);
			if (request == null)
			{
				return;
			}
			// Responses for URLs that still hold the unreplaced token are not passed to the
			// updater.
			if (request.Url.Contains(VSC.A(416173)))
			{
				return;
			}
			string str = null;
			if (VR.A(data, out str))
			{
				IEC b = IEC.B(string.Concat(VSC.A(416202), str), new object[0]);
			}
			if (this.updater.B(data))
			{
				this.updater.C();
			}
		}

		public override void EE(bool refresh = false)
		{
			Action<bool, object> action = null;
			YGC<TData>.XGC state = new YGC<TData>.XGC();

			state.refresh = refresh;
			state.owner = this;
			if (this.updater.A)
			{
				this.ReplaceUrlToken();
				base.EE(state.refresh);
				return;
			}
			if (!state.refresh)
			{
				if (Cache.A(base.Request) > DateTime.MinValue)
				{
					base.EE(state.refresh);
				}
				else
				{
					base.XI();
				}
			}
			VR vR = this.updater;
			if (action == null)
			{
				action = new Action<bool, object>(state.A);
			}
			vR.A(action);
		}

		// Nested Types
		private sealed partial class XGC
		{
			public YGC<TData> owner;
			public bool refresh;

			public XGC()
			{
			}
		}
	}
}
