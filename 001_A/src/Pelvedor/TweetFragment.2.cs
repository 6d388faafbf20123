/*
 * Hands an application item to the Twitter data loader for preloading, skipping a null item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Views;

namespace Pelvedor
{

    /// <summary>
    /// The two attributes differ only in their last two arguments, so one class serves both
    /// entries.
    /// </summary>
    [RecycleWidget("Twitter", 10, "timeline")]
    [RecycleWidget("Twitter", 11, "Hashlist")]
    sealed class PreInitializeTweet
    {
        public static void PreInitializeWidget(PelvedorApplicationItem item)
        {
            // A null item returns without calling the loader, so callers may pass null.
            if (null != item)
                Pelvedor.Connection.TwitterDataLoader.Preload(item);
        }
    }
}
