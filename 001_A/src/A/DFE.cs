/*
 * Extends the ad-provider base contract with two methods. Each takes a callback that receives a
 * View and an Activity, plus the Activity itself, and R also takes an extra object.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Media;
using Android.Content;
using Pelvedor;
using Com.NineOldAndroids.Animations;
using Java.Lang;
using Exception = System.Exception;
namespace A
{
    internal interface DFE : Pelvedor.IAdProviderBase
    {
        void Q(Action<View, Activity> I, Activity W);
        void R(Action<View, Activity> I, Activity W, object V);
    }
}
