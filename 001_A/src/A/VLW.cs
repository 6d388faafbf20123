/*
 * Two calls, UEW and XEW, each taking an ApplicationItem and a flag and returning a Boolean.
 */
using System;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Widget;
using Pelvedor.Components.Animation;
using Pelvedor.Components.Animation.Transition;
using Com.NineOldAndroids.Animations;
namespace A
{
    internal interface VLW
    {
        Boolean UEW(Pelvedor.ApplicationItem I, Boolean W);
        Boolean XEW(Pelvedor.ApplicationItem I, Boolean W);
    }
}
