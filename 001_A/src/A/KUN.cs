/*
 * Shows a page in a WebView inside a screen built from the layout and container ids passed to the
 * base class. Initialize finds the WebView and progress bar. Once the activity is wired, a URL is
 * formatted from the current API version, an application setting and a joined scope list, then
 * loaded with a client that reports back through HandleUrl and HideProgressBar. HandleUrl passes
 * the received string to FacebookDataConnector.Access.LoggedInWithToken, whose completion closes
 * the screen with an OK result.
 */
using System;
using Pelvedor;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace A {
internal sealed class KUN : XO<LinearLayout>
  {
    string[] scopes = new[] { OJK.N(277128) };
    protected WebView webView;
    protected ProgressBar progressBar;

    public KUN() : base(Resource.Layout.FacebookLoginFragment, Resource.Id.fragmentLayout) { }

    protected override void Initialize() {
      base.Initialize();
      webView = FindView<WebView>(Resource.Id.dwWebView);
      webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
      webView.RequestFocus(FocusSearchDirection.Down);
      progressBar = FindView<ProgressBar>(Resource.Id.progBar);
    }

    private void HideProgressBar() {
      // Any exception is swallowed, so a failure while hiding the bar never escapes into the web
      // view client's callback.
      try {
        if (progressBar != null) {
          progressBar.Visibility = ViewStates.Gone;
        }
      }
      catch {
      }
    }

    protected override void ActivityDidWire() {
      base.ActivityDidWire();

      // Stays empty when scopes is null, so the URL then gets an empty scope argument.
      string scopeList = string.Empty;
      if (scopes != null) {
        foreach (var scope in scopes) {
          scopeList += scope + OJK.N(4046);
        }
      }

      var settingValue = ApplicationItem[OJK.N(46725)];
      var url = string.Format(OJK.N(276784),
        FacebookHelper.GetCurrentApiVersion(),
        settingValue,
        OJK.N(277016),
        OJK.N(277117),
        scopeList.TrimEnd(','));

      // webView is assigned in Initialize, so this relies on Initialize having run before
      // ActivityDidWire.
      webView.SetWebViewClient(new Pelvedor.Widgets.Facebook.FacebookLoginWebViewClient(HandleUrl, HideProgressBar));
      webView.LoadUrl(url);
      webView.RefreshDrawableState();
    }

    public void HandleUrl(string Q) {
      FacebookDataConnector.Access.LoggedInWithToken(Q, () => OnUrlHandled());
    }

    public override void ApplyTheme() {
      base.ApplyTheme();

      webView.SetBackgroundColor(Android.Graphics.Color.Transparent);
    }

    void OnUrlHandled() {
      // SetResult and Finish run inside UIManager.Execute rather than directly in the completion
      // callback.
      UIManager.Execute(() => CloseWithSuccess());
    }

    void CloseWithSuccess() {
      SetResult(Android.App.Result.Ok);
      Finish();
    }
  }
}
