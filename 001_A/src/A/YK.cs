using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/KXL (the copy of RuntimeBase) and A/IPN (the copy of
	/// ApplicationDeploymentService) give it. The originals show which Logger method each name stands
	/// for, call by call: U is Warning and CategoryTrace, H is Debug and CategoryInfo, G is Error and
	/// CategoryDebug, QL is Info, V is Trace and LL is Critical.
	/// Each call writes through <see cref="Logger"/> and hands back the one YK that stands for it.
	/// </summary>
	internal sealed class YK
	{
		private static readonly YK written = new YK();

		private YK()
		{
		}

		internal static YK U(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static YK U(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static YK U(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static YK H(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static YK H(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static YK H(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static YK G(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static YK G(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static YK G(string category, string format, params object[] args)
		{
			Logger.CategoryDebug(category, format, args);
			return written;
		}

		internal static YK QL(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static YK QL(Exception exception)
		{
			Logger.Info(exception);
			return written;
		}

		internal static YK V(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static YK V(Exception exception)
		{
			Logger.Trace(exception);
			return written;
		}

		internal static YK LL(string format, params object[] args)
		{
			Logger.Critical(format, args);
			return written;
		}
	}
}
