using System;

namespace A
{
	/// <summary>
	/// The log under the name that copies of the framework in this folder give <see cref="Logger"/> (as CZ
	/// does for another copy): G writes an error (a failed window, a broken argument), U a warning (data that
	/// does not match), QL a note (the environment switched), V a trace (the service addresses, rows read), H with a category a note under that category (as the framework's
	/// InfoWithCategory at the same places of MitaDexManager) and without one a debug line. Each returns the log so that calls can be chained.
	/// </summary>
	internal sealed partial class YK
	{
		private static readonly YK written = new YK();

		private YK()
		{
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

		internal static YK QL(string format, params object[] args)
		{
			Logger.Info(format, args);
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

		internal static YK H(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}
	}
}
