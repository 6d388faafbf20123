/*
 * A multi-line Android text box that mirrors what the user types into a bound input parameter.
 * Every constructor except the JNI one runs Setup. Setup picks a style, switches the box to
 * multi-line, top-left editing and subscribes to TextChanged. After that, each text change copies
 * Text into Value and calls Bind from the other part of the class. Dispose notifies the OnDispose
 * listeners and detaches the text handler, so a disposed view no longer pushes values.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;

namespace Pelvedor
{
    partial class DWTextArea
        : global::Android.Widget.EditText
    {
        #region constructors

        /// <summary>
        /// Used when the runtime wraps an existing Java object; Setup is skipped here, so no style,
        /// input type or text handler is attached.
        /// </summary>
        public DWTextArea(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public DWTextArea(Context ctx) : this(ctx, null)
        {
        }

        public DWTextArea(Context ctx, Style style) : base(ctx)
        {
            this.Setup(style);
        }

        public DWTextArea(Context ctx, IControlDataBinding binding, Style style) : base(ctx)
        {
            this.Binding = binding;
            this.Setup(style);
        }

        void Setup(Style style = null)
        {
            // A null style falls back to the one fetched for this Context, and the local is
            // reassigned so SetFont below gets that same resolved style.
            Style = style = style ??
                Style.FetchByContext(Context);

            InputType = global::Android.Text.InputTypes.TextFlagMultiLine;
            SetSingleLine(false);
            // Top-left gravity makes the text start in the upper corner of a tall box instead of
            // being vertically centred.
            Gravity = GravityFlags.Top | GravityFlags.Left;
            TextChanged += HandleTextChanged;
            this.SetFont(style);
        }

        void HandleTextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            Value = Text;
            Bind();
        }

        #endregion

        #region public

        internal Style Style { get; private set; }

        internal int MaxCharacters
        {
            get { return maxCharacters; }
            set { maxCharacters = value; }
        }

        #endregion

        #region private

        int maxCharacters = -1;

        ViewStates _visibility;

        /// <summary>
        /// The getter returns the last value set through this property, not the native view's
        /// state, so before any set it reads ViewStates.Visible, the enum's zero value.
        /// </summary>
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

        #endregion

        public event Action OnDispose;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Listeners are notified before the event is cleared, and the text handler is
                // removed so a disposed view cannot call Bind again.
                OnDispose.Dispatch();
                OnDispose.Unwire();
                OnDispose = null;
                TextChanged -= HandleTextChanged;
            }

            base.Dispose(disposing);
        }

    }
}
