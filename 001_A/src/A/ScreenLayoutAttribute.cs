/*
 * Attribute carrying one layout id for a class; it cannot be repeated or inherited, and the
 * constructor rejects zero through Guard.NotEqual, so LayoutID is never zero.
 */
using System;
using A;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;

namespace A
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    sealed class ScreenLayoutAttribute : System.Attribute
    {
        readonly int layoutId;

        public ScreenLayoutAttribute(int id)
        {
            Pelvedor.Guard.NotEqual(WEB.U(154530), id, 0);

            layoutId = id;
        }

        internal int LayoutID { get { return layoutId; } }
    }
}
