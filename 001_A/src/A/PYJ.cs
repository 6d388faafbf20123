/*
 * Declares a sealed subclass of ARJ with only a default constructor and the JNI handle constructor
 * the Android runtime uses to wrap existing Java objects.
 */
namespace A
{
    using System;

    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Webkit;

    using Pelvedor;
    using Pelvedor.Controls.ActionBar;

    using Fragment = Android.Support.V4.App.Fragment;
    using View = Android.Views.View;
    using WebView = Pelvedor.DWWebView;

    internal sealed class PYJ : ARJ
    {
        public PYJ()
        {
        }

        public PYJ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
