/*
 * Three-member enum numbered 0 to 2; an unset field of this type holds I, and casting any other
 * int yields an unnamed value.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Pelvedor.Components;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Services;
using Com.Nostra13.Universalimageloader.Core;
using Android.Views.Animations;

namespace A
{
    internal enum DSE
    {
        I,
        W,
        V
    }
}
