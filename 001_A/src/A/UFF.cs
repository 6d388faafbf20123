/*
 * Wraps a root XB view with the title TextView and DWImageView passed back by its G calls, plus a
 * tag and an optional Style. The XB-taking constructors fill these fields, and ApplyTheme then
 * sets the title color from the style. Dispose with disposing true calls Z on the title, image and
 * view, then clears them.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using Pelvedor;

namespace A
{
    using Android.App;
    class UFF : Java.Lang.Object, MY, EZ
    {
        Style style;
        TextView title;
        DWImageView image;
        object tag;
        XB view;

        /// <summary>
        /// Used for JNI handle wrapping, this leaves every field unset.
        /// </summary>
        public UFF(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public UFF()
            : base()
        {
        }

        public UFF(XB view) : this(view, null)
        {
        }

        public UFF(XB view, Style style) : this()
        {
            // A null style is replaced by one built from the view's context and stored.
            this.TO = (style != null) ? style : Style.G(view.Context);
            this.Title = view.G<TextView>(2131427545);
            this.Image = view.G<DWImageView>(2131427544);
            this.View = view;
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

        public XB View
        {
            get { return view; }
            set { view = value; }
        }

        public Style TO
        {
            // With no stored style, a new one is fetched on each read and not cached; a null
            // context is passed when View is unset.
            get { return style ?? Style.G(View != null ? View.Context : null); }
            set { style = value; }
        }

        public virtual void ApplyTheme()
        {
            // Title must already be set, so this runs only after an XB-taking constructor and
            // before Dispose.
            Title.SetTextColor(TO.TitleColor);
        }

        public void XO()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Title.Z();
                Image.Z();
                View.Z();

                // Clearing the fields afterwards stops the disposed wrapper from holding the
                // views.
                this.Title = null;
                this.Image = null;
                this.View = null;
            }

            base.Dispose(disposing);
        }
    }

}
