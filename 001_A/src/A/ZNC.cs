/*
 * Follows the same pattern as YGC, using a TNC source. When source.A is set, EE replaces the URL
 * token and runs the base EE at once. Otherwise, unless it is refreshing, EE runs the base EE or
 * XI depending on whether Cache.A has a stamp, and then passes source.A a callback backed by a YNC
 * state object.
 */
using A;
using System;
using System.Runtime.CompilerServices;

namespace A
{
	internal sealed partial class ZNC<TData> : EBC<TData, string>
	{
		private TNC source;

		public ZNC(AJB request, NJB<string, string> cache, TNC source) : base(request, cache, null, null, null)
		{
			this.source = source;
		}

		private void ReplaceUrlToken()
		{
			this.Request.Url = this.Request.Url.Replace(VSC.A(481707), this.source.C);
		}

		private void BaseEE(bool refresh)
		{
			base.EE(refresh);
		}

		protected override void ZI(object data, YIB request)
		{
			base.ZI(data, request);
			string str = null;
			if (TNC.A(data, out str))
			{
				IEC b = IEC.B(string.Concat(VSC.A(481736), str), new object[0]);
			}
			// Unlike YGC, every response reaches the source, whatever its URL.
			if (this.source.B(data))
			{
				this.source.B();
			}
		}

		public override void EE(bool refresh = false)
		{
			Action<bool> action = null;
			ZNC<TData>.YNC state = new ZNC<TData>.YNC();
			
			state.refresh = refresh;
			state.owner = this;
			if (this.source.A)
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
			TNC tNC = this.source;
			if (action == null)
			{
				action = new Action<bool>(state.A);
			}
			tNC.A(action);
        }

		// Nested Types
		private sealed partial class YNC
		{
			public ZNC<TData> owner;
			public bool refresh;

			public YNC()
			{
			}
		}
	}
}
