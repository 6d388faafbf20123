/*
 * Declares a sealed subclass of PN that adds only a default constructor and the JNI handle
 * constructor the Android runtime uses to wrap existing Java objects.
 */
namespace A
{
    using System;

    using Android;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;

    using Pelvedor;
    using Pelvedor.Controls.ActionBar;

    [FLJ("Shake")]
    [Android.Runtime.Preserve(AllMembers = true)]
    [OLJ("DCB1E29E-A068-4F67-B152-8F9C126451F1", "Shake")]
    internal sealed class AYJ : PN
    {
        public AYJ()
        {
        }

        public AYJ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
