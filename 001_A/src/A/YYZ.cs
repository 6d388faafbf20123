using System;

namespace A
{
	/// <summary>
	/// The log under the name that copies of the framework in this folder (TimeoutWebClient, RuleSet) give
	/// <see cref="Logger"/>: Z with a text and arguments writes an error (a failed download, a rule set that reports an error).
	/// </summary>
	internal static class YYZ
	{
		internal static Logger Z(string format, params object[] args)
		{
			return Logger.Error(format, args);
		}
	}
}
