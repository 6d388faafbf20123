/*
 * A barcode-scanning fragment built on ZXing's ZXingSurfaceView. OnCreateView creates the scanner
 * with the options and callback. When AddLaserImage is set, it also creates a laser strip, a
 * bottom caption and a looping sweep animation. OnShow decides whether the camera runs, puts the
 * views back into the container and starts the laser. OnHide stops the laser, turns the camera off
 * and empties the container, so each OnShow has to add the views again. Pause and Resume are
 * guarded by isPaused; ForceCloseCamera shuts the camera down, and OnDestroyView destroys every
 * view.
 */
using System;

using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using Pelvedor;

using ZXing;
using ZXing.Mobile;

namespace A
{
	/// <summary>
	/// Fragment za skeniranje barkoda.
	/// </summary>
	internal sealed class VNL: BW
	{
		private ZXingSurfaceView scanner;
		private FrameLayout container;
		private ImageView laser;
		private TextView tv;
		private TranslateAnimation ta;

		private bool isPaused;
		private MobileBarcodeScanningOptions scanningOptions;

		private Action<Result> callback;

		private bool addLaserImage;

		private string text;

		/// <summary>
		/// This is set only by the callback constructor. When it is null, OnShow always turns the
		/// camera on.
		/// </summary>
		private readonly OO portalProcess;

		/// <summary>
		/// Nova instanca fragmenta za skeniranje barkoda koja nema odredjene vrednosti svojstava.
		/// </summary>
		public VNL()
		{
			// The callback constructor runs these defaults first and then overwrites them, so only
			// Text keeps its empty value there.
			ScanningOptions = MobileBarcodeScanningOptions.Default;
			AddLaserImage = false;
			Text = string.Empty;
		}

		public VNL(IntPtr a, Android.Runtime.JniHandleOwnership b)
			: base(a, b) { }

		/// <summary>
		/// Nova instanca fragmenta za skeniranje barkoda sa definisanim callback-om za skenirani rezultat,
		/// opcijama skeniranja i dodavanjem/nedodavanjem lasera na slici u pozadini.
		/// </summary>
		/// <param name="callback">Callback koji prima rezultat skeniranja.</param>
		/// <param name="scanningOptions">Opcije skeniranja</param>
		/// <param name="addLaserImage">Definiše da li korisnički interfejs treba da sadrži laser ili ne.</param>
		/// <param name="portalProcess">Prosledjuje se radi praćenja za koju akciju se skenira barkod.</param>
		public VNL(Action<Result> callback, MobileBarcodeScanningOptions scanningOptions = null, bool addLaserImage = true, OO portalProcess = null)
			: this()
		{
			Callback = callback;
			// A null argument gives the broader format list below, not the plain default used by
			// the parameterless constructor.
			ScanningOptions = scanningOptions ?? GetDefaultOptionsForExtraMobileCameraScannerSharedBarcode();
			AddLaserImage = addLaserImage;
			this.portalProcess = portalProcess;
		}

		internal MobileBarcodeScanningOptions ScanningOptions { get { return scanningOptions; } set { scanningOptions = value; } }
		internal Action<Result> Callback { get { return callback; } set { callback = value; } }
		internal bool AddLaserImage { get { return addLaserImage; } set { addLaserImage = value; } }
		internal string Text { get { return text; } set { text = value; } }

		private MobileBarcodeScanningOptions GetDefaultOptionsForExtraMobileCameraScannerSharedBarcode()
		{
			MobileBarcodeScanningOptions ret = MobileBarcodeScanningOptions.Default;

			// The list adds QR codes plus twelve one-dimensional formats. TryHarder makes ZXing
			// spend more time per frame to find a code.
			ret.PossibleFormats.Add(BarcodeFormat.QR_CODE);
			ret.PossibleFormats.AddRange(new[] { BarcodeFormat.CODABAR, BarcodeFormat.CODE_39, BarcodeFormat.CODE_93, BarcodeFormat.CODE_128, BarcodeFormat.EAN_8, BarcodeFormat.EAN_13, BarcodeFormat.ITF, BarcodeFormat.RSS_14, BarcodeFormat.RSS_EXPANDED, BarcodeFormat.UPC_A, BarcodeFormat.UPC_E, BarcodeFormat.MSI });

			ret.TryHarder = true;

			return ret;
		}

		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			container = (FrameLayout) layoutInflater.Inflate(Resource.Layout.barcodescanner, null);
			container.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			try
			{
				// If creating the scanner or the laser views throws, the error is only logged. The
				// empty container is still returned, and the fields created after the failure stay
				// null.
				scanner = new ZXingSurfaceView(Activity, ScanningOptions, Callback);
				scanner.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

				if(AddLaserImage)
				{
					laser = new DWImageView(Activity);
					// The laser is a strip 10 pixels tall across the full width; FitXy stretches
					// the image to fill it.
					laser.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 10);
					laser.SetScaleType(ImageView.ScaleType.FitXy);
					laser.SetImageResource(Resource.Drawable.laser);

					tv = new TextView(Activity);
					tv.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Bottom };
					tv.Text = Text;
					tv.TextSize = 18.0f;
					tv.SetPadding(10, 10, 10, 10);
					// The translucent gray backing appears only when there is text; an empty
					// caption stays transparent.
					tv.SetBackgroundColor(!string.IsNullOrEmpty(Text) ? UG.Q(Color.Gray, 0.4f) : Color.Transparent);
					tv.SetTextColor(Color.White);

					// animacija lasera

					ta = new TranslateAnimation(Android.Views.Animations.Dimension.Absolute, 0.0f, Android.Views.Animations.Dimension.Absolute, 0.0f, Android.Views.Animations.Dimension.RelativeToParent, 0.0f, Android.Views.Animations.Dimension.RelativeToParent, 1.0f);
					ta.Duration = 1800;
					ta.RepeatCount = -1;
					ta.RepeatMode = global::Android.Views.Animations.RepeatMode.Reverse;
					ta.Interpolator = new AccelerateDecelerateInterpolator();
				}
			}
			catch(Exception ex)
			{
				YK.QL(string.Concat("Scanner exception ", ex));
			}

			return container;
		}

		public override void OnShow()
		{
			base.OnShow();

			// Resume starts true only without a portal process. For an XZN it is true only when
			// that process's item is AppData.CurrentItem and that item's content lock reports
			// locked. Any other process type leaves it false, so the camera stays off.
			bool resume = portalProcess == null;

			if(portalProcess is XZN)
				resume = portalProcess.ApplicationItem == AppData.CurrentItem && AppData.CurrentItem?.ContentLock?.IsLocked == true;

			YK.H("VNL", string.Concat("ApplicationProcess: ", portalProcess?.GetType().Name ?? "[Unknown]", ": ", portalProcess?.ApplicationItem.Caption, " - ", resume ? "Active" : "Inactive"));
			
			if(scanner != null)
				scanner.CameraActive = resume;

			if(!scanner.aje())
			{
				// OnHide removes all views, so each view is detached from any parent and re-added
				// unless the container already holds it.
				if(scanner.Parent != container)
					container.AddView(scanner.RemoveFromParent());
			}

			if(!laser.aje())
			{
				if(laser.Parent != container)
					container.AddView(laser.RemoveFromParent());
			}

			if(!tv.aje())
			{
				if(tv.Parent != container)
					container.AddView(tv.RemoveFromParent());
			}

			if(AddLaserImage)
			{
				// The animation start is posted rather than run here, so it begins on a later pass
				// of the UI loop.
				UIManager.Post(new Action(StartLaserAnimation));
			}
		}

		public override void OnHide()
		{
			if(!laser.aje())
				laser.ClearAnimation();

			if(scanner != null)
				scanner.CameraActive = false;

			// nuluje se sadrzaj
			container.NotDestroyed(fl => fl.RemoveAllViews());

			base.OnHide();
		}

		internal void Pause()
		{
			if(isPaused)
				return;

			// Setting the flag first makes repeated Pause calls return early. Resume acts only
			// after a Pause.
			isPaused = true;
			scanner.NotDestroyed(s => s.Pause());

			if(!laser.aje())
			{
				try
				{
					// A failure while clearing the animation is ignored, so Pause still completes
					// after the scanner has been paused.
					laser.ClearAnimation();
				}
				catch { }
			}
		}

		internal void Resume()
		{
			if(!isPaused)
				return;

			isPaused = false;
			scanner.NotDestroyed(s => s.Resume());

			if(AddLaserImage)
			{
				// This posts the same laser animation as OnShow through a separate method.
				UIManager.Post(new Action(StartLaserAnimation2));
			}
		}

		internal void ForceCloseCamera()
		{
			// Only the camera is shut down here; isPaused and the views are left as they are.
			scanner.NotDestroyed(s => s.ShutdownCamera());
		}

		public override void OnDestroyView()
		{
			// Every view is destroyed before the base class tears down the fragment's view.
			laser.Destroy();
			scanner.Destroy();
			tv.Destroy();
			container.Destroy();

			base.OnDestroyView();
		}

		private void StartLaserAnimation()
		{
			laser.NotDestroyed(l => l.StartAnimation(ta));
		}

		private void StartLaserAnimation2()
		{
			laser.NotDestroyed(l => l.StartAnimation(ta));
		}
	}
}
