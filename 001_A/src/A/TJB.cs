using System;

namespace A
{
	/// <summary>
	/// A data source that injects a csrf token into its request.
	/// </summary>
	internal sealed class TJB<TData> : PBB<TData, string>
	{
		/// <summary>
		/// Object to inject the 'csrf' into the request.
		/// </summary>
		private NJB csrfProvider;

    /// <summary>
    ///  -/- 
    /// </summary>
    public TJB(Pelvedor.NetworkRequest request, MS<string, string> settings, NJB csrfProvider) : base(request, settings, null, null, null)
    {
      this.csrfProvider = csrfProvider;
    }

		/// <summary>
		/// Inject the csrf.
		/// </summary>
    private void InjectCsrf()
    {
      // Every occurrence of the placeholder is replaced with the provider's current token.
      this.Request.Url = Request.Url.Replace(VQB.A(198212), this.csrfProvider.C);
    }

		/// <summary>
		/// When we query, we're first going to ask for a csrf before querying.
		/// </summary>
    public override void C(bool force = false)
    {
			if (this.csrfProvider.A)
			{
				// Use old token.
				this.InjectCsrf();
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
        NJB provider = this.csrfProvider;
        // The callback loads again whether or not fetching the token succeeded, and it runs for
        // forced calls too.
        Action<bool> action = success => base.C(force);
        provider.A(action);
			}
    }

		/// <summary>
		/// Overriding the parent to detect changes in the tokens.
		/// </summary>
		protected override void R(object result, Pelvedor.IDataRequest request)
		{
      base.R(result, request);

			string key;
			// Unlike the OpenId source, this check runs for every result, whatever the request URL
			// holds.
			if(NJB.A(result, out key))
			{
        GEB.B(VQB.A(198241) + key);
			}

			// Throw away the token, when the result shows it no longer works.
			if(this.csrfProvider.B(result))
			{
				this.csrfProvider.B();
			}

		}
	}
}
