/*
 * Exposes a settable On flag and a ValueChanged event.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Util;
using Exception = System.Exception;
namespace A
{
    internal interface WWV
    {
        Boolean On { get; set; }
        event EventHandler ValueChanged;
    }
}
