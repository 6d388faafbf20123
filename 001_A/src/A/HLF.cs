/*
 * Shows a fixed message screen. OnCreate sets the layout, and OnViewCreated colors the container
 * and the message text from the theme, then fills the text from IZT.U.
 */
namespace A
{
  using System;
  using Android.Animation;
  using Android.App;
  using Android.Content;
  using Android.Graphics;
  using Android.Graphics.Drawables;
  using Android.OS;
  using Android.Preferences;
  using Android.Runtime;
  using Android.Text;
  using Android.Util;
  using Android.Views;
  using Android.Views.InputMethods;
  using Android.Webkit;
  using Android.Widget;
  using Pelvedor;
  using Java.Text;
  using Java.Util;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;

  [QEF("Placeholder")]
  class HLF : IP
  {
    public HLF(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    public HLF() : base()
    {
    }

    public override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      SetContentView(2130903144);
    }

    public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);

      // Each looked-up view is wrapped in using, so its wrapper is disposed right after styling,
      // while the view itself stays in the layout.
      using (RelativeLayout container = FindView<RelativeLayout>(2131427568))
      {
        container.SetBackgroundColor(Theme.Colors[XVA.G(112051)]);
      }

      using (TextView messageView = FindView<TextView>(2131427545))
      {
        messageView.SetTextColor(Theme.BodyColor);
        messageView.SetBackgroundColor(Theme.Colors[XVA.G(124553)]);
        messageView.SetNormalText(IZT.U[XVA.G(202199)], false);
      }
    }
  }
}
