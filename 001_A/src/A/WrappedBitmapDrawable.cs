/*
 * Wraps an existing DWBitmapDrawable: the base is built from its bitmap, and the wrapped drawable
 * is kept as the only element of Drawables. InnerDrawable returns that element, or null when the
 * array is null or the element is not a DWBitmapDrawable. Register and U pass that inner drawable
 * to XY.Q together with their lambdas.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Controls;

namespace A
{
    internal sealed class WrappedBitmapDrawable : DWBitmapDrawable, HS
    {
        protected WrappedBitmapDrawable(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}

        internal WrappedBitmapDrawable(DWBitmapDrawable bitmapDrawable, string cacheKey = "", Bitmap.Config quality = null)
            : base(bitmapDrawable.Bitmap, cacheKey, quality)
        {
            Drawables = new Drawable[] { bitmapDrawable };
        }
        internal BitmapDrawable InnerDrawable {
            get {
                return Drawables == null ? null : Drawables[0] as DWBitmapDrawable;
            }
        }

        public Drawable[] Drawables { get; private set; }

        public void Register(Android.Views.View view)
        {
            XY.Q<BitmapDrawable, BitmapDrawable>(this.InnerDrawable, drawable => AndroidExtensions.Z<BitmapDrawable>(drawable, view));
        }

        public bool U() {
            return XY.Q<BitmapDrawable, bool>(this.InnerDrawable, drawable => DT.Q(drawable));
        }
    }
}
