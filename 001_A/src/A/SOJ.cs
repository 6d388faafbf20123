/*
 * Event arguments that carry one exception, fixed at construction.
 */
using System;

namespace A
{
	internal sealed class SOJ : EventArgs
	{
		private Exception _Exception;

		internal SOJ(Exception ex)
		{
			Exception = ex;
		}

		internal Exception Exception
		{
			get { return _Exception; }
			private set { _Exception = value; }
		}
	}
}
