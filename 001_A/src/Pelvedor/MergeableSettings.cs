/*
 * Holds a UWPLayoutSettings object, which can only be set through the constructor, together with a
 * gallery zoom mode, a zoom factor and column counts for phones and tablets. Both column counts
 * start at 1 and the zoom values start at their type defaults.
 */
using Android.App;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;

using Android.Support.V4.App;
using Android.Provider;
using Android.Support.V4.View;
using Java.Lang;
using Newtonsoft.Json;
using System.Net.Http;
using Android.Runtime;

namespace Pelvedor
{
    class MergeableSettings 
    {
        public MergeableSettings(UWPLayoutSettings settings)
        {
            PhoneColumns = 1f;
            TabletColumns = 1f;
            Settings = settings;
        }

        public UWPLayoutSettings Settings { get; private set; }
        public GalleryZoomMode ZoomMode { get; set; }
        public float ZoomFactor { get; set; }

        public float PhoneColumns { get; set; }
        public float TabletColumns { get; set; }
    }
}
