using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/OCD (a copy of Pelvedor.BaseDataSource), the Facebook request and
	/// their neighbours give it. Where OCD logs at the places BaseDataSource does, the names match its
	/// levels: VD is Info ("Request failed, continue..."), W is Trace ("Request failed: {0}") and C is
	/// Error ("Error deserializing DataSource DataObject"). The two names the framework copy does not
	/// show take the levels left: H is Debug (the dumped order, the daemon's start and stop) and O is
	/// Warning. Each call writes through <see cref="Logger"/> and hands back the one IU that stands for it.
	/// </summary>
	internal sealed class IU
	{
		private static readonly IU written = new IU();

		private IU()
		{
		}

		internal static IU VD(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static IU W(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static IU C(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static IU C(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static IU H(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static IU H(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static IU O(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static IU O(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}
	}
}
