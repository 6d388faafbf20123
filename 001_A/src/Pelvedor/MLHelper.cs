/*
 * Reads the mail widget's subject, recipient and body from the item's settings, trimmed. A null
 * item gives an empty string.
 */
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Helper class for the MailList widget
	/// </summary>
	static class MLHelper
	{
		internal static string GetSubject (this ApplicationItem applicationItem)
		{
			if (applicationItem == null)
				return string.Empty;

			return applicationItem["EmailOnderwerp"].DBString().Trim();
		}

		internal static string GetRecipient (this ApplicationItem applicationItem)
		{
			if (applicationItem == null)
				return string.Empty;

			return applicationItem["EmailVersturenAan"].DBString().Trim();
		}

		internal static string GetBody (this ApplicationItem applicationItem)
		{
			if (applicationItem == null)
				return string.Empty;

			return applicationItem["EmailBericht"].DBString().Trim();
		}
	}
}
