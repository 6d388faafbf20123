/*
 * Loads HTML held under a key of this object into a web view and adds one action bar button wired
 * to YBI. CBI configures wvContent first, then VBI calls ShowContent to load the page.
 */
using System;
using Android.Runtime;
using Android.Views;
using Pelvedor;

namespace A
{
  [Pelvedor.UI.AMLayout(Resource.Layout.widget_cfFinishController_7f030027)]
  [Pelvedor.UI.AMRootID(Resource.Id.RootContainer)]
  sealed class YKU : VK
  {
    private DWWebView webView;

    public YKU(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }

    public YKU()
    {
    }

    /// <summary>
    /// CBI and ShowContent use this without a null check, so it must be assigned before either
    /// runs.
    /// </summary>
    [Pelvedor.UI.AMLayoutID(Resource.Id.wvContent)]
    protected DWWebView wvContent
    {
      get
      {
        return this.webView;
      }
      set
      {
        this.webView = value;
      }
    }
    
    protected override void CBI()
    {
      base.CBI();
      this.wvContent.MimeType = WEB.U(82856);
      this.wvContent.Settings.LoadWithOverviewMode = false;
      this.wvContent.Settings.UseWideViewPort = false;
    }

    protected override void VBI()
    {
      base.VBI();
      this.ShowContent();
    }

    private void ShowContent()
    {
      this.wvContent.LoadHtml(this.WebContent, false);
      Pelvedor.Controls.ActionBar.AMActionBar amActionBar = this.AMActionBar;
      // Without an action bar the page still loads, but no button is added.
      if (amActionBar == null)
        return;
      amActionBar.AddButton(L.S[WEB.U(173415)], new Action(this.YBI));
    }

    internal string Caption
    {
      get
      {
        return this[WEB.U(167748)];
      }
    }

    internal string WebContent
    {
      get
      {
        return this[WEB.U(167775)];
      }
    }
  }
}
