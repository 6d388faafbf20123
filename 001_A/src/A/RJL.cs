/*
 * Exposes a settable Pelvedor control data binding and a settable object. It has three bool
 * checks, a string getter and three parameterless Action events.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Net.Wifi;
using Android.Graphics;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Speech;
using Android.Support.V4.Content;
using System;

namespace A
{
    internal interface RJL
    {
        Pelvedor.IControlDataBinding H
        {
            get;
            set;
        }
        object O
        {
            get;
            set;
        }
        bool I ();
        bool D ();
        bool V ();
        string C ();
        event Action W;
        event Action N;
        event Action Q;
    }
}
