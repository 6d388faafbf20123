/*
 * Holds the views of one video list cell and fills and themes them for a bound TItem. The (VO,
 * Style) constructor looks up the title, duration, placed-at and view-count texts, the image and
 * the information strip in the given view. The other two constructors leave all of these null, so
 * ApplyTheme, MAT, QAT and XAT depend on the (VO, Style) constructor having been used. View,
 * DataObject and Tag are stored overrides of ML with no extra logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Pelvedor;
using A.StaticResources;

namespace A
{
    sealed class MVJ<TItem> : ML<TItem>
    {
        #region Variables & Controls
        TextView title;
        TextView duration;
        TextView placedAt;
        TextView numberOfViews;
        DWImageView image;
        LinearLayout videoInformation;
        VO view;
        TItem dataObject;
        object tag;
        #endregion

        #region Constructors
        public MVJ(System.IntPtr handle,
            JniHandleOwnership transfer) :
            base(handle, transfer)
        {
        }

        public MVJ(Style style) :
            base(style)
        {
        }

        public MVJ(VO view, Style style) :
            base(view, style)
        {
            TextViewTitle = view.FindView<TextView>(Resource.Id.idTextViewTitle);
            TextViewDuration = view.FindView<TextView>(Resource.Id.idTextViewDuration);
            TextViewPlacedAt = view.FindView<TextView>(Resource.Id.idTextViewPlacedAt);
            TextViewNumberOfViews = view.FindView<TextView>(Resource.Id.idTextViewNumberOfViews);
            Image = view.FindView<DWImageView>(Resource.Id.idImage);
            // Fixed at 250 by 150 here; QVJ's WAT sets its cells to 120 by 120 after base.WAT.
            Image.RequestedDimensions = new System.Drawing.Size(250, 150);
            // Of the views found here, only VideoInformation is null-checked later, in ApplyTheme.
            VideoInformation = view.FindView<LinearLayout>(Resource.Id.idLinearLayoutVideoInformation);
        }
        #endregion

        #region Properties
        public TextView TextViewTitle
        {
            get { return title; }
            private set { title = value; }
        }

        public TextView TextViewDuration
        {
            get { return duration; }
            private set { duration = value; }
        }

        public TextView TextViewPlacedAt
        {
            get { return placedAt; }
            private set { placedAt = value; }
        }

        public TextView TextViewNumberOfViews
        {
            get { return numberOfViews; }
            private set { numberOfViews = value; }
        }

        public DWImageView Image
        {
            get { return image; }
            private set { image = value; }
        }

        public LinearLayout VideoInformation
        {
            get { return videoInformation; }
            private set { videoInformation = value; }
        }

        public override VO View
        {
            get { return view; }
            set { view = value; }
        }

        public override TItem DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }

        public override Object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        #endregion

        public override void ApplyTheme()
        {
            // The title color is built from pairs of an Android state attribute and a color.
            // Selected and pressed map to the highlighted color only when KAT.N(QSS.Highlighted,
            // true) holds. A final pair keyed 0, which requires no state, carries TitleColor.
            var states = new List<KeyValuePair<int, int>>();
            if (KAT.N(QSS.Highlighted, true))
            {
                states.Add(new KeyValuePair<int, int>((int)global::Android.Resource.Attribute.StateSelected,
                    (int)KAT.H[QSS.Highlighted]));
                states.Add(new KeyValuePair<int, int>((int)global::Android.Resource.Attribute.StatePressed,
                    (int)KAT.H[QSS.Highlighted]));
            }
            states.Add(new KeyValuePair<int, int>(0, (int)KAT.TitleColor));
            TextViewTitle.SetTextColor(
                DCJ.T(states.ToArray()));
            // Only the title is made bold; the three other texts all use SubscriptColor.
            TextViewTitle.H(KAT, TypefaceStyle.Bold);
            TextViewPlacedAt.SetTextColor(KAT.SubscriptColor);
            TextViewPlacedAt.H(KAT);
            TextViewDuration.SetTextColor(KAT.SubscriptColor);
            TextViewDuration.H(KAT);
            TextViewNumberOfViews.SetTextColor(KAT.SubscriptColor);
            TextViewNumberOfViews.H(KAT);
            if (VideoInformation != null)
            {
                var backgroundColor = KAT.H[QSS.S];
                var secondaryColor = KAT.H[QSS.I];
                VideoInformation.SetBackgroundColor(backgroundColor.A > secondaryColor.A ? backgroundColor : secondaryColor);
            }                       
        }        

        public override void MAT(string text)
        {
            TextViewTitle.N(text, true);            
        }

        public override void QAT(string text)
        {            
            TextViewDuration.abh(text, true);           
        }

        public override void XAT(string url)
        {
            Image.ImageUrl = url;
        }
    }
}
