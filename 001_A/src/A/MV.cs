using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/RQW (a copy of Pelvedor/Services/ApplicationDeploymentService)
	/// gives it. The original shows, call by call: C is Warning and CategoryTrace, G is Debug and
	/// CategoryInfo, X is Error, IE is Info, Y is Trace and EE is Critical.
	/// Each call writes through <see cref="Logger"/> and hands back the one MV that stands for it.
	/// </summary>
	internal sealed class MV
	{
		private static readonly MV written = new MV();

		private MV()
		{
		}

		internal static MV C(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static MV C(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static MV C(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static MV G(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static MV G(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static MV G(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static MV X(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static MV X(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static MV IE(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static MV Y(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static MV EE(string format, params object[] args)
		{
			Logger.Critical(format, args);
			return written;
		}
	}
}
