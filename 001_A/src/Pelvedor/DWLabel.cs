/*
 * An Android TextView that acts as a layout-template control, with its text exposed as Value. It
 * keeps its own copies of the text, the visibility and the max-line count, so each reads back
 * exactly as it was last set. Drawing stops once the view is disposed, and disposal notifies
 * OnDispose subscribers a single time.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using MitaDex;
using Application = Android.App.Application;
using String = System.String;
using Android.Graphics;
using Pelvedor;

namespace Pelvedor
{
    class DWLabel : TextView, ILayoutTemplateControl
    {
        /// <summary>
        /// Null until Text is first assigned, so until then the getter falls back to whatever text
        /// the view itself holds.
        /// </summary>
        string _text;
        public new string Text
        {
            get { return _text ?? base.Text; }
            // A null value is stored as empty, so after any assignment the getter never returns
            // null, even though the view receives the value unchanged.
            set
            {
                _text = value ?? string.Empty;
                base.Text = value;
            }
        }
        internal bool Linkify { get; set; }
        internal EventHandler LinkClick { get; set; }
        internal Pelvedor.Style Style { get; set; }
        ViewStates _visibility;
        /// <summary>
        /// The getter returns the cached value, which starts at the enum default (Visible, which is
        /// 0) and does not follow visibility changes made on the Java side.
        /// </summary>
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
        /// GetMaxLines returns Int32.MaxValue until SetMaxLines has been called, because only this
        /// override updates the cache.
        /// </summary>
        int _maxLines = Int32.MaxValue;
        public override void SetMaxLines(int maxlines)
        {
            base.SetMaxLines(maxlines);
            _maxLines = maxlines;
        }
        public int GetMaxLines()
        {
            return _maxLines;
        }
        public DWLabel(Context ctx) : base(ctx)
        {
            Initialize();
        }
        public DWLabel(Context ctx, IAttributeSet attr)
            : base(ctx, attr)
        {
            Initialize();
        }
        public DWLabel(Context ctx, IControlDataBinding dataBinding, Pelvedor.Style style)
            : base(ctx)
        {
            Binding = dataBinding;
            Style = style;
            Initialize();
        }

        public DWLabel(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        bool _disposed;
        /// <summary>
        /// After Dispose, drawing is skipped. Stack overflows from very deep view trees, and any
        /// other drawing error, are logged instead of crashing the app.
        /// </summary>
        protected override void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            try
            {
                if (!_disposed)
                    base.OnDraw(canvas);
            }
            catch (Java.Lang.StackOverflowError)
            {
                System.Log.Debug("Warning: View stack to large");
            }
            catch (Exception ex)
            {
                System.Log.Debug("Error: Cannot draw DWLabel");
                ex.Debug();
            }
        }
        
        void Initialize()
        {
        }

        public event Action OnDispose;
        /// <summary>
        /// The flag is set before the subscribers are notified, so any redraw from then on is
        /// skipped. The event is then unwired and cleared so that a second Dispose cannot notify
        /// anyone again.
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
        #region ILayoutTemplateControl implementation
        public IControlDataBinding Binding
        {
            get;
            set;
        }
        /// <summary>
        /// Reading Value gives the Text property. Writing it converts the object with
        /// Global.DBString first, so a round trip returns the converted string rather than the
        /// original object.
        /// </summary>
        public Object Value
        {
            get { return Text; }
            set { Text = Global.DBString(value); }
        }

        #endregion
    }
}
