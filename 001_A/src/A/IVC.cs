/*
 * A list-row view holder that binds a title, description, date, extra text and an image. The
 * layout constructor looks up these views once. ApplyTheme then colours and styles them from
 * Style, and the Set methods fill them per item. Cleanup, which Dispose also calls, destroys the
 * image view and drops the references before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Text;
using A;
using Pelvedor;

namespace A
{
    /// <summary>
    /// Stores View, DataObject and Tag in its own fields, so the base holder's storage for these
    /// overrides is bypassed.
    /// </summary>
    internal sealed class IVC<T> : DWViewHolder<T>, IDisposable
    {
        #region Fields
        private TextView title;
        private TextView description;
        private TextView date;
        private TextView additionalInformation;
        private DWImageView imageView;
        private BaseView view;
        private T dataObject;
        private Object tag;
        #endregion

        #region - [ Ctor / Dctor ] -
        public IVC(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) 
        {
        }

        public IVC(Style style) : base(style) 
        {
        }

        /// <summary>
        /// Every view is looked up here, so only this constructor gives a holder whose theming and
        /// Set methods can run. The other two constructors leave the views null.
        /// </summary>
        public IVC(BaseView layout, Style style) : base(layout, style)
        {
            Title = layout.FindView<TextView>(Resource.Id.Title);
            Description = layout.FindView<TextView>(Resource.Id.Description);
            AdditionalInformation = layout.FindView<TextView>(Resource.Id.AdditionalInformation);
            ImageView = layout.FindView<DWImageView>(Resource.Id.ImageView);
            Date = layout.FindView<TextView>(Resource.Id.Date);
            // With no ImageUrl set yet, the image view shows its default image instead of staying
            // blank.
            ImageView.ShowDefaultImage = true;
        }
        #endregion

        #region Properties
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
            get { return this.view; }
            set { this.view = value; }
        }

        public override T DataObject
        {
            get { return this.dataObject; }
            set { this.dataObject = value; }
        }

        public override Object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The image view is destroyed before its reference is cleared, because afterwards it can
        /// no longer be reached. Base cleanup runs last, after this holder's own references are
        /// released.
        /// </summary>
        public override void Cleanup()
        {
            PJB.CC("inf18DxH");

            if (ImageView != null) 
            {
                ImageView.Destroy ();
            }

            ImageView = null;
            Title = null;
            Description = null;
            AdditionalInformation = null;
            Tag = null;

            base.Cleanup();
        }

        /// <summary>
        /// Must run after the layout constructor, since it dereferences every view without a null
        /// check.
        /// </summary>
        public override void ApplyTheme()
        {
            var colors = new List<KeyValuePair<Int32, Int32>>();
            // When the theme defines this colour, it is paired with the two state ids ahead of the
            // default TitleColor entry. Without it, the list holds only the default entry.
            if (Style.HasColor("Theme.Colors.ffff123f", true))
            {
                colors.Add(new KeyValuePair<Int32, Int32>(16842913, (Int32)Style.Colors["Theme.Colors.ffff123f"]));
                colors.Add(new KeyValuePair<Int32, Int32>(16842919, (Int32)Style.Colors["Theme.Colors.ffff123f"]));
            }

            colors.Add(new KeyValuePair<Int32, Int32>(0, (Int32)Theme.TitleColor));
            Title.SetTextColor(ColorUtil.CreateColorStateList(colors.ToArray()));

            Title.SetFont(Style, "Theme.Fonts.Header.Name");

            Description.SetTextColor(Style.BodyColor);
            Description.SetFont(Style, "Theme.Fonts.Body.Normal.Name");

            Description.SetTextColor(Style.BodyColor);
            Description.SetFont(Style, "Theme.Fonts.Body.Normal.Name");

            AdditionalInformation.SetTextColor(Color.Black);
            AdditionalInformation.SetFont(Style, "Theme.Fonts.Body.Normal.Name");
            // Hidden but still taking layout space until SetAdditionInfo decides between Visible
            // and Gone.
            AdditionalInformation.Visibility = ViewStates.Invisible;

            Date.SetTextColor(Style.SubscriptColor);
            Date.SetFont(Style, "Theme.Fonts.Body.Normal.Name");

            #region Profile Image Border
            // Draws a 2-pixel border in the body colour at 0.2 alpha and adds 7 pixels of padding
            // on every side.
            SetImageBorder(ColorUtil.FromAlpha(Style.BodyColor, 0.2f), 2, 7);
            #endregion
        }

        public override void SetTitle(String text)
        {
            Title.SetNormalText(text);
        }

        public override void SetSubTitle(String text)
        {
            Description.SetNormalText(text);
        }

        public override void SetImage(String url)
        {
            ImageView.ImageUrl = url;
        }

        /// <summary>
        /// Null or empty text collapses the view to Gone so it takes no space; any other text makes
        /// it Visible.
        /// </summary>
        public void SetAdditionInfo(String text)
        {
            AdditionalInformation.SetNormalText(text, false);
            AdditionalInformation.Visibility = String.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Does nothing on a destroyed image view. The background is a white rectangle sized to the
        /// view's current drawing rect, with a stroke of the given width.
        /// </summary>
        private void SetImageBorder(Color color, Int32 width = 1, Int32 padding = 0)
        {
            if (ImageView.IsDestroyed())
            {
                return;
            }

            Rect bounds = new Rect();
            ImageView.GetDrawingRect(bounds);

            var background = new GradientDrawable();
            background.SetColor((Int32)Color.White);
            background.SetSize(bounds.Width(), bounds.Height());
            background.SetStroke(width, color);

            // A padding of zero or less leaves the view's existing padding unchanged rather than
            // resetting it to zero.
            if (padding > 0)
            {
                ImageView.SetPadding(padding, padding, padding, padding);
            }

            ImageView.SetBackgroundDrawable(background);
            ImageView.Invalidate();
        }

        /// <summary>
        /// Disposing is the same as calling Cleanup.
        /// </summary>
        public void Dispose()
        {
             Cleanup();
        }
        #endregion
    }
}
