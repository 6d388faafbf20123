using Android.Content;
using Pelvedor.Helpers;

namespace A
{
	/// <summary>
	/// The intents of <see cref="IntentHelper"/> under the names that copies of the framework in this folder call them by,
	/// as their arguments show: T a link (CreateURLIntent), I address, zip code and city (CreateLocationIntent), Q latitude
	/// and longitude (CreateRouteLocationIntent) or the mail arguments (CreateMailIntent), N a text and a chooser
	/// title (CreateShareIntent), J the same with a url and a fallback (CreateShareImageIntent).
	/// </summary>
	internal static class FYN
	{
		internal static Intent T(string url)
		{
			return IntentHelper.CreateURLIntent(url);
		}

		internal static Intent I(string address, string zipcode, string city)
		{
			return IntentHelper.CreateLocationIntent(address, zipcode, city);
		}

		internal static Intent Q(string latitude, string longitude)
		{
			return IntentHelper.CreateRouteLocationIntent(latitude, longitude);
		}

		internal static Intent Q(string recipient, string subject, string body, string chooserText, string bcc = null, Android.Net.Uri externalfile = null)
		{
			return IntentHelper.CreateMailIntent(recipient, subject, body, chooserText, bcc, externalfile);
		}

		internal static Intent Q(string recipient, string subject, Android.Text.ISpanned body, string chooserText)
		{
			return IntentHelper.CreateMailIntent(recipient, subject, body, chooserText);
		}

		internal static Intent N(string message, string chooserText = null)
		{
			return IntentHelper.CreateShareIntent(message, chooserText);
		}

		internal static Intent J(string message, string chooserText, string url, string fallback = null)
		{
			return IntentHelper.CreateShareImageIntent(message, chooserText, url, fallback);
		}
	}
}
