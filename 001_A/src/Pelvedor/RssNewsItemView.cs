/*
 * Fills an RSS item's layout with its text and image and colours it from BA. The generic binder
 * finds its child views once, in the view-taking constructor, and later theme and bind calls write
 * into those cached views. RssVideoItemView reuses RssItemView with its own layout id and then
 * overrides the image size on the binder it is given.
 */
using System;

using Android.Widget;
using Android.Graphics;

namespace Pelvedor
{
    internal sealed class RssNewsItemView<T> : BaseDataBinder<T>
    {
        public TextView TextViewTitle { get; private set; }
        public TextView TextViewDuration { get; private set; }
        public TextView TextViewPlacedAt { get; private set; }
        public TextView TextViewNumberOfViews { get; private set; }
        public DWImageView Image { get ; private set; }
        public LinearLayout VideoInformation { get; private set; }

        public RssNewsItemView (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : 
            base (javaReference, transfer)
        {
        }
        
        public RssNewsItemView (Style style) : base (style)
        {
        }

        public RssNewsItemView (IView view, Style style) : base (view, style)
        {
            // The child views are looked up by fixed resource ids in the passed view. The image
            // requests 250 by 150 here, which a subclass can replace after construction.
            TextViewTitle = view.FindViewById<TextView> (2131427503);
            TextViewDuration = view.FindViewById<TextView> (2131427711);
            TextViewPlacedAt = view.FindViewById<TextView> (2131427758);
            TextViewNumberOfViews = view.FindViewById<TextView> (2131427755);
            Image = view.FindViewById<DWImageView> (2131427756);
            Image.RequestedDimensions = new System.Drawing.Size(250, 150);
            VideoInformation = view.FindViewById<LinearLayout> (2131427765);
        }

        /// <summary>
        /// These overrides only store and return whatever is assigned to them.
        /// </summary>
        public override IView View {
            set;
            get;
        }

        public override T DataObject {
            set;
            get;
        }

        public override object Tag {
            set;
            get;
        }

        public override void ApplyTheme ()
        {
            // The selected and pressed pairs are added only when BA reports a selected colour, and
            // the pair keyed 0 with the title colour is always added last.
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> colors = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> ();
            if (BA.HasTextColorSelected) {
                colors.Add (new System.Collections.Generic.KeyValuePair<int, int> (global::Android.Resource.Attribute.StateSelected, (int)BA.TextColorSelected));
                colors.Add (new System.Collections.Generic.KeyValuePair<int, int> (global::Android.Resource.Attribute.StatePressed, (int)BA.TextColorSelected));
            }
            colors.Add (new System.Collections.Generic.KeyValuePair<int, int> (0, (int)BA.TitleColor));
            TextViewTitle.SetTextColor (AndroidExtensions.ColorSelector (colors.ToArray ()));
            TextViewTitle.ApplyStyle (BA, TypefaceStyle.Bold);

            TextViewPlacedAt.SetTextColor (BA.SubscriptColor);
            TextViewPlacedAt.ApplyStyle (BA);
            TextViewDuration.SetTextColor (BA.SubscriptColor);
            TextViewDuration.ApplyStyle (BA);
            TextViewNumberOfViews.SetTextColor (BA.SubscriptColor);
            TextViewNumberOfViews.ApplyStyle (BA);
            // VideoInformation can be null, so it is checked before use. Its background takes
            // whichever of ShapeColor and SubscriptColor has the lower alpha, and SubscriptColor
            // on a tie. For example, alpha 128 against 255 picks ShapeColor.
            if (VideoInformation != null) {
                Color darkVersion = BA.ShapeColor;
                Color whiteVersion = BA.SubscriptColor;
                VideoInformation.SetBackgroundColor (darkVersion.A < whiteVersion.A ? darkVersion : whiteVersion);
            }
        }

        public override void BindText1 (string value)
        {
            TextView tv_Title = TextViewTitle.SetTextOrHide (value, true);
        }

        public override void BindText2 (string value)
        {
            TextView tv_Duration = TextViewDuration.SetTextOrCollapse (value, true);
        }

        /// <summary>
        /// Only the URL is set here, and the size used is the RequestedDimensions set earlier on
        /// the image.
        /// </summary>
        public override void BindImage1 (string value)
        {
            Image.ImageUrl = value;
        }
    }

    [UsableIn("InternalVideo", 2, "rss")]
	internal sealed class RssVideoItemView : RssItemView {
        public RssVideoItemView() : base(2130903168)
        { }

        public RssVideoItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        /// <summary>
        /// The base setup runs first, then the image request is narrowed to 120 by 120. This
        /// replaces the 250 by 150 set when the binder was constructed, because the binder already
        /// exists by the time it is passed in.
        /// </summary>
        protected override void ApplyDataBinder(RssNewsItemView<ImageDescriptor> binder)
        {
            base.ApplyDataBinder(binder);
            binder.Image.RequestedDimensions = new System.Drawing.Size(120, 120);
        }
    }
}
