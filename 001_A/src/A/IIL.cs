using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/PTF (the download cache) and its neighbours give it. Each name
	/// stands for the Logger methods that share it: D is Error ("Failed to start Task", the catch
	/// blocks), Z is Warning ("... but no caching is use"), C is Debug ("Cache:", "Found local file")
	/// and, with a category first (the calls that hand it a category, a text and an argument array),
	/// CategoryInfo, as in the logger's other copies. R is Info and G Trace ("Aborting download because
	/// device is offline"). Each call writes through <see cref="Logger"/> and hands back the one IIL
	/// that stands for it.
	/// </summary>
	internal sealed class IIL
	{
		private static readonly IIL written = new IIL();

		private IIL()
		{
		}

		internal static IIL D(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static IIL D(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static IIL Z(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static IIL Z(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static IIL C(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static IIL C(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static IIL C(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static IIL R(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static IIL G(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}
	}
}
