/*
 * Extends the single-line image list cell with a subtitle text view, looked up in the constructor
 * from the same inflated cell. Theming builds on the base theme and then rescales both the title
 * and subtitle text sizes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Pelvedor.CMS;

namespace Pelvedor
{
	 internal class DWDoubleListItemWithImage<TObject> : DWSingleListItemWithImage<TObject>
	{
		public TextView SubTitle { get; set; }

		public DWDoubleListItemWithImage(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public DWDoubleListItemWithImage() : this((Style)null)
		{
		}

		public DWDoubleListItemWithImage(Style style) : base(style)
		{
		}

		public DWDoubleListItemWithImage(BaseView instance) : this(instance, null)
		{
		}

		public DWDoubleListItemWithImage(BaseView instance, Style style) : base(instance, style)
		{
			SubTitle = instance.FindView<TextView>(Resource.Id.View_DWDoubleImageTextCell_SubTitle);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			// The view's current text size is converted to dip, passed through
			// Theme.ConvertFontSize and set back in dip units. The base ApplyTheme does not
			// rescale the title, so that happens here.
			var size = Theme.ConvertToDip(Title.TextSize);
			Title.SetTextSize(global::Android.Util.ComplexUnitType.Dip, Theme.ConvertFontSize(size));

			SubTitle.SetTextColor(Style.BodyColor);
			SubTitle.SetFont(Style);

			size = Theme.ConvertToDip(SubTitle.TextSize);
			SubTitle.SetTextSize(global::Android.Util.ComplexUnitType.Dip, Theme.ConvertFontSize(size));
		}

		public override void SetSubTitle(string value)
		{
			SubTitle.SetNormalText(value);
		}

		public override void Cleanup()
		{
			SubTitle.Destroy();
			SubTitle = null;
			base.Cleanup();
		}
	}
}
