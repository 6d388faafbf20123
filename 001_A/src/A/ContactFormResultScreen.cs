/*
 * Displays a page in a web view and offers a Back button. VK prepares the view for HTML, with
 * overview mode and wide viewport turned off; CG then calls ShowContent, which loads the address
 * read from the urlModel key and adds the button.
 */
using System;

using Android.OS;
using Android.Runtime;

using Pelvedor;
using Pelvedor.Controls.ActionBar;

using Newtonsoft.Json.Linq;

using Object = Java.Lang.Object;

namespace A
{
  [ TMG(2130903077) ]
  [ KMG(2131427434) ]
  internal sealed class ContactFormResultScreen : LY
  {
    [ GMG(2131427451) ]
    protected DWWebView wvContent { get; set; }
    private YJG sourceItem;
    public ContactFormResultScreen(nint handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }
    public ContactFormResultScreen()
    {
    }
    protected override void VK()
    {
      base.VK();
      this.wvContent.YY = "text/html";
      this.wvContent.Settings.LoadWithOverviewMode = false;
      this.wvContent.Settings.UseWideViewPort = false;
    }
    protected override void CG()
    {
      base.CG();
      this.ShowContent();
    }
    private void ShowContent()
    {
      this.wvContent.YY(this.Url, false);
      AMActionBar actionBar;
      // With no action bar the page still loads, but no Back button is added.
      if ((actionBar = AMActionBar) != null)
      {
        actionBar.AddButton(MMK.T["Back"], new Action(this.IG));
      }
    }
    internal string Title
    {
      get
      {
        return this["titleModel"];
      }
    }
    internal string Url
    {
      get
      {
        return this["urlModel"];
      }
    }
  }
}
