using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/XKA.D (a copy of Pelvedor/Services/ApplicationDeploymentService)
	/// gives it. The original shows, call by call: R is Warning and CategoryTrace, PJ is Debug and
	/// CategoryInfo, X is Error, AJ is Info, JJ is Trace and NJ is Critical.
	/// Each call writes through <see cref="Logger"/> and hands back the one WDA that stands for it.
	/// </summary>
	internal sealed class WDA
	{
		private static readonly WDA written = new WDA();

		private WDA()
		{
		}

		internal static WDA R(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static WDA R(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static WDA R(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static WDA PJ(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static WDA PJ(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static WDA PJ(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static WDA X(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static WDA X(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static WDA AJ(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static WDA JJ(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static WDA NJ(string format, params object[] args)
		{
			Logger.Critical(format, args);
			return written;
		}
	}
}
