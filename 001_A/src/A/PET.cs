using System;

namespace A
{
	/// <summary>
	/// The logger under the name that Pelvedor/ImageCache.2.cs (a copy of Pelvedor/Cache.cs) gives it.
	/// The original shows, call by call: O is Warning and CategoryTrace, GJ is Debug and CategoryInfo,
	/// V is Error and CategoryDebug; of the three names without a category, TJ (the most used) is
	/// Info, JJ is Trace and UJ (one call) is Critical.
	/// Each call writes through <see cref="Logger"/> and hands back the one PET that stands for it.
	/// </summary>
	internal sealed class PET
	{
		private static readonly PET written = new PET();

		private PET()
		{
		}

		internal static PET O(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static PET O(Exception exception)
		{
			Logger.Warning(exception);
			return written;
		}

		internal static PET O(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static PET GJ(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static PET GJ(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static PET GJ(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static PET V(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static PET V(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static PET V(string category, string format, params object[] args)
		{
			Logger.CategoryDebug(category, format, args);
			return written;
		}

		internal static PET TJ(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static PET JJ(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static PET JJ(Exception exception)
		{
			Logger.Trace(exception);
			return written;
		}

		internal static PET UJ(string format, params object[] args)
		{
			Logger.Critical(format, args);
			return written;
		}
	}
}
