using System;

namespace Pelvedor.Core
{
	/// <summary>
	/// Shared by the Completed and Failed events of an <see cref="IDownloadRequest{TId}"/>, as
	/// CacheRequestCompletedEventArgs is by those of an ICacheRequest; Exception is null on completion.
	/// </summary>
	internal sealed class KQX<TId> : EventArgs
	{
		internal KQX(IDownloadRequest<TId> request, Exception exception)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			Request = request;
			Exception = exception;
		}

		/// <summary>
		/// The request that completed or failed.
		/// </summary>
		internal IDownloadRequest<TId> Request { get; private set; }

		public Exception Exception { get; private set; }
	}
}
