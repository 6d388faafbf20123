/*
 * Reads three fields from an ApplicationItem by fixed keys, converts each with
 * MitaDex.Global.DBString and trims it. A null item yields an empty string.
 */
using System;

namespace A
{
	internal static class LVL
	{
		internal static string Q(Pelvedor.ApplicationItem gpl)
		{
			if (gpl == null)
			{
				return string.Empty;
			}
			return global::MitaDex.Global.DBString(gpl[OJK.N(60293)]).Trim();
		}

		internal static string N(Pelvedor.ApplicationItem gpl)
		{
			if (gpl == null)
			{
				return string.Empty;
			}
			return global::MitaDex.Global.DBString(gpl[OJK.N(177603)]).Trim();
		}

		internal static string T(Pelvedor.ApplicationItem gpl)
		{
			if (gpl == null)
			{
				return string.Empty;
			}
			return global::MitaDex.Global.DBString(gpl[OJK.N(60322)]).Trim();
		}
	}
}
