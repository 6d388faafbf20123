/*
 * Exposes an int R, a settable CurrentIndex and ViewGroup lookups by int; D's optional arguments
 * default to null and -1.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
namespace A
{
    internal interface GPW
    {
        Int32 R { get; }
        Int32 CurrentIndex { get; set; }
        ViewGroup D(ViewGroup I = null, Int32 W = -1);
        ViewGroup Z(Int32 I);
        ViewGroup O(Int32 I);
        List<ViewGroup> T(Int32 I);
    }
}
