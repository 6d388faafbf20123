/*
 * Declares a KJE source with two events, whose delegates VJE and JJE both pass the KJE itself as
 * sender. AJW returns a list of EJE items.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Widget;
using Android.OS;
using Pelvedor;
using JSON = Org.Json;
using Android.Net.Http;
using Android.Net;
using Android.Util;
using Pelvedor.Services;

namespace A
{
    internal interface KJE
    {
        void YS(Boolean I = false);
        event VJE LY;
        event JJE NY;
        void IEW();
        System.Collections.Generic.List<EJE> AJW();
    }
}
