using System;
using System.IO;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UrlCache under the name its copies in this folder use (OCD, ECD, FlickrFeed, FacebookRequest and the
	/// Facebook and Flickr services): same constructor, with the look-ups named Z (as NPL names them W).
	/// </summary>
	internal class YYD<TKey, TData> : UrlCache<TKey, TData>
	{
		public YYD(int capacity, string cacheName, TData defaultData, ProcessDataDelegate processData, TimeSpan cacheTimeout, int maxConcurrency = 8, DataCompareDelegate compareDataDelegate = null)
			: base(capacity, cacheName, defaultData, processData, cacheTimeout, maxConcurrency, compareDataDelegate)
		{
		}

		/// <summary>
		/// The value in memory for the key, or DefaultData (GetData).
		/// </summary>
		public TData Z(TKey key, GetDataErrorHandler onErrorHandler = null)
		{
			return GetData(key, onErrorHandler);
		}

		/// <summary>
		/// Creation time of the request's stored file, DateTime.MinValue when there is none (DataAge).
		/// </summary>
		public DateTime Z(IDataRequest request)
		{
			return DataAge(request);
		}

		/// <summary>
		/// Returns what is at hand and downloads the request when needed, then tells notify (RequestData).
		/// </summary>
		public TData Z(TKey key, NetworkRequest request, IUrlDataUpdated<TKey> notify, bool forceUpdate = false, RequestDataErrorHandler onErrorHandler = null)
		{
			return RequestData(key, request, notify, forceUpdate, onErrorHandler);
		}
	}
}
