/*
 * Returns an item's parsed, trimmed phone number, or an empty string when the item is null or
 * parsing fails.
 */
using MitaDex;

namespace Pelvedor
{

	static class BELHelper
	{
		internal static string GetPhoneNumber(ApplicationItem applicationItem)
		{
			if (applicationItem == null)
				return string.Empty;

			if (Validation.TryParsePhoneNumber(Global.DBString(applicationItem["telefoonnummer"]), out string phone))
			{
				return phone.Trim();
			}

			return string.Empty;
		}
	}
}
