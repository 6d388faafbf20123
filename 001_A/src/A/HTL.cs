using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The framework's Cache&lt;TKey, TData&gt; under the name that copies in this folder give it (A/BQL.cs, its
	/// repeat, left out; WebserviceDataProvider, MVL, IVL, PdfDrawingView, QAL, LastFMRequest). BQL's members stand
	/// in Cache's order: PL RequestData, WL CancelRequest/ClearMemoryCache/Remove, JL Exists, XL IsPending,
	/// CL WriteToDisk, amg LocalFile, amh GetDataAge.
	/// </summary>
	internal class HTL<T0, T1> : Cache<T0, T1>
	{
		public HTL(T1 defaultValue, DynamicConvertorDelegate<T0, T1> byteConvertor, DynamicFromFileDelegate<T0, T1> fileConvertor, string baseDirectory)
			: base(defaultValue, byteConvertor, fileConvertor, baseDirectory)
		{
		}

		public HTL(T1 defaultValue, DynamicConvertorDelegate<T0, T1> byteConvertor, DynamicFromFileDelegate<T0, T1> fileConvertor, string identifier, string baseDirectory, int reserved = 6)
			: base(defaultValue, byteConvertor, fileConvertor, identifier, baseDirectory, reserved)
		{
		}

		public T1 PL(ICacheRequest<T0> request)
		{
			return RequestData(request);
		}

		public T1 PL(ICacheRequest<T0> request, bool forceDownload)
		{
			return RequestData(request, forceDownload);
		}

		internal void WL(ICacheRequest<T0> request)
		{
			CancelRequest(request);
		}

		internal void WL(bool cancelDownloads = false)
		{
			ClearMemoryCache(cancelDownloads);
		}

		public bool WL(T0 key)
		{
			return Remove(key);
		}

		public bool JL(T0 key)
		{
			return Exists(key);
		}

		public bool XL(ICacheRequest<T0> request)
		{
			return IsPending(request);
		}

		public void CL(ICacheRequest<T0> request, byte[] data)
		{
			WriteToDisk(request, data);
		}

		public string amg(ICacheRequest<T0> request)
		{
			return LocalFile(request);
		}

		public DateTime amh(ICacheRequest<T0> request)
		{
			return GetDataAge(request);
		}
	}
}
