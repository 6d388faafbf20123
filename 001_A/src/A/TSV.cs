/*
 * Single Animate call taking a TransitionInfo, grouped under an Animation region.
 */
using Pelvedor.Components.Animation.Transition;
using Android.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
namespace A
{
    internal interface TSV
    {
        #region Animation

        void Animate(TransitionInfo info);
        #endregion
    }
}
