using System;

namespace A
{
	/// <summary>
	/// <see cref="Log"/> under the names that copies of the framework in this folder call it by (the files whose hidden
	/// strings are MGB's; levels read off the framework's LocalWebServer, ZipUtils and PelvedorUsageService, of which
	/// REC, KEC and SignaturePopup are copies): D is Error, X Warning (with a category TraceWithCategory), CQ Info, ZQ
	/// Debug (with a category InfoWithCategory).
	/// </summary>
	internal static class ERC
	{
		internal static Log D(string fmt, params object[] args)
		{
			return Log.Error(fmt, args);
		}

		internal static Log X(string fmt, params object[] args)
		{
			return Log.Warning(fmt, args);
		}

		internal static Log X(string category, string fmt, params object[] args)
		{
			return Log.TraceWithCategory(category, fmt, args);
		}

		internal static Log CQ(string fmt, params object[] args)
		{
			return Log.Info(fmt, args);
		}

		internal static Log ZQ(string fmt, params object[] args)
		{
			return Log.Debug(fmt, args);
		}

		internal static Log ZQ(string category, string fmt, params object[] args)
		{
			return Log.InfoWithCategory(category, fmt, args);
		}
	}
}
