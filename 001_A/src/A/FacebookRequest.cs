/*
 * Puts the session's R value in place of the URL placeholder just before loading. If session.G is
 * true, CG loads at once. Otherwise, unless forced, it calls base.CG when Cache.G reports a time
 * later than DateTime.MinValue for the request, or BTY when it does not. It then waits for
 * session.G's callback, which either inserts the value and loads or reports the error through FTY.
 */
using System;
namespace A
{
	internal sealed class FacebookRequest<T> : BKY<T, string>
	{
		private JYO session;
		public FacebookRequest(UIO request, DFO<string, string> cache, JYO session) : base(request, cache, null, null, null)
		{
			this.session = session;
		}
		private void InsertAccessToken()
		{
			base.Request.Url = base.Request.Url.Replace(SWQ.Y(496677), this.session.R);
		}
		public override void CG(bool forceRefresh = false)
		{
			if (this.session.G)
			{
				this.InsertAccessToken();
				base.CG(forceRefresh);
				return;
			}
			if (!forceRefresh)
			{
				if (Cache.G((NIO)base.Request) > DateTime.MinValue)
				{
					base.CG(forceRefresh);
				}
				else
				{
					this.BTY();
				}
			}
			this.session.G(delegate(bool success, object error)
			{
				if (success)
				{
					this.InsertAccessToken();
					this.BaseLoad(forceRefresh);
					return;
				}
				this.FTY(error, this.Request);
			});
		}
		protected override void FTY(object error, NIO request)
		{
			base.FTY(error, request);
			if (request == null)
			{
				return;
			}
			// Only failed requests whose placeholder was already replaced get the message logged
			// and, when session.X accepts the error, session.R called.
			if (!request.Url.Contains(SWQ.Y(496677)))
			{
				string message;
				if (JYO.G(error, out message))
				{
					BNY.YO(SWQ.Y(496706) + message, new object[0]);
				}
				if (this.session.X(error))
				{
					this.session.R();
				}
			}
		}
		private void BaseLoad(bool forceRefresh)
		{
			base.CG(forceRefresh);
		}
	}
}
