using System;

namespace A
{
	/// <summary>
	/// Each method returns the trimmed text of one key of gpl, or empty for a null gpl.
	/// </summary>
	internal static class LVL
	{
		internal static string Q(GPL gpl)
		{
			if (gpl == null)
			{
				return string.Empty;
			}
			return BN.aeo(gpl[OJK.N(60293)]).Trim();
		}

		internal static string N(GPL gpl)
		{
			if (gpl == null)
			{
				return string.Empty;
			}
			return BN.aeo(gpl[OJK.N(177603)]).Trim();
		}

		internal static string T(GPL gpl)
		{
			if (gpl == null)
			{
				return string.Empty;
			}
			return BN.aeo(gpl[OJK.N(60322)]).Trim();
		}
	}
}
