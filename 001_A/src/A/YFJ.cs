/*
 * A row view holder for CMSListContent lists. It finds its title, description, extra-info, date
 * and image views once at construction, then sets text, image URL and theme colours on them.
 * ApplyTheme builds a title colour list that includes a style highlight for two state ids when the
 * style defines that colour, and it draws a white bordered background behind the image. Cleanup,
 * also reached through Dispose, destroys the image view and drops the view references, so the
 * holder is not meant to be drawn afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	sealed class YFJ<G> : DWViewHolder<G>, IDisposable where G : CMSListContent
	{
		TextView title, description, date, additionalInformation;
		DWImageView imageView;
		BaseView view;
		G dataObject;
		object tag;

		public YFJ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public YFJ(Style style) : base(style) { }
		/// <summary>
		/// Only this constructor looks up the child views; the other constructors leave every view
		/// property null.
		/// </summary>
		public YFJ(BaseView itemView, Style style) : base(itemView, style)
		{
			Title = itemView.FindView<TextView>(Resource.Id.tvText);
			Description = itemView.FindView<TextView>(Resource.Id.kpi_text2);
			AdditionalInformation = itemView.FindView<TextView>(Resource.Id.txtViewBody);
			ImageView = itemView.FindView<DWImageView>(Resource.Id.imgViewLogo);
			Date = itemView.FindView<TextView>(Resource.Id.textViewDate_7f0b014b);
			ImageView.ShowDefaultImage = true;
		}

		public TextView Title { get { return title; } private set { title = value; } }

		public TextView Description { get { return description; } private set { description = value; } }

		public TextView Date { get { return date; } private set { date = value; } }

		public TextView AdditionalInformation { get { return additionalInformation; } private set { additionalInformation = value; } }

		public DWImageView ImageView { get { return imageView; } private set { imageView = value; } }
		public override BaseView View { get { return view; } set { view = value; } }

		public override G DataObject { get { return dataObject; } set { dataObject = value; } }

		public override object Tag { get { return tag; } set { tag = value; } }

		public override void Cleanup()
		{
			PET.JJ(BWU.J(208279));
			if (ImageView != null)
				ImageView.Destroy();

			ImageView = null;
			Title = null;
			Description = null;
			AdditionalInformation = null;
			Tag = null;
			base.Cleanup();
		}

		public override void ApplyTheme()
		{
			var colors = new System.Collections.Generic.List<KeyValuePair<int, int>>();
			if (Style.HasColor(BWU.J(84273), true))
			{
				// Entries are matched in order, so the two highlight states come before the
				// state-0 default added below.
				colors.Add(new KeyValuePair<int, int>(16842913, (int)Style.Colors[BWU.J(84273)]));
				colors.Add(new KeyValuePair<int, int>(16842919, (int)Style.Colors[BWU.J(84273)]));
			}
			colors.Add(new KeyValuePair<int, int>(0, (int)Theme.TitleColor));
			Title.SetTextColor(ColorUtil.CreateColorStateList(colors.ToArray()));
			Title.SetFont(Style);
			Description.SetTextColor(Style.BodyColor);
			Description.SetFont(Style);
			Description.SetTextColor(Style.BodyColor);
			Description.SetFont(Style);
			AdditionalInformation.SetTextColor(Color.Black);
			AdditionalInformation.SetFont(Style);
			// Hidden by default. SetAdditionalInformation then makes it Visible or Gone depending
			// on the text.
			AdditionalInformation.Visibility = ViewStates.Invisible;
			Date.SetTextColor(Style.SubscriptColor);
			Date.SetFont(Style);
			// The border uses the body colour at 20% alpha, is 2 px wide, and comes with 7 px
			// padding on every side.
			ApplyImageBorder(ColorUtil.FromAlpha(Style.BodyColor, 0.2f), 2, 7);
		}

		public override void SetTitle(String text)
		{
			Title.SetNormalText(text, true);
		}

		public override void SetSubTitle(String text)
		{
			Description.SetNormalText(text, true);
		}

		public override void SetImage(String image)
		{
			ImageView.ImageUrl = image;
		}

		public void SetAdditionalInformation(String text)
		{
			AdditionalInformation.SetNormalText(text, false);
			// Null or empty text makes the view Gone, so it takes no space, unlike the Invisible
			// state that ApplyTheme sets.
			AdditionalInformation.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
		}

		void ApplyImageBorder(global::Android.Graphics.Color color, int i = 1, int padding = 0)
		{
			if (ImageView.IsDestroyed()) return;
			Rect imageViewRect = new Rect();
			// The drawable is sized to the view's current drawing rect, which is 0×0 if the view
			// has not been laid out yet.
			ImageView.GetDrawingRect(imageViewRect);
			GradientDrawable drawable = new GradientDrawable();
			drawable.SetColor(global::Android.Graphics.Color.White);
			drawable.SetSize(imageViewRect.Width(), imageViewRect.Height());
			drawable.SetStroke(i, color);
			// A padding of 0 leaves the existing padding unchanged.
			if (padding > 0) ImageView.SetPadding(padding, padding, padding, padding);
			ImageView.SetBackgroundDrawable(drawable);
			ImageView.Invalidate();
		}

		public void Dispose()
		{
			Cleanup();
		}
	}
}
