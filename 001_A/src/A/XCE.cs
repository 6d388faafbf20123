/*
 * Declares a single DoUnwireEvents call that takes and returns nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Util;
using Android.Views;
using Java.IO;
using Java.Net;
namespace A
{
    internal interface XCE
    {
        void DoUnwireEvents();
    }
}
