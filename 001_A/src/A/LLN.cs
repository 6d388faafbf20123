using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/SCF (a later copy of Pelvedor.Cache) and its neighbours give it.
	/// Where SCF logs at the places Cache does, the names match its levels: N is Trace (with a category
	/// first, CategoryTrace, as the cache's "Cache {0}: {1}" line in the constructor), O is Info (with a
	/// category, CategoryInfo, as the disk-full IOException of the disk write) and G is Error (the catch
	/// blocks of the constructor and of the disk write). The two names the framework copy does not show
	/// take the levels left: I is Debug (the image url, the offline skip) and V is Warning (the invalid
	/// request). Each call writes through <see cref="Logger"/> and hands back the one LLN that stands for it.
	/// </summary>
	internal sealed class LLN
	{
		private static readonly LLN written = new LLN();

		private LLN()
		{
		}

		internal static LLN N(string format, params object[] args)
		{
			Logger.Trace(format, args);
			return written;
		}

		internal static LLN N(Exception exception)
		{
			Logger.Trace(exception);
			return written;
		}

		internal static LLN N(string category, string format, params object[] args)
		{
			Logger.CategoryTrace(category, format, args);
			return written;
		}

		internal static LLN O(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static LLN O(Exception exception)
		{
			Logger.Info(exception);
			return written;
		}

		internal static LLN O(string category, string format, params object[] args)
		{
			Logger.CategoryInfo(category, format, args);
			return written;
		}

		internal static LLN G(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static LLN G(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}

		internal static LLN I(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static LLN V(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}
	}
}
