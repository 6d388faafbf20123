namespace A
{
	using System;

	/// <summary>
	/// The framework's spellings (Pelvedor.Logger) for callers in A/ and TALRITEC, which find this class
	/// by its name: Log is Info, LogWarning is Warning.
	/// </summary>
	internal partial class Logger
	{
		internal static Logger Log(string format, params object[] args)
		{
			return Info(format, args);
		}

		internal static Logger Log(Exception exception)
		{
			return Info(exception);
		}

		internal static Logger LogWarning(string format, params object[] args)
		{
			return Warning(format, args);
		}
	}
}
