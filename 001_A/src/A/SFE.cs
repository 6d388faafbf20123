using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Views;
using Com.Nostra13.Universalimageloader.Core.Display;
using F = Android.Support.V4.App.Fragment;
using Com.NineOldAndroids.Animations;
using Pelvedor.Interfaces;
using Pelvedor;
namespace A
{
    internal interface SFE
    {
        /// <summary>
        /// Receives the ApplicationInfo.
        /// </summary>
        void I(ApplicationInfo I);
        void W();
    }
}
