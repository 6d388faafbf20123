/*
 * Binds one list row to its views. The constructor looks up the title, description,
 * additional-information, date and image views in the row layout, and tells the image view to show
 * its default image. ApplyTheme then colours and styles those views from Style. The Set methods
 * push an item's text and image URL into them. Cleanup, also reached through Dispose, destroys the
 * image view, clears the view references and the tag, and then runs the base cleanup.
 */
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
  using global::Android.Graphics;
  using Pelvedor.Droid;
  using ZXing.Common;

  internal sealed class GNL<TItem>: DWViewHolder<TItem>, System.IDisposable {
    public GNL(IntPtr handle , JniHandleOwnership ownership): base(handle, ownership) {}

    public GNL(Style style): base(style) {}

    public GNL(BaseView view, Style style) : base(view, style) {
      Title = view.FindView<TextView>(Resource.Id.text1);
      Description = view.FindView<TextView>(Resource.Id.TextViewLongDescription);
      AdditionalInformation = view.FindView<TextView>(Resource.Id.textViewAdditionalInformation_7f0c010b);

      ImageView = view.FindView<DWImageView>(Resource.Id.icon);
      Date = view.FindView<TextView>(Resource.Id.textViewDate_7f0c015d);

      ImageView.ShowDefaultImage = true;
    }

    public TextView Title {get; private set;}

    public TextView Description {get; private set;}

    public TextView Date {get; private set;}

    public TextView AdditionalInformation {get; private set;}

    public DWImageView ImageView {get; private set;}

    public override BaseView View {get; set;}

    public override TItem DataObject {get; set;}

    public override object Tag {get; set;}

    public override void Cleanup() {
      YK.V(OJK.N(71838));

      // The null check lets Cleanup run a second time, for example Dispose after an explicit
      // Cleanup, because ImageView is already null by then.
      if (ImageView != null) {
        ImageView.Destroy();
      }

      ImageView = null;
      Title = null;
      Description = null;
      AdditionalInformation = null;

      Tag = null;
      // The base cleanup runs only after this row's own references are released.
      base.Cleanup();
    }

    public override void ApplyTheme() {
      // Builds state and colour pairs for the title. The two style-coloured pairs are added only
      // when the style has that colour. The pair keyed 0, which uses Theme.TitleColor, is always
      // appended last.
      var states = new List<KeyValuePair<int, int>>();
      if (this.Style.HasColor(OJK.N(16231), true)) {
        states.Add(new KeyValuePair<int, int>(16842913, (int)this.Style.Colors[OJK.N(16231)]));
        states.Add(new KeyValuePair<int, int>(16842919, (int)this.Style.Colors[OJK.N(16231)]));
      }

      states.Add(new KeyValuePair<int, int>(0, (int)Theme.TitleColor));
      Title.SetTextColor(ColorUtil.CreateColorStateList(states.ToArray()));
      Title.SetFont(this.Style, "");

      Description.SetTextColor(this.Style.BodyColor);
      Description.SetFont(this.Style, "");

      Description.SetTextColor(this.Style.BodyColor);
      Description.SetFont(this.Style, "");

      AdditionalInformation.SetTextColor(Color.Black);
      AdditionalInformation.SetFont(this.Style, "");

      // Hidden but still taking space until SetAdditionInfo sets text, which then switches between Visible and
      // Gone.
      this.AdditionalInformation.Visibility = ViewStates.Invisible;

      Date.SetTextColor(this.Style.SubscriptColor);
      Date.SetFont(this.Style, "");

      // The border uses the body colour scaled by an alpha factor of 0.2, with a 2 px stroke and 7
      // px of inner padding.
      ApplyImageBorder(ColorUtil.FromAlpha(this.Style.BodyColor, 0.2f), 2, 7);
    }

    public override void SetTitle(string text) {
      var textView = Title.SetNormalText(text, true);
    }

    public override void SetSubTitle(string text) {
      var textView = Description.SetNormalText(text, true);
    }

    public override void SetImage(string url) {
      this.ImageView.ImageUrl = url;
    }

    /// <summary>
    /// Empty or null text collapses the view to Gone, so it takes no space. For example, passing ""
    /// hides it, while passing "Sale" makes it Visible.
    /// </summary>
    public void SetAdditionInfo(string text) {
      var textView = AdditionalInformation.SetNormalText(text,false);
      AdditionalInformation.Visibility = !string.IsNullOrEmpty(text) ? ViewStates.Visible : ViewStates.Gone;
    }


    /// <summary>
    /// Gives the image view a white GradientDrawable with a coloured stroke, sized to the view's
    /// current drawing rectangle.
    /// </summary>
    void ApplyImageBorder(Color color, int strokeWidth = 1, int padding = 0) {
      // Skips framing when IsDestroyed is true.
      if (ImageView.IsDestroyed()) {
        return;
      }
      Rect bounds = new global::Android.Graphics.Rect();

      ImageView.GetDrawingRect(bounds);
      var drawable = new global::Android.Graphics.Drawables.GradientDrawable();
      drawable.SetColor(Color.White.ToArgb());
      drawable.SetSize(bounds.Width(), bounds.Height());
      drawable.SetStroke(strokeWidth, color);

      // Padding is applied only when it is positive, so a padding of 0 leaves the view's existing
      // padding alone. A positive value insets the image so the stroked background shows around
      // it.
      if (padding > 0) {
        ImageView.SetPadding(padding, padding, padding, padding);
      }
      ImageView.SetBackgroundDrawable(drawable);
      // Invalidate asks for a redraw so the new background appears.
      ImageView.Invalidate();
    }

    /// <summary>
    /// Disposing and cleaning up are the same operation here.
    /// </summary>
    public void Dispose() {
      Cleanup();
    }
  }
}
