/*
 * Hosts a ZXing camera scan view with an optional sweeping laser line and caption, switching the
 * camera on or off as the fragment is shown, hidden, paused or resumed. OnCreateView builds the
 * views without attaching them to the container; OnShow attaches them and starts the animation,
 * and OnHide detaches them all again, so each show re-adds them. The Pause and Resume pair share
 * the _paused flag, and the optional controller decides whether the camera runs at all.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZXing.Mobile;
using Android.Views.Animations;
using Android.Content;
using ZXing;
using Color = Android.Graphics.Color;
using Path = System.IO.Path;
using AnimationType = Android.Views.Animations.Dimension;
using Pelvedor.Widgets;
using Android.Graphics;

namespace Pelvedor
{

    class ScannerFragment : BaseFragment
    {
        ZXingSurfaceView scanner;
        FrameLayout containerFrame;
        ImageView laser;
        TextView textBottom;
        TranslateAnimation _laserAnimation;
        /// <summary>
        /// Set only by Pause and cleared only by Resume, so repeated calls of either are no-ops.
        /// </summary>
        bool _paused;

        /// <summary>
        /// Null means the camera always runs on show; a lock controller limits it to a locked
        /// current item.
        /// </summary>
        readonly WidgetBase _controller;
        internal MobileBarcodeScanningOptions ScanningOptions { get; set; }
        internal Action<Result> Callback { get; set; }
        internal bool AddLaserImage { get; set; }
        internal string Text { get; set; }

        public ScannerFragment()
        {
            ScanningOptions = MobileBarcodeScanningOptions.Default;
            // Unlike the callback constructor, this one leaves the laser and caption off by
            // default.
            AddLaserImage = false;
            Text = string.Empty;
        }

        public ScannerFragment(System.IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner)
            : base(ptr, owner)
        {
        }

        public ScannerFragment(Action<Result> scanResultCallback, MobileBarcodeScanningOptions options = null, bool laser = true, WidgetBase controller = null)
        {
            Callback = scanResultCallback;
            // A null options argument gets the broad format list below instead of the plain
            // default.
            ScanningOptions = options ?? GetDefaultOptions();
            AddLaserImage = laser;
            Text = string.Empty;
            _controller = controller;
        }

        MobileBarcodeScanningOptions GetDefaultOptions()
        {
            var o = MobileBarcodeScanningOptions.Default;
            o.PossibleFormats.Add(BarcodeFormat.QR_CODE);
            o.PossibleFormats.AddRange(new[] { BarcodeFormat.CODABAR, BarcodeFormat.CODE_39, BarcodeFormat.CODE_93, BarcodeFormat.CODE_128,
                BarcodeFormat.EAN_8, BarcodeFormat.EAN_13, BarcodeFormat.ITF, BarcodeFormat.RSS_14, BarcodeFormat.RSS_EXPANDED,
                BarcodeFormat.UPC_A, BarcodeFormat.UPC_E, BarcodeFormat.MSI });
            // Accuracy is favoured over speed when decoding.
            o.TryHarder = true;
            return o;
        }

        public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
        {
            containerFrame = (FrameLayout)layoutInflater.Inflate(Resource.Layout.QRSurfaceViewController, null);
            containerFrame.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            try
            {
                // The scanner is created here but only added to the container in OnShow.
                scanner = new ZXingSurfaceView(Activity, ScanningOptions, Callback);
                scanner.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);

                if (AddLaserImage)
                {
                    laser = new DWImageView(Activity);
                    // A full-width strip 10 pixels high; FitXy stretches the drawable to fill it.
                    laser.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, 10);
                    laser.SetScaleType(ImageView.ScaleType.FitXy);
                    laser.SetImageResource(Resource.Drawable.scan_line);

                    textBottom = new global::Android.Widget.TextView(Activity)
                    {
                        LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent)
                        {
                            Gravity = GravityFlags.Bottom
                        }

                    };
                    textBottom.Text = Text;
                    textBottom.TextSize = 18f;
                    textBottom.SetPadding(10, 10, 10, 10);
                    // The translucent gray band is shown only behind non-empty text.
                    textBottom.SetBackgroundColor(!string.IsNullOrEmpty(Text) ? Color.Gray.FromAlpha(0.4f) : Color.Transparent);
                    textBottom.SetTextColor(Color.White);

                    // X stays at 0 while Y runs from 0 to 1 of the parent's height, so the line
                    // sweeps from top to bottom.
                    _laserAnimation = new TranslateAnimation(AnimationType.Absolute, 0, AnimationType.Absolute, 0, AnimationType.RelativeToParent, 0, AnimationType.RelativeToParent, 1);
                    _laserAnimation.Duration = 1800;
                    // A repeat count of -1 repeats forever, and Reverse makes each pass run back
                    // the other way.
                    _laserAnimation.RepeatCount = -1;
                    _laserAnimation.RepeatMode = RepeatMode.Reverse;
                    _laserAnimation.Interpolator = new AccelerateDecelerateInterpolator();
                }
            }
            catch (System.Exception e)
            {
                // A failure is only logged; the empty container is still returned.
                Log.Info("Create Surface View Failed: " + e);
            }

            return containerFrame;
        }

        public override void OnShow()
        {
            base.OnShow();

            // Any controller other than LCUnlockController leaves the camera off.
            var enableCamera = _controller == null;

            if (_controller is LCUnlockController)
                enableCamera = _controller?.ApplicationItem == AppData.CurrentItem && AppData.CurrentItem?.ContentLock?.IsLocked == true;


            Log.InfoWithCategory("qrcode", $"Camera[{_controller?.GetType().Name ?? "No lock controller"}] for {_controller?.ApplicationItem.Caption}:" + (enableCamera ? "ON" : "OFF"));
            if (scanner != null)
            {
                scanner.CameraActive = enableCamera;
            }

            if (!scanner.IsDestroyed() && scanner.Parent != containerFrame)
            {
                // Each view is detached from any former parent first, because Android will not add
                // a view that already has one. Adding the scanner, then the laser, then the
                // caption stacks the caption on top.
                containerFrame.AddView(scanner.RemoveFromParent());
            }

            if (!laser.IsDestroyed() && laser.Parent != containerFrame)
            {
                containerFrame.AddView(laser.RemoveFromParent());
            }

            if (!textBottom.IsDestroyed() && textBottom.Parent != containerFrame)
            {
                containerFrame.AddView(textBottom.RemoveFromParent());
            }

            if (AddLaserImage)
            {
                // The animation start is posted to run after the current UI pass, once the views
                // have just been attached.
                UIManager.Post(() =>
                {
                    laser.NotDestroyed((l) => l.StartAnimation(_laserAnimation));
                });
            }
        }

        public override void OnHide()
        {
            if (!laser.IsDestroyed())
            {
                laser.ClearAnimation();
            }

            if (scanner != null)
            {
                scanner.CameraActive = false;
            }
            // Emptying the container is what lets the next OnShow add the views back.
            containerFrame.NotDestroyed((c) => c.RemoveAllViews());

            base.OnHide();
        }

        internal void Pause()
        {
            if (_paused)
                return;

            _paused = true;
            scanner.NotDestroyed((s) => s.Pause());
            if (!laser.IsDestroyed())
            {
                try
                {
                    // Errors while clearing the animation are ignored so that pausing still
                    // completes.
                    laser.ClearAnimation();
                }
                catch
                {
                }
            }
        }

        internal void Resume()
        {
            if (!_paused)
                return;

            _paused = false;

            scanner.NotDestroyed((s) => s.Resume());
            if (AddLaserImage)
            {
                // Restarts the sweep that Pause cleared.
                UIManager.Post(() =>
                {
                    laser.NotDestroyed((l) => l.StartAnimation(_laserAnimation));
                });
            }
        }

        internal void ShutDown()
        {
            // This stops the camera without touching _paused, so Resume does not undo it.
            scanner.NotDestroyed((s) => s.ShutdownCamera());
        }

        public override void OnDestroyView()
        {
            // Each view is destroyed before the base class tears down the fragment's view.
            laser.Destroy();
            scanner.Destroy();
            textBottom.Destroy();
            containerFrame.Destroy();

            base.OnDestroyView();
        }
    }
}
