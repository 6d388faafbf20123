/*
 * Runs a request through the base ED only once the OQ session allows it. When session.A is true, a
 * fixed marker in the request URL is replaced with session.C and the base run happens at once.
 * Otherwise the base run is handed to session.A as a callback that supplies its own force flag.
 * Responses whose URL no longer holds the marker are checked for errors, and session.B decides
 * whether session.C() is called.
 */
using Android.App;
using System;
using System.Json;

namespace A
{
	sealed class RGC<B> : ABC<B, string>
    {
        OQ session;
		public RGC(VIB context, IJB<string, string> converter, OQ session) : base(context, converter)
		{
			this.session = session;
        }

        void ApplyToken()
        {
            this.Request.Url = Request.Url.Replace(XRC.A(414288), session.C);
        }

		public override void ED(bool force = false)
		{
            if(this.session.A)
            {
                ApplyToken();
                base.ED(force);
                return;
            }
			if (!force)
			{
				// A cached entry newer than DateTime.MinValue lets the base run serve it now; with
				// no cache entry HH is called instead.
				if (Cache.A(this.Request) > System.DateTime.MinValue)
				{
					base.ED(force);
				}
				else
				{
					this.HH();
				}
			}
            // This is reached whether or not the cache branch ran, so an unforced call can run the
            // base twice, once now and once from the session callback.
            this.session.A((x) => ExecuteBase(x));
		}

		protected override void JH(object response, TIB request)
		{
			base.JH(response, request);
			if (request != null)
            {
                if(!request.Url.Contains(XRC.A(414288)))
                {
			        string error;
			        if (OQ.A(response, out error))
			        {
				        BEC message = BEC.B(XRC.A(414317) + error, new object[0]);
			        }
			        if (this.session.B(response))
			        {
				        this.session.C();
			        }
                }
			}
		}

        void ExecuteBase(bool force)
        {
            base.ED(force);
        }
	}
}
