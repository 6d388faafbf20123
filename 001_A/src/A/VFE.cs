/*
 * Two parameterless void calls, IEW and ZWW.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using Com.NineOldAndroids.Animations;
namespace A
{
    internal interface VFE
    {
        void IEW();
        void ZWW();
    }
}
