using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;

namespace Pelvedor
{
	/// <summary>
	/// Sign-in through an outside provider (Facebook, Twitter, Google+): shows the sign-in page
	/// given in the "url" extra. When the page sends the browser on to an address that carries
	/// the account ("userId=..."; "unknownuser" for a social account not linked to a user), the
	/// activity returns Ok with that "userId" extra; going back cancels.
	/// </summary>
	[Activity]
	class DesignerOAuthLoginActivity : Activity
	{
		private WebView webView;

		public DesignerOAuthLoginActivity()
		{
		}

		public DesignerOAuthLoginActivity(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			webView = new WebView(this);
			webView.SetWebViewClient(new SignInClient(this));
			SetContentView(webView);
			SetResult(Result.Canceled);
			webView.LoadUrl(Intent.GetStringExtra("url"));
		}

		/// <summary>
		/// The "userId" query value of the address, or null when it has none.
		/// </summary>
		private static string UserIdOf(string url)
		{
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
				return null;
			foreach (var part in uri.Query.TrimStart('?').Split('&'))
			{
				var pair = part.Split(new[] { '=' }, 2);
				if (pair.Length == 2 && pair[0].Equals("userId", StringComparison.OrdinalIgnoreCase) && pair[1].Length > 0)
					return Uri.UnescapeDataString(pair[1]);
			}
			return null;
		}

		private bool Complete(string url)
		{
			var userId = UserIdOf(url);
			if (userId == null)
				return false;
			var data = new Intent();
			data.PutExtra("userId", userId);
			SetResult(Result.Ok, data);
			Finish();
			return true;
		}

		private class SignInClient : WebViewClient
		{
			private readonly DesignerOAuthLoginActivity owner;

			public SignInClient(DesignerOAuthLoginActivity owner)
			{
				this.owner = owner;
			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				return owner.Complete(url);
			}

			public override void OnPageStarted(WebView view, string url, global::Android.Graphics.Bitmap favicon)
			{
				owner.Complete(url);
			}
		}
	}
}
