/*
 * Rotates the two pages of a paged view around their vertical axes as the swipe offset moves from
 * 0 to 1. Each page is also shifted sideways by the amount that perspective pulls its far corner
 * inward. Animate turns the position offset into an angle for each page. GetTranslationOffset then
 * measures the corner shift with a Camera and Matrix that every instance shares.
 */
using System;
using A;

namespace Pelvedor.Components.Animation.Transition
{
    internal sealed class RotateTransition : Transition.ITransition
    {
        /// <summary>
        /// Scratch values that are overwritten for each page inside Animate; nothing reads them
        /// between calls.
        /// </summary>
        private float rotation;

        private float translation;

        public RotateTransition()
        {
        }

        /// <summary>
        /// Shared by every instance and reset or overwritten on each GetTranslationOffset call, so
        /// one call's result must be read before the next call starts.
        /// </summary>
        private static global::Android.Graphics.Matrix matrix = new global::Android.Graphics.Matrix();

        private static global::Android.Graphics.Camera camera = new global::Android.Graphics.Camera();

        private static float[] points = new float[2];

        public void Animate(TransitionInfo info)
        {
            // With no direction, both views keep whatever transform they already had.
            if (info.Direction == TransitionDirection.None)
            {
                return;
            }
            if (info.Left != null)
            {
                TransitionUtils.ManageLayer(info.Left, true);
                // The left page turns from 0 to 30 degrees as the offset goes from 0 to 1, so at
                // 0.5 it is 15 degrees.
                this.rotation = 30f * info.PositionOffset;
                this.translation = GetTranslationOffset(this.rotation, info.Left.MeasuredWidth, info.Left.MeasuredHeight);
                Com.NineOldAndroids.Views.ViewHelper.SetPivotX(info.Left, info.Left.MeasuredWidth * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetPivotY(info.Left, info.Left.MeasuredHeight * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetTranslationX(info.Left, this.translation);
                Com.NineOldAndroids.Views.ViewHelper.SetRotationY(info.Left, this.rotation);
            }
            if (info.Right != null)
            {
                TransitionUtils.ManageLayer(info.Right, true);
                // The right page turns from -30 to 0 degrees over the same range, so at offset 0.5
                // it is -15 degrees, mirroring the left page.
                this.rotation = -30f * (1f - info.PositionOffset);
                this.translation = GetTranslationOffset(this.rotation, info.Right.MeasuredWidth, info.Right.MeasuredHeight);
                Com.NineOldAndroids.Views.ViewHelper.SetPivotX(info.Right, info.Right.MeasuredWidth * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetPivotY(info.Right, info.Right.MeasuredHeight * 0.5f);
                Com.NineOldAndroids.Views.ViewHelper.SetTranslationX(info.Right, this.translation);
                Com.NineOldAndroids.Views.ViewHelper.SetRotationY(info.Right, this.rotation);
            }
        }

        private static float GetTranslationOffset(float degrees, int width, int height)
        {
            matrix.Reset();
            camera.Save();
            // Only the size of the angle is used here; the sign is applied at the end.
            camera.RotateY(Math.Abs(degrees));
            camera.GetMatrix(matrix);
            camera.Restore();
            // The pre- and post-translation move the rotation centre from the view's origin to its
            // middle.
            matrix.PreTranslate(-width * 0.5f, -height * 0.5f);
            matrix.PostTranslate(width * 0.5f, height * 0.5f);
            points[0] = width;
            points[1] = height;
            matrix.MapPoints(points);
            // This is how far the bottom-right corner moved horizontally. At 0 degrees the corner
            // stays at width and the offset is 0, so the sign picked for 0 has no effect.
            float offset = width - points[0];
            float sign;
            if (degrees > 0f)
            {
                sign = 1f;
            }
            else
            {
                sign = -1f;
            }
            return offset * sign;
        }
    }
}
