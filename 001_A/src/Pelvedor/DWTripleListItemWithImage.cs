/*
 * View holder for a list cell with three text lines and an image, implementing IViewHolder
 * directly rather than through DWViewHolder. The constructor looks up its views in the given
 * BaseView and reuses the title, subtitle and image ids of the single- and double-line cells, so
 * that layout must carry those ids. Setters fill each line and the image, ApplyTheme colors the
 * texts, and Dispose destroys every wrapped view.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Views;

namespace Pelvedor
{
	internal class DWTripleListItemWithImage<TObject> : Java.Lang.Object, IViewHolder<TObject>
	{
		Style _style;

		public TextView Text1 { get; private set; }
		public TextView Text2 { get; private set; }
		public TextView Text3 { get; private set; }
		public DWImageView Image { get; private set; }
		public LinearLayout ImageHolder { get; private set; }

		public BaseView View { get; set; }
		public TObject DataObject { get; set; }
		public Object Tag { get; set; }

		public Style Style
		{
			get
			{
				// Without an explicit style, the style is fetched from the view's context on each
				// read, with a null context when no view is set.
				return _style ?? Style.FetchByContext(View != null ? View.Context : null);
			}
			set
			{
				_style = value;
			}
		}

		public DWTripleListItemWithImage(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public DWTripleListItemWithImage()
		{
		}

		public DWTripleListItemWithImage(Style style)
		{
			Style = style;
		}

		public DWTripleListItemWithImage(BaseView instance) : this(instance, null)
		{
		}

		public DWTripleListItemWithImage(BaseView instance, Style style)
		{
			// The style is resolved from instance.Context here because View is assigned only at
			// the end of the constructor.
			Style = style ?? Style.FetchByContext(instance.Context);
			Text1 = instance.FindView<TextView>(Resource.Id.View_DWSingleImageTextCell_Title);
			Text2 = instance.FindView<TextView>(Resource.Id.View_DWDoubleImageTextCell_SubTitle);
			Text3 = instance.FindView<TextView>(Resource.Id.View_DWTripleImageTextCell_Text3);
			Image = instance.FindView<DWImageView>(Resource.Id.View_DWSingleImageTextCell_Image);
			ImageHolder = instance.FindView<LinearLayout>(Resource.Id.View_DWTripleImageTextCell_ImageHolder);
			View = instance;
		}

		public virtual void ApplyTheme()
		{
			Text1.SetTextColor(Style.TitleColor);
			Text1.SetFont(Style);
			Text2.SetTextColor(Style.BodyColor);
			Text2.SetFont(Style);
			Text3.SetTextColor(Style.BodyColor);
			Text3.SetFont(Style);
		}

		public virtual void ApplyDesignerTheme()
		{
		}

		public virtual void SetTitle(string value)
		{
			Text1.SetNormalText(value);
		}

		public virtual void SetSubTitle(string value)
		{
			Text2.SetNormalText(value);
		}

		public virtual void SetTextThree(string value)
		{
			Text3.SetNormalText(value);
		}

		public virtual void SetImage(string imageUrl)
		{
			// Unlike the single-line cell, the icon color is always applied, with no overlay
			// switch.
			Image.Color = Style.IconColor;
			Image.ImageUrl = imageUrl;
		}

		public virtual void Cleanup()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Text1.Destroy();
				Text2.Destroy();
				Text3.Destroy();
				Image.Destroy();
				ImageHolder.Destroy();
				View.Destroy();
				Text1 = null;
				Text2 = null;
				Text3 = null;
				Image = null;
				ImageHolder = null;
				View = null;
			}
			base.Dispose(disposing);
		}
	}
}
