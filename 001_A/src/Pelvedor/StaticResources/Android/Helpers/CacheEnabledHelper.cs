/*
 * Loads each font asset once per asset name and returns that same Typeface on later calls.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.StaticResources.Android.Adapters;
using Android.Database;
using Android.Graphics.Drawables;
using System.Collections.Concurrent;

namespace Pelvedor.StaticResources.Android.Helpers
{
    static class CacheEnabledHelper
    {
        private static object lockObject = new object();

        private static Dictionary<string, global::Android.Graphics.Typeface> typefaceCache = new Dictionary<string, Typeface>();
        internal static Typeface GetTypeFace(global::Android.Content.Res.AssetManager assets, string assetName)
        {
            // Check, create and add run under one lock, so concurrent first calls for a name
            // cannot both reach Add, which would throw on the duplicate key.
            lock (lockObject)
            {

                // Keys compare case-sensitively, so differently cased names load separately.
                if (!typefaceCache.ContainsKey(assetName))
                {
                    var font = Typeface.CreateFromAsset(assets, assetName);
                    typefaceCache.Add(assetName, font);
                }

                return typefaceCache[assetName];
            }
        }
    }
}
