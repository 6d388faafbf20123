/*
 * Defines an exception whose Name is set by each constructor and whose StackTrace is rebuilt by a
 * debug helper on every read.
 */
using System;

namespace A
{
	sealed class TracedException : Exception
	{
		public TracedException()
		{
			Name = HDQ.J(483602);
		}

		public TracedException(string message)
			: base(message)
		{
			Name = HDQ.J(483602);
		}

		/// <summary>
		/// A null innerException throws NullReferenceException while the base arguments are
		/// evaluated; this constructor sets a different Name key.
		/// </summary>
		public TracedException(Exception innerException)
			: base(innerException.Message, innerException)
		{
			Name = HDQ.J(483613);
		}

		string name;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public void Report(bool force = false)
		{
		}

		public override string StackTrace
		{
			get
			{
				// InnerException is null unless the wrapping constructor was used.
				return Pelvedor.DebugUtil.StackTraceVerbose(2, null, true, InnerException);
			}
		}
	}
}
