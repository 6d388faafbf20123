using System;

namespace A
{
  /// <summary>
  /// A data source that injects an OpenId token into its request.
  /// </summary>
  internal sealed class KGB<TData> : PBB<TData, string>
  {
		/// <summary>
		/// Object providing the token to inject into the request.
		/// </summary>
		private CI tokenProvider;

		/// <summary>
		/// Token last written into the request URL.
		/// </summary>
		private string injectedToken;

		/// <summary>
		///  -/- 
		/// </summary>
    public KGB(Pelvedor.NetworkRequest request, MS<string, string> settings, CI tokenProvider) : base(request, settings, null, null, null)
		{
			this.tokenProvider = tokenProvider;
		}

		/// <summary>
		/// Inject the openId.
		/// </summary>
		private void InjectToken()
		{
      // Every occurrence of the placeholder is replaced. Afterwards the URL no longer contains it,
      // which is how R recognises injected requests.
      string token = this.tokenProvider.C;
      Request.Url = Request.Url.Replace(VQB.A(141245), token);
      if (!string.IsNullOrEmpty(this.injectedToken) && this.injectedToken != token)
      {
        Request.Url = Request.Url.Replace(this.injectedToken, token);
      }
      this.injectedToken = token;
		}
    
		/// <summary>
		/// When we query, we're first going to ask for an OpenId before querying.
		/// </summary>
		public override void C(bool force = false)
		{
			if (this.tokenProvider.A)
			{
				// Use old token.
				this.InjectToken();
				// Go ahead and query with the old token.
				base.C(force);
			}
			else
			{
				if(!force)
				{
					// A cache time at or below MinValue means nothing is cached for this request,
					// so P runs instead of a load.
					if(Cache.A(Request) <= DateTime.MinValue)
					{
						P();
					}
					else
					{
						base.C(force);
					}
				}

        // Fetch new token.  
        CI provider = this.tokenProvider;
        // The callback loads again whether or not fetching the token succeeded, and it runs for
        // forced calls too.
        Action<bool> action = success =>
        {
          if (success)
          {
            this.InjectToken();
          }
          base.C(force);
        };
        provider.A(action);
			}
		}
    
		/// <summary>
		/// Overriding the parent to detect changes in the tokens.
		/// </summary>
    protected override void R(object result, Pelvedor.IDataRequest request)
		{
      base.R(result, request);

			// Token checks run only for requests whose placeholder was replaced, and never for a
			// null request.
			if (request != null && !request.Url.Contains(VQB.A(141245)))
			{
				// This means the requested data was injected with OpenId, hence we assume the key worked.
				string key;
				if(CI.A(result, out key))
				{
          GEB.B(VQB.A(141274) + key);
				}

				// Only throw away tokens, if the requested data was injected with the OpenId.
				// This also means that, we would want to restore the request, which caused this invalidation.
				if(this.tokenProvider.B(result))
				{
					this.tokenProvider.C();
				}
			}
    }
  }
}
