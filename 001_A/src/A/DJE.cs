/*
 * Event arguments pairing the request that raised an event with an optional exception; a null
 * request is rejected at construction, while a null exception is allowed.
 */
using System;

namespace A
{
	internal sealed class DJE<T0> : EventArgs
	{
		private Exception exception;

		private CJE<T0> request;

		public Exception Exception
		{
			get
			{
				return this.exception;
			}
			private set
			{
				this.exception = value;
			}
		}

		internal CJE<T0> Request
		{
			get
			{
				return this.request;
			}
			private set
			{
				this.request = value;
			}
		}

		internal DJE(CJE<T0> request, Exception exception)
		{
			if (request == null)
			{
				throw new ArgumentNullException(GPO.O(218134));
			}
			this.Request = request;
			this.Exception = exception;
		}
	}
}
