using System.Linq;
using Android.Content;
using Android.Text;
using Pelvedor.IoC;

namespace Pelvedor.Services
{
	/// <summary>
	/// Shares through the system's send screen from the current activity: Share lets the user pick the app, the
	/// Facebook and Twitter forms name that app, and the mail form sends the html as a message. An image is
	/// shared by its address, on its own line after the text.
	/// </summary>
	[IoC.ServiceRegistration(typeof(IShareService), RegistrationType.Singleton)]
	class ShareService : IShareService
	{
		public void Share(string shareText, string imageUrl, string link)
		{
			Send(Intent.CreateChooser(TextIntent(shareText, imageUrl, link), null));
		}

		public void ShareWithFacebook(string shareText, string imageUrl, string link)
		{
			Send(TextIntent(shareText, imageUrl, link).SetPackage("com.facebook.katana"));
		}

		public void ShareWithTwitter(string text, string imageUrl)
		{
			Send(TextIntent(text, imageUrl, null).SetPackage("com.twitter.android"));
		}

		public void ShareWithEmail(string subject, string html, string imageUrl)
		{
			Intent intent = TextIntent(Html.FromHtml(html ?? string.Empty).ToString(), imageUrl, null).SetType("message/rfc822");
			intent.PutExtra(Intent.ExtraSubject, subject);
			intent.PutExtra(Intent.ExtraHtmlText, html);
			Send(intent);
		}

		static Intent TextIntent(string text, string imageUrl, string link)
		{
			Intent intent = new Intent(Intent.ActionSend).SetType("text/plain");
			intent.PutExtra(Intent.ExtraText, string.Join("\n", new[] { text, imageUrl, link }.Where(part => !string.IsNullOrEmpty(part))));
			return intent;
		}

		static void Send(Intent intent)
		{
			Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
		}
	}
}
