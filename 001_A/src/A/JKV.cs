/*
 * Exposes two int drawable values, one for enabled and one for disabled, plus an image Drawable
 * and D.
 */
using System;
using Android.Graphics.Drawables;
using ImageView = Android.Widget.ImageView;

namespace A
{
    internal interface JKV
    {
        Int32 Drawable { get; }
        Int32 DrawableDisabled { get; }
        Drawable ImageDrawable { get; }
        void D();
    }
}
