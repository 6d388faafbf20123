using System;

namespace Pelvedor
{
	/// <summary>
	/// Shared by the Completed and Failed events of an <see cref="IRequest{TId}"/>, as
	/// CacheRequestCompletedEventArgs is by those of an ICacheRequest; Exception is null on completion.
	/// </summary>
	internal sealed class YAQ<TId> : EventArgs
	{
		internal YAQ(IRequest<TId> request, Exception exception)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			Request = request;
			Exception = exception;
		}

		/// <summary>
		/// The request that completed or failed.
		/// </summary>
		internal IRequest<TId> Request { get; private set; }

		public Exception Exception { get; private set; }
	}
}
