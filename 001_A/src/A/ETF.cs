/*
 * Carries the outcome of an STF<T0> request to event subscribers. The request must not be null.
 * The Exception stays null on success, which is how JTF.Z raises it, and holds the error when
 * JTF.G reports a failure.
 */
using System;

namespace A
{
	internal sealed class ETF<T0> : EventArgs
	{
		#region Private Fields

		private Exception exception;

		private STF<T0> request;

		#endregion

		internal ETF(STF<T0> request, Exception exception)
		{
			if (request == null)
			{
				throw new ArgumentNullException(IPC.D(212395));
			}
			Request = request;
			Exception = exception;
		}

		#region Properties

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

		internal STF<T0> Request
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

		#endregion
	}
}
