/*
 * Wraps a title text view, an image view, the view passed to the constructor and a free tag,
 * together with a style that falls back to Style.Y of the view's context when none is given.
 * ApplyTheme colors the title from that style, and Dispose passes the three views to
 * AndroidExtensions.U and then clears them.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;

namespace A
{
    class BXX : Java.Lang.Object, AP, QL
    {

        Style style;
        TextView title;
        DWImageView image;
        FN view;
        object tag;

        public BXX(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

        public BXX()
        {
        }

        public BXX(FN view) : this(view, null) {}

        /// <summary>
        /// The view must not be null, because its Context and V are used whatever style is passed.
        /// </summary>
        public BXX(FN view, Style style) : this()
        {
            Style appliedStyle = (style);
            if (style == null)
            {
                appliedStyle = Style.Y(view.Context);
            }
            MKG = appliedStyle;
            Title = view.V<TextView>(2131427560);
            Image = view.V<DWImageView>(2131427559);
            View = view;
        }

        public TextView Title
        {
            get { return title; }
            set { title = value; }
        }

        public DWImageView Image
        {
            get { return image; }
            set { image = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public FN View
        {
            get { return view; }
            set { view = value; }
        }

        public Style MKG
        {
            // With no stored style, each read calls Style.Y again, passing null when View is
            // unset.
            get { return style ?? Style.Y(View != null ? View.Context : null); }
            set { style = value; }
        }

        public virtual void ApplyTheme()
        {
            // Throws once Dispose has cleared Title.
            Title.SetTextColor(MKG.TitleColor);
        }

        public void VKG() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AndroidExtensions.U(Title);
                AndroidExtensions.U(Image);
                AndroidExtensions.U(View);
                Title = null;
                Image = null;
                View = null;
            }
            // Runs for both finalizer and explicit disposal.
            base.Dispose(disposing);
        }

    }

}
