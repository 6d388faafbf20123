/*
 * Gates a base request run on a TNC provider held in SH. When SH.B() is true, the base ED runs
 * immediately. Otherwise the run is handed to SH.A as a callback that supplies the force flag. The
 * token step and the response hook add nothing to the base behaviour.
 */
using Android.App;
using System;
using System.Json;

namespace A
{
	sealed class WNC<B> : ABC<B, string>
    {
        TNC provider;
		public WNC(VIB context, IJB<string, string> converter, TNC provider) : base(context, converter)
		{
			this.SH = provider;
        }

        public TNC SH
        {
            get
            {
                return provider;
            }

            set
            {
                provider = value;
            }
        }

        void ApplyToken()
        {
            
        }

		public override void ED(bool force = false)
		{
            if(this.SH.B())
            {
                ApplyToken();
                base.ED(force);
                return;
            }
			// An unforced call with a cached entry also runs the base now, before the deferred run
			// queued below.
			if (!force)
			{
				if (Cache.A(this.Request) > System.DateTime.MinValue)
				{
					base.ED(force);
				}
				
			}
            this.SH.A((x) => ExecuteBase(x));
		}

		protected override void JH(object response, TIB request)
		{
			base.JH(response, request);
			
		}

        void ExecuteBase(bool force)
        {
            base.ED(force);
        }
	}
}
