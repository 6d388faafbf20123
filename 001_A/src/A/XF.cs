using System;

namespace A
{
	/// <summary>
	/// The logger under the name that XET (A/XET.cs, a copy of Pelvedor.Core.CWI) gives it; the original calls
	/// show the levels: V is Debug (ZWI.NU there), O is Warning (ZWI.C), Q with an exception is Error (ZWI.H).
	/// Each call writes through <see cref="Logger"/> and hands back the one XF that stands for it.
	/// </summary>
	internal sealed class XF
	{
		private static readonly XF written = new XF();

		private XF()
		{
		}

		internal static XF V(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static XF O(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static XF Q(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}
	}
}
