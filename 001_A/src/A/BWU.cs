/*
 * Binds one list row to its views and themes them from Style. The constructor that takes an item
 * view looks up the title, description, extra-information, date and thumbnail views and turns on
 * the thumbnail's default image. The other two constructors look up nothing, so those view
 * properties stay null. ApplyTheme colors and fonts each text view and draws a border behind the
 * thumbnail. The Set methods push row data into the views. Cleanup, which Dispose also calls,
 * destroys the thumbnail and drops the view references.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    /// <summary>
    /// View holder for one list row with title, description, date, extra information and a bordered
    /// thumbnail, all themed from Style.
    /// </summary>
    internal sealed class BWU<N> : DWViewHolder<N>, IDisposable
    {
        private TextView title;
        private TextView description;
        private TextView date;
        private TextView additionalInformation;
        private DWImageView imageView;
        private BaseView view;
        /// <summary>
        /// Stored only to back the overridden DataObject property; nothing in this class reads it.
        /// </summary>
        private N dataObject;
        private object tag;

        public BWU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public BWU(Pelvedor.Style style) : base(style)
        {
        }

        /// <summary>
        /// Only this constructor fills the view properties, so ApplyTheme and the Set methods rely
        /// on a holder built this way.
        /// </summary>
        public BWU(BaseView itemView, Pelvedor.Style style) : base(itemView, style)
        {
            Title = itemView.FindView<TextView>(Resource.Id.tvText);
            Description = itemView.FindView<TextView>(Resource.Id.kpi_text2);
            AdditionalInformation = itemView.FindView<TextView>(Resource.Id.txtViewBody);
            ImageView = itemView.FindView<DWImageView>(Resource.Id.imgViewLogo);
            Date = itemView.FindView<TextView>(Resource.Id.textViewDate_7f0b014b);

            // Set once at construction, so it already holds before SetImage supplies any URL.
            ImageView.ShowDefaultImage = true;
        }

        public TextView Title
        {
            get { return title; }
            private set { title = value; }
        }

        public TextView Description
        {
            get { return description; }
            private set { description = value; }
        }

        public TextView Date
        {
            get { return date; }
            private set { date = value; }
        }

        public TextView AdditionalInformation
        {
            get { return additionalInformation; }
            private set { additionalInformation = value; }
        }

        public DWImageView ImageView
        {
            get { return imageView; }
            private set { imageView = value; }
        }

        public override BaseView View
        {
            get { return view; }
            set { view = value; }
        }

        public override N DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }

        public override object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public override void Cleanup()
        {
            ZWI log = ZWI.UU(WEB.U(208274));

            if (ImageView != null)
            {
                // The image view gets Destroy() before its reference is cleared. After Cleanup the view
                // properties are null, so the setters and ApplyTheme must not run again.
                ImageView.Destroy();
            }

            ImageView = null;
            Title = null;
            Description = null;
            AdditionalInformation = null;
            Tag = null;

            base.Cleanup();
        }

	public override void ApplyTheme()
	{
		// The style-color entries are added only when Style has that color. The Theme.TitleColor
		// entry is always added last, so the list holds either one or three pairs.
		var a = new List<KeyValuePair<int, int>>();
		if (this.Style.HasColor(WEB.U(83835), true))
		{
			a.Add(new KeyValuePair<int, int>(16842913, (int)this.Style.Colors[WEB.U(83835)]));
			a.Add(new KeyValuePair<int, int>(16842919, (int)this.Style.Colors[WEB.U(83835)]));
		}

		a.Add(new KeyValuePair<int, int>(0, (int)Theme.TitleColor));

		// The pairs are turned into an array and then into one color state list for the title.
		this.Title.SetTextColor(ColorUtil.CreateColorStateList(a.ToArray()));
		this.Title.SetFont(this.Style, "");
			
		Description.SetTextColor(this.Style.BodyColor);
		Description.SetFont(this.Style, "");
		this.Description.SetTextColor(this.Style.BodyColor);

		this.Description.SetFont(this.Style, "");

		// Extra information uses a fixed black rather than a Style color, unlike the other text
		// views.
		this.AdditionalInformation.SetTextColor(Color.Black);
		this.AdditionalInformation.SetFont(this.Style, "");
		// Extra information starts invisible, keeping its space, until SetAdditionInfo shows it or collapses
		// it.
		this.AdditionalInformation.Visibility = ViewStates.Invisible;


		this.Date.SetTextColor(this.Style.SubscriptColor);
		this.Date.SetFont(this.Style, "");
		// The border uses the body color passed through ColorUtil.FromAlpha with 0.2f, with a 2 px stroke and 7
		// px padding.
		ApplyImageBorder(ColorUtil.FromAlpha(this.Style.BodyColor, 0.2f), 2, 7);
	}

        public override void SetTitle(string a)
        {
            // The title passes true to SetNormalText where SetAdditionInfo passes false.
            TextView textView = Title.SetNormalText(a, true);
        }

        public override void SetSubTitle(string a)
        {
            TextView textView = Description.SetNormalText(a, true);
        }

        public override void SetImage(string a)
        {
            ImageView.ImageUrl = a;
        }

        public void SetAdditionInfo(string a)
        {
            // Visibility is set after the text. A null or empty string collapses the view with
            // Gone, so it frees its space. Any other text makes it Visible. For example, "" gives
            // Gone and "x" gives Visible.
            TextView textView = AdditionalInformation.SetNormalText(a, false);
            AdditionalInformation.Visibility = ((!string.IsNullOrEmpty(a)) ? ViewStates.Visible : ViewStates.Gone);
        }

        void ApplyImageBorder(Color color, int strokeWidth = 1, int padding = 0)
        {
            // A destroyed thumbnail gets no border, so ApplyTheme can still run without touching
            // it.
            if (ImageView.IsDestroyed())
            {
                return;
            }

            var bounds = new Rect();
            // GetDrawingRect reports the view's current width and height. Before layout these are
            // 0, so the background's set size is 0 by 0.
            ImageView.GetDrawingRect(bounds);

            var background = new GradientDrawable();
            background.SetColor(Android.Graphics.Color.White);
            background.SetSize(bounds.Width(), bounds.Height());
            // The background is white and filled, with only the stroke taking the given color.
            background.SetStroke(strokeWidth, color);

            // Padding is applied only when positive, so the default 0 leaves the view's existing
            // padding as it is.
            if (padding > 0)
            {
                ImageView.SetPadding(padding, padding, padding, padding);
            }

            ImageView.SetBackgroundDrawable(background);

            // Invalidate asks for a redraw so the new background and padding show.
            ImageView.Invalidate();
        }

        /// <summary>
        /// Disposing is the same as calling Cleanup.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
        }
    }
}
