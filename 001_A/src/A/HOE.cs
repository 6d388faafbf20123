/*
 * Five-member enum numbered 0 to 4; default(HOE) is I, and casting an int outside 0 to 4 yields an
 * unnamed value rather than an error.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Common;
using Android.Provider;
using Android.Net;
using Android.Util;
using Android.Gms.Common.Apis;
using Android.Locations;
using Pelvedor.Services;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Display;

namespace A
{
    internal enum HOE
    {
        I,
        W,
        V,
        J,
        Q
    }
}
