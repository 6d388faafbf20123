/*
 * Loads search results for a phrase and keeps them for callers. The constructor cleans and
 * URL-encodes the phrase and builds one NetworkRequest. QP passes that request to TZ.IC.W, and
 * ParseResponse turns the returned JSON into a cached hash object. A successful parse raises SV;
 * the error callbacks raise DV. Reading YIN loads the data lazily, and HQN forces a reload and
 * then blocks while isLoading stays set.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Threading;
	using Pelvedor;
	using global::Android.Views;
	using Newtonsoft.Json;
	using global::System.Web;

	[BK(AllMembers = true)]
	internal sealed class FFL : OAL<string>, KFL
	{
		private TwitterHashObject hashObject;
		private readonly object syncRoot;
		private bool isLoading;
		private string searchPhrase;
		private int resultsPerPage;
		private NetworkRequest request;

		public FFL(string Q, int N = 40)
		{
			syncRoot = new object();
			// Trim(',') strips commas only at the ends, so ",x," becomes "x" while inner commas
			// stay; the result is URL-encoded here and goes into the request URL as is.
			SearchPhrase = HttpUtility.UrlEncode(Q.Replace(OJK.N(3159), string.Empty).Trim(',').Replace(OJK.N(4046), OJK.N(74900)));
			isLoading = false;
			ResultsPerPage = N;
			// This must run last, because BuildRequest reads both SearchPhrase and ResultsPerPage.
			BuildRequest();
		}

		private void BuildRequest()
		{
			var oe = AFL.YIN();
			var nh = string.Format(AFL.LQL + OJK.N(74783),
			                      SearchPhrase,
			                      ResultsPerPage);
			// Only the prepared request's credentials and headers are kept; the URL and the key
			// built from the phrase's hash go into the NetworkRequest directly.
			var cf = new TwitterWebRequestBuilder(new Uri(nh), HTTPVerb.GET, oe, "");
			var cr = cf.PrepareRequest();
			Request = new NetworkRequest(nh,
			                      SearchPhrase.GetHashCode().ToString() + OJK.N(74816),
			                      OJK.N(74827),
			                      cr.Credentials as NetworkCredential,
			                      cr.Headers);
		}

		public string SearchPhrase
		{
			get
			{
				return searchPhrase;
			}

			private set
			{
				searchPhrase = value;
			}
		}

		public int ResultsPerPage
		{
			get
			{
				return resultsPerPage;
			}

			private set
			{
				resultsPerPage = value;
			}
		}

		public NetworkRequest Request
		{
			get
			{
				return request;
			}

			private set
			{
				request = value;
			}
		}

		public event LFL SV;

		public event NFL DV;

		public TwitterHashObject YIN
		{
			get
			{
				// The first reader loads inside the lock, so concurrent first readers wait for it;
				// the result stays null if the response was empty or would not parse.
				lock (syncRoot)
				{
					if (hashObject == null)
					{
						QP(false);
					}
				}
				lock (syncRoot)
				{
					return hashObject;
				}
			}
		}

		public List<VKL> RFN()
		{
			var current = YIN;
			// With nothing loaded this returns an empty list; Cast throws InvalidCastException if
			// any result is not a VKL.
			return current == null ? new List<VKL>() : current.Results.Cast<VKL>().ToList();
		}

		/// <summary>
		/// Blocks the caller for at least 600 ms, then polls every 50 ms until isLoading clears or
		/// 30 seconds have passed since the call began; an empty response leaves isLoading set, so
		/// the wait runs its full 30 seconds.
		/// </summary>
		public void HQN()
		{
			QP(true);

			var now = DateTime.Now;
			Thread.Sleep(600);

			while (DateTime.Now < now.AddSeconds(30) && isLoading != false)
			{
				Thread.Sleep(50);
			}
		}

		public void QP(bool Q = false)
		{
			var trace = YK.V(OJK.N(74856), new object[] { Q });
			isLoading = true;
			ParseResponse(TZ.IC.W(SearchPhrase.GetHashCode().ToString(), Request, this, Q, new RAL(OnRequestError)));
		}

		/// <summary>
		/// Empty or invalid JSON leaves the cached object and isLoading unchanged; only a
		/// successful parse replaces the cache, clears the flag and raises SV.
		/// </summary>
		private void ParseResponse(string json)
		{
			if (!string.IsNullOrEmpty(json))
			{
				TwitterHashObject result;
				try
				{
					result = JsonConvert.DeserializeObject<TwitterHashObject>(json);
				}
				catch (JsonException)
				{
					result = null;
				}
				if (result != null)
				{
					lock (syncRoot)
					{
						hashObject = result;
					}
					isLoading = false;
					if (SV != null)
					{
						SV(this);
					}
				}
			}
		}

		public void WFN(string Q)
		{
			var trace = YK.V(OJK.N(74871), new object[0]);
			// The flag is cleared before the fetch, unlike QP, which sets it.
			isLoading = false;
			ParseResponse(TZ.IC.W(Q, new WAL(OnRequestError)));
		}

		private void OnRequestError(object state, CAL error)
		{
			isLoading = false;
			if (DV != null)
			{
				DV(this, state, error);
			}
		}

		/// <summary>
		/// Unlike the overload above, this one leaves isLoading unchanged and reports a null error.
		/// </summary>
		private void OnRequestError(object state)
		{
			if (DV != null)
			{
				DV(this, state, null);
			}
		}
	}
}
