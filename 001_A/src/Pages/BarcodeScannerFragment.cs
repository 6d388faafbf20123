/*
 * Hosts a barcode scanner view in a full-screen frame, with an optional animated laser line and
 * caption strip over it. OnCreateView only builds the views. OnShow attaches them to the frame in
 * scanner, laser, caption order, and OnHide removes them all, so show and hide can repeat over one
 * set of views. Pause and Resume share the isPaused flag so each acts once per change, and they
 * also stop or restart the laser animation. Scan results pass from the scanner view straight to
 * Callback.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using ZXing;
using ZXing.Mobile;
using Pelvedor;
using SR = global::Android.Resource.String;
using String = System.String;
using Android.Appwidget;
using Android.Views.Animations;
using Dimension = Android.Views.Animations.Dimension;

namespace Pages
{
    internal sealed class BarcodeScannerFragment : BaseFragment
    {
        /// <summary>
        /// Created in OnCreateView; stays null if its construction throws.
        /// </summary>
        ZXingSurfaceView zXingScannerView;
        Android.Widget.FrameLayout frameLayout;
        Android.Widget.ImageView imageView;
        Android.Widget.TextView textView;
        private TranslateAnimation _imageAnimation;

        /// <summary>
        /// Parameterless form: plain default options, no laser or caption, and no Callback.
        /// </summary>
        public BarcodeScannerFragment()
            : base()
        {
            this.ScanningOptions = MobileBarcodeScanningOptions.Default;
            this.AddLaserImage = false;
            this.Text = string.Empty;
        }

        /// <summary>
        /// Used when the runtime re-creates the object from a Java handle; properties keep their
        /// type defaults, so ScanningOptions and Text are null and AddLaserImage is false.
        /// </summary>
        public BarcodeScannerFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// When no options are given, GetDefaultScanningOptions supplies them; the laser and
        /// caption are on unless addLaserImage is false.
        /// </summary>
        public BarcodeScannerFragment(Action<ZXing.Result> callback, MobileBarcodeScanningOptions scanningOptions = null, bool addLaserImage = true)
            : base()
        {
            this.Callback = callback;
            this.ScanningOptions = scanningOptions ?? GetDefaultScanningOptions();
            this.AddLaserImage = addLaserImage;
            this.Text = string.Empty;
        }

        /// <summary>
        /// Guards Pause and Resume so a repeated call does nothing.
        /// </summary>
        private bool isPaused;

        internal MobileBarcodeScanningOptions ScanningOptions { get; set; }
        internal Action<ZXing.Result> Callback { get; set; }
        internal bool AddLaserImage { get; set; }
        /// <summary>
        /// Read only in OnCreateView, so it must be set before the view is created to appear in the
        /// caption.
        /// </summary>
        internal string Text { get; set; }

        /// <summary>
        /// Starts from the default options, adds two format entries (QR codes, and one bitwise
        /// combination of all 1D formats with MSI), and turns on TryHarder.
        /// </summary>
        MobileBarcodeScanningOptions GetDefaultScanningOptions()
        {
            var options = MobileBarcodeScanningOptions.Default;
            options.PossibleFormats.Add(BarcodeFormat.QR_CODE);
            options.PossibleFormats.Add(BarcodeFormat.All_1D | BarcodeFormat.MSI);
            options.TryHarder = true;
            return options;
        }

        public override global::Android.Views.View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
        {
            // Inflated without a parent; its children are added later, in OnShow.
            frameLayout = (Android.Widget.FrameLayout)layoutInflater.Inflate(Resource.Layout.ZXingView, null);
            frameLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // If building the scanner view throws, the error is logged and the frame is returned
            // with nothing to attach; the later null checks cover the missing views.
            try
            {
                zXingScannerView = new ZXingSurfaceView(Activity, ScanningOptions, Callback);
                zXingScannerView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                if (this.AddLaserImage)
                {
                    imageView = new DWImageView(Activity);
                    // A full-width strip 10 pixels high, stretched to fit by FitXy.
                    imageView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10);
                    imageView.SetScaleType(ImageView.ScaleType.FitXy);
                    imageView.SetImageResource(Resource.Drawable.LineLaser);

                    textView = new TextView(Activity);
                    textView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Bottom };
                    textView.Text = this.Text;
                    textView.TextSize = 18;
                    textView.SetPadding(10, 10, 10, 10);
                    // Gray at 40% alpha behind non-empty text, transparent otherwise, so an empty
                    // caption leaves no visible band.
                    textView.SetBackgroundColor(!string.IsNullOrEmpty(this.Text) ? Color.Gray.FromAlpha(0.4f) : Color.Transparent);
                    textView.SetTextColor(Color.White);

                    // X stays fixed while Y moves from 0 to 1 times the parent height, so the line
                    // sweeps from the top edge to the bottom edge.
                    _imageAnimation = new TranslateAnimation(Dimension.Absolute, 0f, Dimension.Absolute, 0f, Dimension.RelativeToParent, 0f, Dimension.RelativeToParent, 1f);
                    _imageAnimation.Duration = 1800;
                    _imageAnimation.RepeatCount = Animation.Infinite;
                    // Reverse mode with infinite repeats makes the line go down in 1800 ms and
                    // back up in 1800 ms, without end.
                    _imageAnimation.RepeatMode = RepeatMode.Reverse;
                    _imageAnimation.Interpolator = new AccelerateDecelerateInterpolator();
                }
            }
            catch (Exception ex)
            {
                Log.Debug("Not supported: " + ex);
            }
            return this.frameLayout;
        }

        public override void OnShow()
        {
            base.OnShow();
            // A view is added only when this frame is not already its parent, so a second OnShow
            // without OnHide adds nothing twice; Android refuses to add a child that already has a
            // parent.
            if (!this.zXingScannerView.IsNullOrDestroyed())
            {
                if (this.zXingScannerView.Parent != this.frameLayout)
                {
                    // Add order sets drawing order in a FrameLayout: scanner at the back, laser
                    // above it, caption on top.
                    this.frameLayout.AddView(this.zXingScannerView.RemoveFromParent());
                }
            }
            if (!this.imageView.IsNullOrDestroyed())
            {
                if (this.imageView.Parent != this.frameLayout)
                {
                    this.frameLayout.AddView(this.imageView.RemoveFromParent());
                }
            }

            if (!this.textView.IsNullOrDestroyed())
            {
                if (this.textView.Parent != this.frameLayout)
                {
                    this.frameLayout.AddView(this.textView.RemoveFromParent());
                }
            }
            if (AddLaserImage)
            {
                // Only when the laser was requested; the start is handed to
                // UIManager.RunOnUiThreadAsync rather than run inline.
                UIManager.RunOnUiThreadAsync(StartLaserim);
            }
        }

        public override void OnHide()
        {
            // The animation is cleared before the views are removed; the frame itself is kept for
            // the next OnShow.
            if (!this.imageView.IsNullOrDestroyed())
            {
                this.imageView.ClearAnimation();
            }
            this.frameLayout.NotDestroyed((x) => x.RemoveAllViews());
            base.OnHide();
        }

        internal void Pause()
        {
            if (this.isPaused) return;
            this.isPaused = true;
            this.zXingScannerView.NotDestroyed(x => x.Pause());
            if (!this.imageView.IsNullOrDestroyed())
            {
                try { this.imageView.ClearAnimation(); }
                catch { }
            }
        }

        internal void Resume()
        {
            // Only undoes an earlier Pause; calling it first does nothing.
            if (!this.isPaused) return;
            this.isPaused = false;
            this.zXingScannerView.NotDestroyed(x => x.Resume());
            if (this.AddLaserImage)
            {
                UIManager.RunOnUiThreadAsync(ResumeLaserim);
            }
        }

        internal void Shut()
        {
            // Stops the camera without touching isPaused.
            this.zXingScannerView.NotDestroyed(x => x.ShutdownCamera(null));
        }

        public override void OnDestroyView()
        {
            // Children are torn down before the frame that held them, then the base class.
            this.imageView.Destroy();
            this.zXingScannerView.Destroy();
            this.textView.Destroy();
            this.frameLayout.Destroy();
            base.OnDestroyView();
        }

        /// <summary>
        /// Both laser helpers start the same animation object again from its beginning.
        /// </summary>
        void StartLaserim()
        {
            this.imageView.NotDestroyed(c => c.StartAnimation(_imageAnimation));
        }

        void ResumeLaserim()
        {
            this.imageView.NotDestroyed(c => c.StartAnimation(_imageAnimation));
        }
    }
}
