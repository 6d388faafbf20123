/*
 * Bridges Android click callbacks to a Click event that carries the clicked view in DataEventArgs.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace Pelvedor.Components.Listeners
{
    class OnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        public event EventHandler<DataEventArgs<View>> Click;
        
        public OnClickListener(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) { }

        public OnClickListener(Action<View> click)
        {
            // Unwraps the view from the event arguments before calling the supplied action.
            Click += (s, a) => click.Dispatch(a.Data);
        }

        public void OnClick(View v)
        {
            Click.Dispatch(this, () => new DataEventArgs<View>(v));
        }
    }
}
