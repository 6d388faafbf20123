using System;
#if __ANDROID__
using Android;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;
#endif

namespace Pelvedor
{
#pragma warning disable CA1416 // Validate platform compatibility
    class RadioStation : DWTrack
    {
        public RadioStation()
        {
        }
    }
#pragma warning restore CA1416 // Validate platform compatibility
}
