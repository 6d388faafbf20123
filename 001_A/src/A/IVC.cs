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
    internal sealed class IVC<T> : KW<T>, IDisposable
    {
        #region Fields
        private TextView title;
        private TextView description;
        private TextView date;
        private TextView additionalInformation;
        private DWImageView imageView;
        private LR view;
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

        public IVC(LR layout, Style style) : base(layout, style)
        {
            Title = layout.D<TextView>(Resource.Id.Title);
            Description = layout.D<TextView>(Resource.Id.Description);
            AdditionalInformation = layout.D<TextView>(Resource.Id.AdditionalInformation);
            ImageView = layout.D<DWImageView>(Resource.Id.ImageView);
            Date = layout.D<TextView>(Resource.Id.Date);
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

        public override LR View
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
        public override void GYB()
        {
            PJB.CC("inf18DxH");

            if (ImageView != null) 
            {
                ImageView.I ();
            }

            ImageView = null;
            Title = null;
            Description = null;
            AdditionalInformation = null;
            Tag = null;

            base.GYB();
        }

        public override void ApplyTheme()
        {
            var colors = new List<KeyValuePair<Int32, Int32>>();
            if (PYB.T("Theme.Colors.ffff123f", true))
            {
                colors.Add(new KeyValuePair<Int32, Int32>(16842913, (Int32)PYB.Q["Theme.Colors.ffff123f"]));
                colors.Add(new KeyValuePair<Int32, Int32>(16842919, (Int32)PYB.Q["Theme.Colors.ffff123f"]));
            }

            colors.Add(new KeyValuePair<Int32, Int32>(0, (Int32)SM.W));
            Title.SetTextColor(YHC.H(colors.ToArray()));

            Title.Q(PYB, "Theme.Fonts.Header.Name");

            Description.SetTextColor(PYB.BodyColor);
            Description.Q(PYB, "Theme.Fonts.Body.Normal.Name");

            Description.SetTextColor(PYB.BodyColor);
            Description.Q(PYB, "Theme.Fonts.Body.Normal.Name");

            AdditionalInformation.SetTextColor(Color.Black);
            AdditionalInformation.Q(PYB, "Theme.Fonts.Body.Normal.Name");
            AdditionalInformation.Visibility = ViewStates.Invisible;

            Date.SetTextColor(PYB.SubscriptColor);
            Date.Q(PYB, "Theme.Fonts.Body.Normal.Name");

            #region Profile Image Border
            SetImageBorder(YHC.H(PYB.BodyColor, 0.2f), 2, 7);
            #endregion
        }

        public override void YYB(String text)
        {
            Title.abb(text);
        }

        public override void MYB(String text)
        {
            Description.abb(text);
        }

        public override void OYB(String url)
        {
            ImageView.ImageUrl = url;
        }

        public void QNB(String text)
        {
            AdditionalInformation.abb(text, false);
            AdditionalInformation.Visibility = String.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }

        private void SetImageBorder(Color color, Int32 width = 1, Int32 padding = 0)
        {
            if (ImageView.aax())
            {
                return;
            }

            Rect bounds = new Rect();
            ImageView.GetDrawingRect(bounds);

            var background = new GradientDrawable();
            background.SetColor((Int32)Color.White);
            background.SetSize(bounds.Width(), bounds.Height());
            background.SetStroke(width, color);

            if (padding > 0)
            {
                ImageView.SetPadding(padding, padding, padding, padding);
            }

            ImageView.SetBackgroundDrawable(background);
            ImageView.Invalidate();
        }

        public void Dispose()
        {
             GYB();
        }
        #endregion
    }
}
