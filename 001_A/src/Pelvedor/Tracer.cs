using System;

namespace Pelvedor
{
	/// <summary>
	/// Tracing of the data services into the app log (System.Log): each method writes at the
	/// level its name gives; the category forms write under that category. Write and Begin trace a
	/// named value or the start of an operation with its arguments.
	/// </summary>
	internal class Tracer
	{
		protected Tracer()
		{
		}

		internal static void Write(string name, object value = null)
		{
			Log.Trace("{0}: {1}", name, value);
		}

		internal static void Begin(string operation, params object[] args)
		{
			Log.Trace("Begin {0}({1})", operation, string.Join(", ", args ?? new object[0]));
		}

		internal static void Trace(string format, params object[] args)
		{
			Log.Trace(format, args);
		}

		internal static void Verbose(string format, params object[] args)
		{
			Log.Trace(format, args);
		}

		internal static void Debug(string format, params object[] args)
		{
			Log.Debug(format, args);
		}

		internal static void Info(string format, params object[] args)
		{
			Log.Info(format, args);
		}

		internal static void Warning(string format, params object[] args)
		{
			Log.Warning(format, args);
		}

		internal static void Warning(string category, string format, params object[] args)
		{
			Log.Warning("[" + category + "] " + format, args);
		}

		internal static void Error(string format, params object[] args)
		{
			Log.Error(format, args);
		}

		internal static void Error(Exception exception)
		{
			Log.Error(exception);
		}
	}
}
