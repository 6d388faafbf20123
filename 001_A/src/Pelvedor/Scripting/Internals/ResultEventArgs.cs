using System;

namespace Pelvedor.Scripting.Internals
{
	/// <summary>
	/// Carries the value of an evaluated expression or executed statement; Exception is set when the
	/// evaluation failed.
	/// </summary>
	public class ResultEventArgs : EventArgs
	{
		public ResultEventArgs(object result)
		{
			Result = result;
		}

		public ResultEventArgs(object result, Exception exception)
		{
			Result = result;
			Exception = exception;
		}

		public object Result { get; private set; }

		public Exception Exception { get; private set; }
	}
}
