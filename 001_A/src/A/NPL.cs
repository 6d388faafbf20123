using System;
using System.IO;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UrlCache under the name its copies in this folder use (ICL, NVL, WVL, LEL, SCL, the Facebook, Flickr,
	/// Twitter and Google providers): same constructor, with the look-ups named W. It derives from YYD, the same cache
	/// under the names that FacebookRequest takes, so that A/A.cs hands the Facebook providers' cache to it.
	/// </summary>
	internal class NPL<TKey, TData> : YYD<TKey, TData>
	{
		/// <summary>
		/// Turns a downloaded or stored response into the cached value (UrlCache.ProcessDataDelegate).
		/// </summary>
		internal delegate TData ZAL(MemoryStream stream);

		public NPL(int capacity, string cacheName, TData defaultData, ZAL processData, TimeSpan cacheTimeout, int maxConcurrency = 8, DataCompareDelegate compareDataDelegate = null)
			: base(capacity, cacheName, defaultData, processData == null ? null : new ProcessDataDelegate(processData), cacheTimeout, maxConcurrency, compareDataDelegate)
		{
		}

		/// <summary>
		/// The value in memory for the key, or DefaultData (GetData).
		/// </summary>
		public TData W(TKey key, Pelvedor.GetDataErrorHandler onErrorHandler = null)
		{
			return GetData(key, onErrorHandler);
		}

		/// <summary>
		/// Creation time of the request's stored file, DateTime.MinValue when there is none (DataAge).
		/// </summary>
		public DateTime W(IDataRequest request)
		{
			return DataAge(request);
		}

		/// <summary>
		/// Returns what is at hand and downloads the request when needed, then tells notify (RequestData). The
		/// failure handler gets the failed request as the A.IDownloadRequest it is.
		/// </summary>
		public TData W(TKey key, NetworkRequest request, OAL<TKey> notify, bool forceUpdate = false, A.RequestFailedHandler onErrorHandler = null)
		{
			RequestDataErrorHandler onError = null;
			if (onErrorHandler != null)
			{
				onError = (exceptionObject, failed) => onErrorHandler(exceptionObject, failed as IDownloadRequest);
			}
			return RequestData(key, request, notify, forceUpdate, onError);
		}
	}
}
