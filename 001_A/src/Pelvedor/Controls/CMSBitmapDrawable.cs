/*
 * Wraps an existing DWBitmapDrawable. The new drawable is built from that drawable's bitmap,
 * display name and config, and keeps the original as the only element of Drawables. Register and
 * IsEmpty both act on that original through Let.
 */
using System;
using Android.Graphics.Drawables;

namespace Pelvedor.Controls
{
    internal sealed class CMSBitmapDrawable : DWBitmapDrawable, ICMSDrawableView
    {
        protected CMSBitmapDrawable(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal CMSBitmapDrawable(DWBitmapDrawable drawable, string displayName = "", global::Android.Graphics.Bitmap.Config defaultConfig = null) : base(drawable.Bitmap, displayName, defaultConfig)
        {
            Drawables = new Drawable[] { drawable };
        }

        /// <summary>
        /// Null when Drawables was never set, as with the JNI constructor, which does not assign
        /// it.
        /// </summary>
        internal global::Android.Graphics.Drawables.BitmapDrawable CMSBitmap => Drawables == null ? null : Drawables[0] as DWBitmapDrawable;

        public Drawable[] Drawables { get; private set; }

        public void Register(global::Android.Views.View view) => CMSBitmap.Let(bitmap => bitmap.WithCallback(view));

        public bool IsEmpty() => CMSBitmap.Let(DrawableHelper.IsEmpty);
    }
}
