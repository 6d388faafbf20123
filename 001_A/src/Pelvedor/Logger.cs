using System;

namespace Pelvedor
{
	/// <summary>
	/// The framework's name for the app log, A.Logger. It adds the other spellings that callers
	/// use; each writes at the level its name gives (Log and I are Info, Verb and Verbose are
	/// Trace, Fatal is Critical, Exception and Failure are Error).
	/// </summary>
	internal class Logger : A.Logger
	{
		internal static A.Logger Log(string format, params object[] args)
		{
			return Info(format, args);
		}

		internal static A.Logger Log(Exception exception)
		{
			return Info(exception);
		}

		internal static A.Logger I(string format, params object[] args)
		{
			return Info(format, args);
		}

		internal static A.Logger LogInfo(string format, params object[] args)
		{
			return Info(format, args);
		}

		internal static A.Logger Verb(string format, params object[] args)
		{
			return Trace(format, args);
		}

		internal static A.Logger Verbose(string format, params object[] args)
		{
			return Trace(format, args);
		}

		internal static A.Logger W(string format, params object[] args)
		{
			return Warning(format, args);
		}

		internal static A.Logger Warn(string format, params object[] args)
		{
			return Warning(format, args);
		}

		internal static A.Logger Warn(Exception exception)
		{
			return Warning(exception);
		}

		internal static A.Logger LogWarning(string format, params object[] args)
		{
			return Warning(format, args);
		}

		internal static A.Logger LogWarning(Exception exception)
		{
			return Warning(exception);
		}

		internal static A.Logger LogError(string format, params object[] args)
		{
			return Error(format, args);
		}

		internal static A.Logger Exception(string format, params object[] args)
		{
			return Error(format, args);
		}

		internal static A.Logger Exception(Exception exception)
		{
			return Error(exception);
		}

		internal static A.Logger Failure(string format, params object[] args)
		{
			return Error(format, args);
		}

		internal static A.Logger Fatal(string format, params object[] args)
		{
			return Critical(format, args);
		}

		internal static A.Logger Fatal(Exception exception)
		{
			return Critical(exception);
		}
	}
}
