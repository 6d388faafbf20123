using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/StringExtensions gives it: J is Error, as in the framework's own
	/// RemoveDiacritics (CoreStringExtensions), which logs a failed normalisation as an error.
	/// </summary>
	internal static class ZYR
	{
		internal static void J(Exception exception)
		{
			Logger.Error(exception);
		}
	}
}
