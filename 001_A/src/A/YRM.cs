/*
 * Request whose URL carries a token that is replaced with CBD.X before loading. When CBD.N is true
 * the swap and load happen at once; otherwise CBD.N is called with a callback that swaps and loads
 * on success or reports failure through DZM.
 */
using System;
using A;
using Pelvedor.DataModels;

namespace A
{
	internal sealed class YRM<J> : CLM<J, string>
	{
		private CDD CBD;

		public YRM(JKD D, GKD<string, string> a, CDD H) : base(D, a, null, null, null)
		{
			this.CBD = H;
		}


		private void ReplaceUrlToken()
		{
			Request.Url = Request.Url.Replace(KHJ.J(500522), this.CBD.X);
		}

		public override void EI(bool D = false)
		{
			if (this.CBD.N)
			{
				this.ReplaceUrlToken();
				base.EI(D);
			}
			else
			{
				if (!D)
				{
					// A cache timestamp above DateTime.MinValue loads through the base now;
					// otherwise CQM runs.
					if (Cache.N(Request) > DateTime.MinValue)
						base.EI(D);
					else
						this.CQM();
				}

				this.CBD.N((success, state) => {
		                if (success)
		                {
		                    ReplaceUrlToken();
		                    LoadFromBase(D);
		                }
		                else
			                DZM(state, Request);
	            });
			}
		}

		protected override void DZM(object D, DKD a)
		{
			base.DZM(D, a);
			if (a != null)
			{
                // The token remains only before replacement; after it, the state is logged when
                // CDD.N yields text, and CBD.X() runs when CBD.G accepts it.
                if (!a.Url.Contains(KHJ.J(500522)))
                {
                    string stateString;
                    if (CDD.N(D, out stateString))
                    {
                        var logEntry = KSM.MD(KHJ.J(500551) + stateString);
                    }

                    if (this.CBD.G(D))
                        this.CBD.X();
                }
			}
		}

	    private void LoadFromBase(bool D)
	    {
		    base.EI(D);
	    }

	}
}
