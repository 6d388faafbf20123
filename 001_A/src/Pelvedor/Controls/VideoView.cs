/*
 * Turns this signature-drawing view into a form input. Each time a finger lifts, a background task
 * renders the strokes to PNG, optionally over an anti-copy background. It stores the image as a
 * data URI in Value and pushes it into the bound parameter through Bind. The style supplies the
 * stroke color, Reset clears the drawing and pushes null, and disposal raises OnDispose before
 * detaching its handlers.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Media;
using Android.Content.Res;
using Android.Runtime;
using System.Threading.Tasks;
using Pelvedor.DataModel;

namespace Pelvedor.Controls
{
    sealed class VideoView : Valvonix.Signature.Droid.SignatureView, IInputContol, IDisposeNotifier
    {
        private Style _style;
        public event Action OnDispose;
        private IControlDataBinding _binding;
        private WSInputParameter _parameterBinding;
        private bool _enableAntiCopyProtection;

        #region ~(des)tructor(s)
        // just for the Designer XMLs 
        public VideoView(Context Context) : base(Context) { this._initialize(); }

        internal VideoView(Context Context, IControlDataBinding Binding) : base(Context)
        {
            this.Binding = Binding;
            this._initialize();
        }

        public VideoView(Context Context, IControlDataBinding Binding, Style Style) : base(Context)
        {
            // A null style falls back to the context default here; the other constructors get the
            // same fallback inside _initialize.
            this._style = Style ?? Style.Create(Context);
            this.Binding = Binding;
            this._initialize();
        }

        private void _initialize()
        {
            this.SetBackgroundColor(global::Android.Graphics.Color.White);
            // Only a non-white template color replaces the stroke color, since white strokes would
            // not show on the white background set just above.
            this._style = this._style ?? Style.Create(this.Context);
            var strokeColor = _style.Colors[StyleKeys.Template];
            if (strokeColor != global::Android.Graphics.Color.White)
                this.StrokeColor = strokeColor;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    // Keeps ancestor views from intercepting the rest of the gesture, so move
                    // events reach the drawing.
                    this.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    Task.Run(async delegate {
                        try
                        {
                            // The drawing is snapshotted as base64 before the PNG export and
                            // reloaded on the main thread once the export finishes.
                            var base64 = this.SaveAsBase64();
                            if (this.EnableAntiCopyProtection)
                            {
                                var imageBytes = await this.SaveAsPngBytesWithAntiCopyBackgroundAsync(10, "Copyright © SHA67YB", "Division of G4NGIM Police", "{0}", "{1} NPP-{2}");
                                Common.Helpers.MainThread.Run(() => this.LoadAsBase64(base64));
                                // Value becomes a string of the form "data:image/png;base64,..."
                                // holding the exported bytes.
                                Value = $"data:image/png;base64,{Convert.ToBase64String(imageBytes)}";
                            }
                            else
                            {
                                var imageBytes = await this.SaveAsPngBytesAsync(10);
                                Common.Helpers.MainThread.Run(() => this.LoadAsBase64(base64));
                                Value = $"data:image/png;base64,{Convert.ToBase64String(imageBytes)}";
                            }
                            // Runs on the background task after Value is set, so the parameter
                            // receives the newest image. Any exception is only written to the
                            // console, and Value keeps its previous image.
                            Bind();
                        }
                        catch(Exception e)
                        { Console.WriteLine(e); }
                    });
                    break;
            }
            // The base view handles every action, so drawing proceeds whatever this switch did.
            return base.OnTouchEvent(ev);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers run on the UI thread before being removed and cleared, and only when
                // disposing is true.
                Common.Helpers.UIThread.Invoke(OnDispose);
                Pelvedor.Delegate.RemoveAll(OnDispose);
                OnDispose = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        internal bool EnableAntiCopyProtection
        {
            get => this._enableAntiCopyProtection;
            set => this._enableAntiCopyProtection = value;
        }

        #region IInputControl members
        public IControlDataBinding Binding
        {
            get => _binding;
            set => _binding = value;
        }
        public object Value { get; set; }
        public bool IsRequired { get; set; } = false;
        public string DataType { get; set; }
        public WSInputParameter ParameterBinding
        {
            get => _parameterBinding;
            set
            {
                _parameterBinding = value;
                // Lowercases and strips the multipart prefix, for example
                // "Multipart/Form-Data;image/png" becomes "image/png", and a null type becomes "".
                DataType = (value.DataType ?? string.Empty).ToLower().Replace("multipart/form-data;", string.Empty);
            }
        }
        public void Bind()
        {
            // Without a parameter binding, Bind does nothing.
            if (ParameterBinding != null)
                ParameterBinding.Populate(GetValue());
        }
        public bool Validate()
        {
            // Always succeeds; IsRequired is not consulted.
            return true;
        }
        public bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;
            return Validate();
        }
        public object GetValue()
        {
            return Value;
        }
        public void Reset()
        {
            _reset();
        }
        #endregion

        private void _reset()
        {
            // Clears the strokes and Value, then Bind pushes null into the parameter.
            Clear();
            Value = null;

            Bind();
        }
    }
}
