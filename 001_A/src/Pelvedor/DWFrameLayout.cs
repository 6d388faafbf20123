/*
 * Makes a FrameLayout carry a data binding, a style and a settable value, and guards its drawing
 * and disposal. Dispose sets a flag and raises OnDispose. OnDraw checks that flag and stops
 * drawing afterwards. It also logs draw failures instead of letting them propagate.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
    internal class DWFrameLayout : FrameLayout, ILayoutTemplateControl
    {
        /// <summary>
        /// Holds the last value given to the Visibility setter. The getter returns this rather than
        /// the base view's state, and before any assignment it is Visible, the enum's zero value.
        /// </summary>
        private global::Android.Views.ViewStates _visibility;
        bool _disposed = false;

        internal Style Style { get; set; }

        public override ViewStates Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                base.Visibility = value;
            }
        }

        public DWFrameLayout(global::Android.Content.Context ctx) : base(ctx)
        { }

        public DWFrameLayout(global::System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        public DWFrameLayout(Context ctx, IControlDataBinding dataBinding, Style style) : base(ctx)
        {
            Binding = dataBinding;
            Style = style;
        }

        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                if(!_disposed)
                    base.OnDraw(canvas);
            }
            catch (Java.Lang.StackOverflowError)
            {
                System.Log.Debug("Warning: View stack to large");
            }
            catch (Exception error)
            {
                System.Log.Debug("Error: Cannot draw DWFrameLayout");
                error.Debug(showStackTrace:false);
            }
        }

        /// <summary>Event raised when the component is disposed</summary>
        public event Action OnDispose;

        /// <summary>
        /// The _disposed flag makes the handlers run only once, even if Dispose is called again.
        /// They are dispatched first, then unwired and released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                OnDispose.Dispatch();
                OnDispose.Unwire();
                OnDispose = null;
            }

            base.Dispose(disposing);
        }

        #region ILayoutTemplateControl Members

        /// <summary>Control DataBinding</summary>
        public IControlDataBinding Binding { get; set; }

        /// <summary>State value of the control</summary>
        public virtual object Value { get; set; }

        #endregion
    }
}
