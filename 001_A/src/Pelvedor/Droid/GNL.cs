using A;
namespace Pelvedor.Droid {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using global::Android.App;
  using global::Android.Content;
  using global::Android.OS;
  using global::Android.Runtime;
  using global::Android.Support.V4.View;
  using global::Android.Views;
  using global::Android.Widget;
  using Pelvedor.Droid.Support;
  using global::Android.Graphics;
  using Pelvedor.Droid;
  using ZXing.Common;

  /// <summary>
  /// List-row holder with a title, description, date, extra information text and a framed image.
  /// </summary>
  internal sealed class GNL<TItem>: RR<TItem>, System.IDisposable {
    public GNL(IntPtr handle , JniHandleOwnership ownership): base(handle, ownership) {}

    public GNL(Style style): base(style) {}

    public GNL(MW view, Style style) : base(view, style) {
      Title = view.FindView<TextView>(2131493114);
      Description = view.FindView<TextView>(2131493115);
      AdditionalInformation = view.FindView<TextView>(2131493131);

      ImageView = view.FindView<DWImageView>(2131493113);
      Date = view.FindView<TextView>(2131493213);

      // Shows the default image while no image URL is set.
      ImageView.ShowDefaultImage = true;
    }

    public TextView Title {get; private set;}

    public TextView Description {get; private set;}

    public TextView Date {get; private set;}

    public TextView AdditionalInformation {get; private set;}

    public DWImageView ImageView {get; private set;}

    public override MW View {get; set;}

    public override TItem DataObject {get; set;}

    public override object Tag {get; set;}

    /// <summary>
    /// Clears the image and drops the view references so the holder keeps no views after release;
    /// Dispose goes through here too.
    /// </summary>
    public override void KQN() {
      YK.V(OJK.N(71838));

      if (ImageView != null) {
        ImageView.C();
      }

      ImageView = null;
      Title = null;
      Description = null;
      AdditionalInformation = null;

      Tag = null;
      base.KQN();
    }

    public override void ApplyTheme() {
      var states = new List<KeyValuePair<int, int>>();
      // Pressed and selected states take the themed color only when that key is present; the 0
      // entry is the fallback for every other state.
      if (this.AQN.R(OJK.N(16231), true)) {
        states.Add(new KeyValuePair<int, int>(16842913, (int)this.AQN.C[OJK.N(16231)]));
        states.Add(new KeyValuePair<int, int>(16842919, (int)this.AQN.C[OJK.N(16231)]));
      }

      states.Add(new KeyValuePair<int, int>(0, (int)XM.Z));
      Title.SetTextColor(UG.Q(states.ToArray()));
      Title.T(this.AQN, "");

      Description.SetTextColor(this.AQN.BodyColor);
      Description.T(this.AQN, "");

      Description.SetTextColor(this.AQN.BodyColor);
      Description.T(this.AQN, "");

      AdditionalInformation.SetTextColor(Color.Black);
      AdditionalInformation.T(this.AQN, "");

      // Hidden but still taking space until YIN sets text, which then switches between Visible and
      // Gone.
      this.AdditionalInformation.Visibility = ViewStates.Invisible;

      Date.SetTextColor(this.AQN.SubscriptColor);
      Date.T(this.AQN, "");

      // Border is 20% of the body color, 2 px wide, with 7 px padding between frame and picture.
      ApplyImageBorder(UG.Q(this.AQN.BodyColor, 0.2f), 2, 7);
    }

    public override void FQN(string text) {
      var textView = Title.ajh(text, true);
    }

    public override void NQN(string text) {
      var textView = Description.ajh(text, true);
    }

    public override void TQN(string url) {
      this.ImageView.ImageUrl = url;
    }

    public void YIN(string text) {
      var textView = AdditionalInformation.ajh(text,false);
      AdditionalInformation.Visibility = !string.IsNullOrEmpty(text) ? ViewStates.Visible : ViewStates.Gone;
    }


    void ApplyImageBorder(Color color, int strokeWidth = 1, int padding = 0) {
      // Skips framing when aje is true.
      if (ImageView.aje()) {
        return;
      }
      Rect bounds = new global::Android.Graphics.Rect();

      ImageView.GetDrawingRect(bounds);
      var drawable = new global::Android.Graphics.Drawables.GradientDrawable();
      drawable.SetColor(Color.White.ToArgb());
      // Background is sized from the current drawing rect, so a view not yet laid out gets a 0×0
      // frame.
      drawable.SetSize(bounds.Width(), bounds.Height());
      drawable.SetStroke(strokeWidth, color);

      if (padding > 0) {
        ImageView.SetPadding(padding, padding, padding, padding);
      }
      ImageView.SetBackgroundDrawable(drawable);
      ImageView.Invalidate();
    }

    public void Dispose() {
      KQN();
    }
  }
}
