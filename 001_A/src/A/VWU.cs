/*
 * Hosts a ZXing camera scanner with an optional laser strip and message overlay. The parameterless
 * constructor uses default options without a laser. The callback constructor builds QR and
 * one-dimensional formats with TryHarder when no options are given, and enables the laser by
 * default. OnCreateView inflates the root and creates the children but does not attach them.
 * OnShow attaches them and starts the laser; OnHide stops the laser and detaches them. ail and OZI
 * pause and resume scanning, guarded by isPaused. JZI shuts the camera down, and OnDestroyView
 * destroys all views.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Pelvedor;
using ZXing;
using ZXing.Mobile;

namespace A
{
    internal sealed class VWU : BaseFragment
    {
        private ZXingSurfaceView scannerView;
        private FrameLayout rootLayout;
        private ImageView laserImage;
        private TextView messageView;
        private TranslateAnimation laserAnimation;
        /// <summary>
        /// Makes pausing and resuming idempotent: ail returns at once when already paused, and OZI
        /// returns at once when not paused.
        /// </summary>
        private bool isPaused;
        private MobileBarcodeScanningOptions scanningOptions;
        private System.Action<Result> callback;
        private bool addLaserImage;
        private string text;

        public VWU()
        {
            // No callback is set here, so Callback stays null unless it is assigned before
            // OnCreateView hands it to the scanner view.
            ScanningOptions = MobileBarcodeScanningOptions.Default;
            AddLaserImage = false;
            Text = string.Empty;
        }

        public VWU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public VWU(System.Action<Result> resultCallback, MobileBarcodeScanningOptions options = null, bool withLaserImage = true)
        {
            Callback = resultCallback;
            // Passing null options selects the format list built by CreateDefaultOptions.
            ScanningOptions = options ?? CreateDefaultOptions();
            AddLaserImage = withLaserImage;
            Text = string.Empty;
        }

        internal MobileBarcodeScanningOptions ScanningOptions
        {
            get { return scanningOptions; }
            set { scanningOptions = value; }
        }

        internal System.Action<Result> Callback
        {
            get { return callback; }
            set { callback = value; }
        }

        internal bool AddLaserImage
        {
            get { return addLaserImage; }
            set { addLaserImage = value; }
        }

        internal string Text
        {
            get { return text; }
            set { text = value; }
        }

        private MobileBarcodeScanningOptions CreateDefaultOptions()
        {
            var a = MobileBarcodeScanningOptions.Default;

            // QR_CODE and each one-dimensional format are added as entries of their own.
            // TryHarder trades speed for more thorough decoding.
            a.PossibleFormats.Add(BarcodeFormat.QR_CODE);
            a.PossibleFormats.AddRange(new[] { BarcodeFormat.CODABAR, BarcodeFormat.CODE_39, BarcodeFormat.CODE_93,
                BarcodeFormat.CODE_128, BarcodeFormat.EAN_8, BarcodeFormat.EAN_13, BarcodeFormat.ITF,
                BarcodeFormat.RSS_14, BarcodeFormat.RSS_EXPANDED, BarcodeFormat.UPC_A, BarcodeFormat.UPC_E,
                BarcodeFormat.MSI });

            a.TryHarder = true;

            return a;
        }

        public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
        {
            // The root is inflated with no parent, so its layout parameters are assigned here.
            rootLayout = (FrameLayout)layoutInflater.Inflate(2130903179, null);
            rootLayout.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);            

            // Any exception while building the children is logged and swallowed. The root is still
            // returned, possibly with some children unset.
            try
            {
                // Options and Callback are read now, so later changes to them do not reach this
                // scanner view.
                scannerView = new ZXingSurfaceView(base.Activity, ScanningOptions, Callback);
                scannerView.LayoutParameters = new FrameLayout.LayoutParams(-1, -1);

                if (AddLaserImage)
                {
                    laserImage = new DWImageView(base.Activity);
                    // The laser strip is 10 px tall and stretched across the width by FitXy.
                    laserImage.LayoutParameters = new FrameLayout.LayoutParams(-1, 10);
                    laserImage.SetScaleType(ImageView.ScaleType.FitXy);
                    laserImage.SetImageResource(2130837659);

                    messageView = new TextView(base.Activity);
                    messageView.LayoutParameters = new FrameLayout.LayoutParams(-1, -2) { Gravity = GravityFlags.Bottom };
                    messageView.Text = Text;
                    messageView.TextSize = 18;
                    messageView.SetPadding(10, 10, 10, 10);
                    // Text is read once here. A non-empty text gets a translucent gray band behind
                    // it; an empty one leaves the background transparent.
                    messageView.SetBackgroundColor(!string.IsNullOrEmpty(Text) ? ColorUtil.FromAlpha(Android.Graphics.Color.Gray, 0.4f) : Android.Graphics.Color.Transparent);
                    messageView.SetTextColor(Android.Graphics.Color.White);

                    // Moves the strip vertically from the top (0) to the bottom (1) of the parent
                    // with x fixed. It lasts 1800 ms, repeats without end (-1), and reverses each
                    // time, so it sweeps down and back.
                    laserAnimation = new TranslateAnimation(Android.Views.Animations.Dimension.Absolute, 0, Android.Views.Animations.Dimension.Absolute, 0, Android.Views.Animations.Dimension.RelativeToParent, 0, Android.Views.Animations.Dimension.RelativeToParent, 1);
                    laserAnimation.Duration = 1800;
                    laserAnimation.RepeatCount = -1;
                    laserAnimation.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                    laserAnimation.Interpolator = new AccelerateDecelerateInterpolator();
                }
            }
            catch (Exception ex)
            {
                var log = ZWI.IU(WEB.U(208414) + ex);
            }

            return rootLayout;
        }

        /// <summary>
        /// Children are attached here and removed in OnHide, so each OnShow adds them again.
        /// RemoveFromParent first detaches a view from any earlier parent.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            if (!scannerView.IsDestroyed())
            {
                if (!object.ReferenceEquals(scannerView.Parent, rootLayout))
                {
                    rootLayout.AddView(scannerView.RemoveFromParent());
                }
            }

            if (!laserImage.IsDestroyed())
            {
                if (!object.ReferenceEquals(laserImage.Parent, rootLayout))
                {
                    rootLayout.AddView(laserImage.RemoveFromParent());
                }
            }

            if (!messageView.IsDestroyed())
            {
                if (!object.ReferenceEquals(messageView.Parent, rootLayout))
                {
                    rootLayout.AddView(messageView.RemoveFromParent());
                }
            }

            // The laser starts only when AddLaserImage is set, matching OnCreateView, which builds
            // the strip only then.
            if (AddLaserImage)
            {
                UIManager.Post(StartLaser);
            }
        }

        public override void OnHide()
        {
            // The animation is cleared before the children are removed, so none keeps running off
            // screen.
            if (!laserImage.IsDestroyed())
            {
                laserImage.ClearAnimation();
            }

            // All children are removed so the next OnShow can attach them again.
            rootLayout.NotDestroyed((FrameLayout layout) => { layout.RemoveAllViews(); });
            
            base.OnHide();
        }

        internal void ail()
        {
            if (isPaused)
            {
                return;
            }

            // The flag is set before pausing, so a repeated call returns at once. Any exception
            // from clearing the animation is swallowed.
            isPaused = true;
            scannerView.NotDestroyed((ZXingSurfaceView view) => { view.Pause(); });

            if (!laserImage.IsDestroyed())
            {
                try
                {
                    laserImage.ClearAnimation();
                }
                catch
                {
                }
            }
        }

        internal void OZI()
        {
            if (!isPaused)
            {
                return;
            }

            isPaused = false;
            // The scanner resumes first; the laser animation is then restarted through UIManager
            // when enabled.
            scannerView.NotDestroyed((ZXingSurfaceView view) => { view.Resume(); });

            if (AddLaserImage)
            {
                UIManager.Post(() => laserImage.NotDestroyed(ResumeLaserAnimation));
            }
        }

        internal void JZI()
        {
            // Passes null to ShutdownCamera and leaves isPaused unchanged.
            scannerView.NotDestroyed((ZXingSurfaceView view) => { view.ShutdownCamera(null); });
        }

        public override void OnDestroyView()
        {
            // The views are destroyed in order, laser, scanner, message and root, before the base
            // runs.
            laserImage.Destroy();            
            scannerView.Destroy();
            messageView.Destroy();
            rootLayout.Destroy();
            base.OnDestroyView();
        }

        private void StartLaser()
        {
            laserImage.NotDestroyed(StartLaserAnimation);
        }

        private void StartLaserAnimation(ImageView image)
        {
            // StartAnimation restarts the shared animation from its beginning.
            image.StartAnimation(laserAnimation);
        }
       
        private void ResumeLaserAnimation(ImageView image)
        {
            // Resuming starts the same animation object afresh rather than continuing where it
            // stopped.
            image.StartAnimation(laserAnimation);
        }
    }

}
