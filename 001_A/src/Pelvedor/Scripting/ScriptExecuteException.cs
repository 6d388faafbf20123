using System;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// A script could not be run: an unknown name, member or function, or a call that failed.
	/// The message says which.
	/// </summary>
	public class ScriptExecuteException : Exception
	{
		public ScriptExecuteException(string message)
			: base(message)
		{
		}

		public ScriptExecuteException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
