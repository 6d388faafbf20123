/*
 * Shows a DWWebView built by the base class and loads either the Html string or the URL stored in
 * the fragment's arguments bundle. The URL is written into the saved state and read back in
 * OnViewCreated, after which LoadUrl runs. _loadedUrl stops the same URL from loading again until
 * the view is destroyed.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Fragments.Generic;
using Pelvedor.Core;
using Pelvedor.Core.Interfaces;
using Java.Lang;

namespace Pelvedor.Components.Fragments
{
	internal class WebViewFragment : GenericViewFragment<DWWebView>
	{
		// Extra parameters
		internal const string URL_ARG = "url";

		internal string Url
		{
			get { return Arguments?.GetString(URL_ARG); }
			set
			{
				// Creates the bundle on the first set so the URL is kept with the fragment's
				// arguments.
				Arguments = Arguments ?? new Bundle();
				Arguments.PutString(URL_ARG, value);
			}
		}

		private string _loadedUrl;

		internal string Html { get; set; }

		public WebViewFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public WebViewFragment()
		{
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			if (savedInstanceState != null)
			{
				Url = savedInstanceState.GetString(URL_ARG).DefaultIfNullOrEmpty(Url);
			}
			LoadUrl();
		}

		public override void OnDestroyView()
		{
			_loadedUrl = null;
			base.OnDestroyView();
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutString(URL_ARG, Url);
			base.OnSaveInstanceState(outState);
		}

		private void LoadUrl()
		{
			// Html takes priority over Url and is loaded again on every call, whereas a URL is
			// loaded only when it differs from _loadedUrl.
			if (Html != null)
				WebView.LoadHtml(Html, false);
			else if (Url != null && _loadedUrl != Url)
			{
				_loadedUrl = Url;
				WebView.LoadUrl(Url);
			}
		}

		public override void OnResume()
		{
			WebView.OnResume();
			base.OnResume();
		}

		public override void OnPause()
		{
			base.OnPause();
			WebView.OnPause();
		}
		
		public DWWebView WebView
		{
			get
			{
				return View;
			}
		}
	}
}
