/*
 * A double list item whose theme pass hides the image and forces the subtitle onto one line that
 * ends in an ellipsis when the text is too long.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A {
    internal sealed class WIB<T0> : DWDoubleListItemWithImage<T0> {

        public WIB(Style style)
            : base(style) {
        }

        public WIB(BaseView view, Style style)
            : base(view, style) {
        }

        /// <summary>
        /// These settings run after the base theme, so they take precedence over whatever it sets
        /// for the subtitle and image.
        /// </summary>
        public override void ApplyTheme() {
            base.ApplyTheme();

            this.SubTitle.Ellipsize = TextUtils.TruncateAt.End;
            this.SubTitle.SetLines(1);
            this.SubTitle.SetMaxLines(1);
            this.SubTitle.SetSingleLine(true);
            this.Image.Visibility = ViewStates.Gone;
        }
    }
}
