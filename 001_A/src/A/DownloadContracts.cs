/*
 * Declares the shared download contracts. The delegates cover starting a download with a
 * completion handler, turning the downloaded bytes into a result, supplying a fallback result for
 * a request, and picking an item list out of a data object. The file also declares an element code
 * enum and an interface for holding a cache request.
 */
using System;
using System.Collections.Generic;

namespace A
{
	#region Named type definitions
	#region Delegates
	internal delegate TResult DownloadFallbackHandler<TId, TResult>(TResult fallback, global::Pelvedor.ICacheRequest<TId> request);
	internal delegate void DownloadStartHandler<TId>(global::Pelvedor.WCFCompletedHandler<TId> completedHandler);
	internal delegate System.Collections.Generic.IList<TItem> ItemListSelector<TData, TItem>(TData dataObject);
	internal delegate TResult DownloadProcessor<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request);
	/// <summary>
	/// Works like DownloadProcessor, but also hands back compressed bytes through the out
	/// parameter.
	/// </summary>
	internal delegate TResult CompressingDownloadProcessor<TId, TResult>(byte[] input, global::Pelvedor.ICacheRequest<TId> request, out byte[] compressed);
	#endregion
	#region Enumerations
	internal enum ElementCode : int {
		Value1 = 1, Value3 = 3, Value5 = 5, Value6 = 6, Value13 = 13, Value15 = 15, Value16 = 16, Value17 = 17, Value18 = 18
	}
	#endregion
	#region Interfaces
	internal interface IDownloadRequestHolder<TId> {
		global::Pelvedor.ICacheRequest<TId> Request {get;set;}

	}
	#endregion
	#endregion
}
