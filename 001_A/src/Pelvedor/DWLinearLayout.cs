/*
 * A LinearLayout that serves as a layout-template container, with its own Style, a data binding
 * and a plain Value slot. It can reverse the order in which its children are drawn, and it caches
 * its visibility just as DWLabel does. Orientation can be set from Android's enum or from the
 * nested enum, which maps both spellings onto two values. Saved instance state covers this view
 * only, not its children, and drawing stops once the view is disposed.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Util;

using Application = Android.App.Application;
using Pelvedor;
using Android.Views;
using Pelvedor.Droid;

namespace Pelvedor
{
    partial class DWLinearLayout : LinearLayout, ILayoutTemplateControl
    {
        /// <summary>
        /// Returns only what was last set through this property, starting at Visible.
        /// </summary>
        ViewStates _visibility;
        public override ViewStates Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                base.Visibility = value;
            }
        }
        /// <summary>
        /// vertical is 0 and horizontal is 1, and the capitalised members alias them, so
        /// Orientation.Vertical == Orientation.vertical is true.
        /// </summary>
        internal enum Orientation
        {
            vertical, horizontal,
            // The spelling of Android.Widget.Orientation, as the layout code and subclasses write it.
            Vertical = vertical, Horizontal = horizontal
        }
        /// <summary>
        /// Returns this, so setting the orientation can be chained onto construction.
        /// </summary>
        public DWLinearLayout SetOrientation(global::Android.Widget.Orientation o)
        {
            base.Orientation = o;
            return this;
        }
        /// <summary>
        /// Inside subclasses Orientation names the enum above; this takes it as the Android orientation.
        /// </summary>
        internal DWLinearLayout SetOrientation(Orientation o)
        {
            // Any value other than vertical maps to horizontal. For example,
            // Orientation.Horizontal equals horizontal and so becomes Android Horizontal.
            return SetOrientation(o == Orientation.vertical ? global::Android.Widget.Orientation.Vertical : global::Android.Widget.Orientation.Horizontal);
        }
        /// <summary>
        /// Stays null when the view is built from only a Context or a JNI handle. The style
        /// constructors turn a null style into new Style(null).
        /// </summary>
        internal new Pelvedor.Style Style { get; set; }
        public DWLinearLayout(Context ctx) : base(ctx)
        {
        }

        public DWLinearLayout(Context ctx, Pelvedor.Style style) : base(ctx)
        {
            Style = style ?? new Pelvedor.Style(null);
        }

        public DWLinearLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DWLinearLayout(Context ctx, IControlDataBinding dataBinding, Pelvedor.Style style) : base(ctx)
        {
            Binding = dataBinding;
            Style = style ?? new Style(null);
        }

        /// <summary>
        /// This maps onto ChildrenDrawingOrderEnabled, so Android asks GetChildDrawingOrder for an
        /// order only while this is true.
        /// </summary>
        internal bool InvertDrawingOrder
        {
            get { return ChildrenDrawingOrderEnabled; }
            set { ChildrenDrawingOrderEnabled = value; }
        }
        /// <summary>
        /// The order is reversed. With 3 children, i=0 draws child 2, i=1 draws child 1 and i=2
        /// draws child 0, so the first child added ends up on top.
        /// </summary>
        protected override int GetChildDrawingOrder(int childCount, int i)
        {
            if (!InvertDrawingOrder)
                return base.GetChildDrawingOrder(childCount, i);
            return childCount - i - 1;
        }
       
        bool _disposed;
        /// <summary>
        /// Follows the same rules as DWLabel: nothing is drawn after disposal, and drawing errors
        /// are logged rather than thrown.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                if (!_disposed)
                    base.OnDraw(canvas);
            }
            catch (Java.Lang.StackOverflowError)
            {
                System.Log.Debug("Warning: View stack too large");
            }
            catch (Exception ex)
            {
                System.Log.Debug("Error: Cannot draw DWLinearLayout");
                ex.Debug();
            }
        }
        #region ILayoutTemplateControl implementation
        public IControlDataBinding Binding
        {
            get;
            set;
        }

        /// <summary>
        /// A plain stored value with no conversion. DWLocationControl keeps its coordinate string
        /// here.
        /// </summary>
        public virtual Object Value
        {
            get; set;
        }

        #endregion
        protected override void DispatchSaveInstanceState(SparseArray container)
        {
            // Save only this view's state, not that of its children
            DispatchFreezeSelfOnly(container);
        }

        /// <summary>
        /// Paired with the save above: if only one of them were self-only, children would be asked
        /// to restore state that was never saved.
        /// </summary>
        protected override void DispatchRestoreInstanceState(SparseArray container)
        {
            // Restore only this view's state, not that of its children
            DispatchThawSelfOnly(container);
        }
        public event Action OnDispose;
        /// <summary>
        /// The disposal order matters: the flag is set first so OnDraw stops, then the subscribers
        /// are notified once and the event is cleared before the base view is released.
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
    }
}
