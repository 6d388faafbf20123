using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/DrawingDataProvider and its neighbours give it. R, FC and W
	/// take a category as well, as Warning/CategoryTrace, Debug/CategoryInfo and Error/CategoryDebug do
	/// under the other names of this logger; W logs the caught exceptions (Error), R the warning after
	/// them. BC, the most used name without a category, is Info and CC is Trace.
	/// Each call writes through <see cref="Logger"/> and hands back the one PJB that stands for it.
	/// </summary>
	internal sealed class PJB
	{
		private static readonly PJB written = new PJB();

		private PJB()
		{
		}

		internal static PJB R(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static PJB R(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static PJB R(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static PJB FC(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static PJB FC(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static PJB FC(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static PJB W(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static PJB W(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static PJB W(string category, string format, params object[] args)
		{
			Logger.CategoryDebug(category, format, args);
			return written;
		}

		internal static PJB BC(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static PJB BC(Exception exception)
		{
			Logger.Info(exception);
			return written;
		}

		internal static PJB CC(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}
	}
}
