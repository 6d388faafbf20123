using System;

namespace Pelvedor
{
	/// <summary>
	/// The app's log under the name some screens use; each call goes to System.Log at the level of
	/// the same meaning (Verbose is Log's Trace level, Write its Info level).
	/// </summary>
	internal static class AppLog
	{
		internal static void Error(Exception ex)
		{
			Log.Error(ex);
		}

		internal static void Error(string format, params object[] args)
		{
			Log.Error(format, args);
		}

		internal static void Warn(string format, params object[] args)
		{
			Log.Warning(format, args);
		}

		internal static void Info(string format, params object[] args)
		{
			Log.Info(format, args);
		}

		internal static void Verbose(string format, params object[] args)
		{
			Log.Trace(format, args);
		}

		internal static void Write(string format, params object[] args)
		{
			Log.Info(format, args);
		}
	}
}
