/*
 * Defines an exception that wraps a message or another exception, labels it with a Name, and
 * builds its stack trace through DebugUtil.StackTraceVerbose, passing in the inner exception.
 */
using System;
using Pelvedor;

namespace System
{
	internal class DebuggableException : Exception
	{
		public DebuggableException()
		{
			this.Name = "Error";
		}

		public DebuggableException(string msg)
			: base(msg)
		{
			this.Name = "Error";
		}

		/// <summary>
		/// The inner exception must not be null, because its Message is read before the base
		/// constructor runs.
		/// </summary>
		public DebuggableException(Exception inner)
			: base(inner.Message, inner)
		{
			this.Name = "Exception";
		}

		public string Name { get; set; }

		public override string StackTrace
		{
			get { return DebugUtil.StackTraceVerbose(2, null, true, InnerException); }
		}
	}
}
