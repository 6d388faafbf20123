using System;
using System.IO;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UrlCache under the name that the Facebook, Flickr and Picasa sources of this folder give it: same
	/// constructor (OFO is its ProcessDataDelegate), and G gives a request's data age (DataAge).
	/// </summary>
	internal class DFO<TKey, TData> : UrlCache<TKey, TData>
	{
		/// <summary>
		/// Turns a downloaded or stored response into the cached value (UrlCache.ProcessDataDelegate).
		/// </summary>
		internal delegate TData OFO(MemoryStream stream);

		public DFO(int capacity, string cacheName, TData defaultData, OFO processData, TimeSpan cacheTimeout, int maxConcurrency = 8, DataCompareDelegate compareDataDelegate = null)
			: base(capacity, cacheName, defaultData, processData == null ? null : new ProcessDataDelegate(processData), cacheTimeout, maxConcurrency, compareDataDelegate)
		{
		}

		/// <summary>
		/// Creation time of the request's stored file, DateTime.MinValue when there is none (DataAge).
		/// </summary>
		public DateTime G(IDataRequest request)
		{
			return DataAge(request);
		}
	}
}
