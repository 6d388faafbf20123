using System;

namespace A
{
	/// <summary>
	/// The logger under the name that the copies of Pelvedor activities and data helpers in A/ and
	/// Pelvedor/ give it. Their originals show, call by call: C is Warning and CategoryTrace, NU is
	/// Debug and CategoryInfo, H is Error and CategoryDebug, IU is Info and UU is Trace.
	/// Each call writes through <see cref="Logger"/> and hands back the one ZWI that stands for it.
	/// </summary>
	internal sealed class ZWI
	{
		private static readonly ZWI written = new ZWI();

		private ZWI()
		{
		}

		internal static ZWI C(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static ZWI C(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static ZWI C(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static ZWI NU(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static ZWI NU(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static ZWI NU(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static ZWI H(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static ZWI H(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static ZWI H(string category, string format, params object[] args)
		{
			Logger.CategoryDebug(category, format, args);
			return written;
		}

		internal static ZWI IU(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static ZWI UU(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static ZWI UU(Exception exception)
		{
			Logger.Trace(exception);
			return written;
		}
	}
}
