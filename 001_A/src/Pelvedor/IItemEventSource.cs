/*
 * Declares one event that implementers raise to report an item as an integer key with a Java
 * object.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Pelvedor;
using MaterialRangeBarLib;
using Android.Graphics;
using Android.Text;

namespace Pelvedor
{
    internal interface IItemEventSource
    {
        /// <summary>
        /// The event args pair an int key with a Java.Lang.Object value, leaving their meaning to
        /// each implementer.
        /// </summary>
        event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
    }
}
