using System;

namespace A
{
	/// <summary>
	/// What a request's Completed and Failed events carry (A/IRequest.cs): the request itself and, for a
	/// failure, the exception; the exception is null on completion.
	/// </summary>
	internal sealed class LAL<T> : EventArgs
	{
		internal LAL(IRequest<T> request, Exception exception)
		{
			// A request is required, so handlers can read Request without a null check.
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}
			Request = request;
			Exception = exception;
		}

		public Exception Exception { get; private set; }

		internal IRequest<T> Request { get; private set; }
	}
}
