/*
 * Holds six static string-to-int dictionaries. They have no initializer, so each stays null until
 * code outside the class assigns it.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Speech;
using Android.Support.V4.Content;
using System.Collections.Generic;

namespace A
{
    internal sealed class JDO
    {
        internal static Dictionary<string, int> H;
        internal static Dictionary<string, int> D;
        internal static Dictionary<string, int> V;
        internal static Dictionary<string, int> T;
        internal static Dictionary<string, int> SE;
        internal static Dictionary<string, int> NE;
    }
}
