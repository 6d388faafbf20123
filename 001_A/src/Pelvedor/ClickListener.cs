/*
 * Bridges Android's View.IOnClickListener to a managed Click event whose DataEventArgs carry the
 * clicked view.
 */
using System;
using A;
using Android.Runtime;
using Android.Views;

namespace Pelvedor
{
    internal sealed class ClickListener : Java.Lang.Object, View.IOnClickListener
    {
        public event EventHandler<DataEventArgs<View>> Click;

        public ClickListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ClickListener(Action<View> onClick)
        {
            // The Action is wrapped in a handler that unpacks e.Data, so onClick receives the view
            // itself.
            Click += (sender, e) => WG.N<View>(onClick, e.Data);
        }

        public void OnClick(View v)
        {
            // This listener is the sender, and the arguments are given as a lambda rather than a
            // built object.
            WG.Q<DataEventArgs<View>>(Click, this, () => new DataEventArgs<View>(v));
        }
    }
}
