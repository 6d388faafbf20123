/*
 * Contract for a button with int image IDs for its normal and disabled states, a current Drawable,
 * and UpdateImage.
 */
using Android.Graphics.Drawables;

namespace A
{
    internal interface IImageButton
    {
        int Drawable { get; }
        int DrawableDisabled { get; }
        Drawable ImageDrawable { get; }
        void UpdateImage();
    }
}
