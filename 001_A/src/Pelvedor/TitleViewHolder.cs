/*
 * Keeps a row view with its title and image views, found once by resource id, plus the Style used
 * to colour them. ApplyStyle stores a style, then ApplyTheme sets the title's text colour from it;
 * Dispose releases and clears the views.
 */
using System;
using A;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
    internal class TitleViewHolder : Java.Lang.Object, IStyleable, IStylableViewHolder
    {
        private Style ImplementationOfInterface1_Style;

        private TextView pelvedor_binding_Title;
        private DWImageView pelvedor_binding_Image;
        private object pelvedor_binding_Tag;
        private View pelvedor_binding_View;

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java object; no views are looked up
        /// here.
        /// </summary>
        public TitleViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public TitleViewHolder() : base() { }
        public TitleViewHolder(View view) : this(view, null) { }
        public TitleViewHolder(View view, Style style) : this()
        {
            Style = style ?? Style.Of(view.Context);
            Title = view.FindViewById<TextView>(Resource.Id.title);
            Image = view.FindViewById<DWImageView>(Resource.Id.image);
            View = view;
        }

        public TextView Title { get => pelvedor_binding_Title; set => pelvedor_binding_Title = value; }
        public DWImageView Image { get => pelvedor_binding_Image; set => pelvedor_binding_Image = value; }

        public object Tag { get => pelvedor_binding_Tag; set => pelvedor_binding_Tag = value; }

        public View View { get => pelvedor_binding_View; set => pelvedor_binding_View = value; }
        /// <summary>
        /// With no stored style, each read derives one from the current View's context.
        /// </summary>
        public Style Style { get => ImplementationOfInterface1_Style ?? Style.Of(View?.Context); set => ImplementationOfInterface1_Style = value; }
        public virtual void ApplyTheme()
        {
            // Title must be non-null here.
            Title.SetTextColor(Style.TitleColor);
        }

        public void ApplyStyle(Style style)
        {
            // Stored first so ApplyTheme reads the new style; null falls back to the context
            // style.
            Style = style;
            ApplyTheme();
        }

        public void RecycleHolder()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Views are released only on explicit disposal, not from the finalizer.
            if (disposing)
            {
                AndroidExtensions.SafeDispose(Title);
                AndroidExtensions.SafeDispose(Image);
                AndroidExtensions.SafeDispose(View);
                Title = null;
                Image = null;
                View = null;
            }
            base.Dispose(disposing);
        }
    }
}
