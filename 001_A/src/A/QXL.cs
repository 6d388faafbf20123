using System;

namespace A
{
	/// <summary>
	/// The logger under the name that Pelvedor/Caching/DownloadCache.cs (a copy of Pelvedor/Cache.cs)
	/// gives it. The original shows, call by call: Z is Warning and CategoryTrace, HE is Debug and
	/// CategoryInfo, G is Error and CategoryDebug; LE is Info (A/BQE logs the unlock check with it
	/// where A/FZN uses Info) and EE is Trace.
	/// Each call writes through <see cref="Logger"/> and hands back the one QXL that stands for it.
	/// </summary>
	internal sealed class QXL
	{
		private static readonly QXL written = new QXL();

		private QXL()
		{
		}

		internal static QXL Z(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static QXL Z(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static QXL Z(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static QXL HE(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static QXL HE(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static QXL HE(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static QXL G(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static QXL G(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static QXL G(string category, string format, params object[] args)
		{
			Logger.CategoryDebug(category, format, args);
			return written;
		}

		internal static QXL LE(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static QXL EE(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}
	}
}
