using System;

namespace A
{
	/// <summary>
	/// The logger under the name that another copy of the framework in this folder gives it. Each name
	/// stands for the Logger methods that share it: J is Error ("Error getting path for url", the catch
	/// blocks), H is Warning (the exceptions of services that go on), D is Debug and, with a category
	/// first (the calls that hand it a category, a text and an argument array), CategoryInfo, as in the
	/// logger's other copies. QI is Info, V Trace and II Critical. Each call writes through <see
	/// cref="Logger"/> and hands back the one CZ that stands for it.
	/// </summary>
	internal sealed class CZ
	{
		private static readonly CZ written = new CZ();

		private CZ()
		{
		}

		internal static CZ J(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static CZ J(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static CZ H(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static CZ H(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static CZ D(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static CZ D(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static CZ D(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static CZ QI(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static CZ V(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static CZ V(Exception exception)
		{
			Logger.Trace(exception);
			return written;
		}

		internal static CZ II(string format, params object[] args)
		{
			Logger.Critical(format, args);
			return written;
		}
	}
}
