using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Image view that loads its picture by image id or URL (ImageUrl) through the app's image cache,
	/// can show a default picture meanwhile or instead, tints its picture (Color), sizes itself after
	/// the picture (ImageScaleType) and can be pinch-zoomed once EnableZoom is called.
	/// </summary>
	class DWImageView : ImageView, ILayoutTemplateControl
	{
		/// <summary>
		/// How the view sizes itself after its picture. Default and Stretch leave the size to the
		/// layout; KeepAspectDownOnly never makes the view larger than the picture; AutoAdjustHeight
		/// takes the width it gets and the height that keeps the picture's proportions,
		/// AutoAdjustWidth the other way round; iPhoneTrueSize shows the picture at its size in iPhone
		/// points, converted to this device.
		/// </summary>
		internal enum DWScaleType
		{
			Default,
			Stretch,
			KeepAspectDownOnly,
			AutoAdjustHeight,
			AutoAdjustWidth,
			iPhoneTrueSize
		}

		internal class MeasurementEventArgs : EventArgs
		{
			public int Width { get; private set; }
			public int Height { get; private set; }

			public MeasurementEventArgs(int width, int height)
			{
				Width = width;
				Height = height;
			}
		}

		string imageUrl;
		DWImageProxy proxy;
		Color color;
		bool hasColor;
		DWScaleType imageScaleType = DWScaleType.Default;
		bool disposed;

		public DWImageView(Context context) : base(context)
		{
		}

		public DWImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public DWImageView(Context context, IControlDataBinding dataBinding, Style style) : base(context)
		{
			Binding = dataBinding;
			Style = style;
		}

		public DWImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal Style Style { get; set; }

		#region Events

		/// <summary>
		/// Raised whenever the shown picture changes; isNotDefaultImage is false for the default
		/// picture and for no picture.
		/// </summary>
		public event ImageChangedEventHandler OnImageChanged;

		// The name other versions of the screens use for OnImageChanged.
		public event ImageChangedEventHandler DrawableChanged
		{
			add { OnImageChanged += value; }
			remove { OnImageChanged -= value; }
		}

		/// <summary>
		/// Raised when loading ImageUrl ends: success with the loaded picture, or failure with null.
		/// </summary>
		public event ImageChangedEventHandler ImageSet;

		public event EventHandler OnLoadingComplete;

		/// <summary>
		/// Raised after each measure with the measured size.
		/// </summary>
		public event EventHandler<MeasurementEventArgs> OnMeasured;

		public event Action OnDispose;

		/// <summary>
		/// Raised when Visibility is set to another value, e.g. so that a frame around the image can
		/// follow it.
		/// </summary>
		public new event EventHandler OnVisibilityChanged;

		public override ViewStates Visibility
		{
			get { return base.Visibility; }
			set
			{
				if (base.Visibility == value)
					return;
				base.Visibility = value;
				OnVisibilityChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Loading

		public ImageRequestSize RequestSize { get; set; } = ImageRequestSize.Mobile;

		/// <summary>
		/// Asked of the server with the picture, so it sends a picture of about this size; empty for
		/// the picture's own size.
		/// </summary>
		public System.Drawing.Size RequestedDimensions { get; set; } = System.Drawing.Size.Empty;

		public CacheMode CacheMode { get; set; } = CacheMode.Lru;

		/// <summary>
		/// Shown while ImageUrl loads, and when it is empty or fails to load.
		/// </summary>
		public bool ShowDefaultImage { get; set; }

		/// <summary>
		/// Loaded instead of ImageUrl when that is empty or fails to load.
		/// </summary>
		public string DefaultImageUrl { get; set; }

		/// <summary>
		/// A loaded picture fades in over AnimationFadeDuration milliseconds, unless it came straight
		/// from memory.
		/// </summary>
		public bool Fade { get; set; } = true;

		public int AnimationFadeDuration { get; set; } = 300;

		public bool IsLoading
		{
			get { return proxy != null && proxy.IsLoading; }
		}

		/// <summary>
		/// Image id or URL of the picture; setting it starts loading it. Setting the same value again
		/// does nothing while that picture is shown or loading.
		/// </summary>
		public string ImageUrl
		{
			get { return imageUrl; }
			set
			{
				if (disposed)
					return;
				if (value == imageUrl && (Drawable != null || IsLoading))
					return;
				imageUrl = value;
				Load(value, true);
			}
		}

		void Load(string url, bool fallBackToDefaultUrl)
		{
			CancelLoading();

			if (string.IsNullOrEmpty(url))
			{
				ShowFallback(fallBackToDefaultUrl);
				return;
			}

			var application = Runtime.ApplicationInstance;
			var loader = application == null ? null : application.AppImageCache;
			var request = loader == null ? null : loader.GetImage(this, url, RequestedDimensions, RequestSize, CacheMode);
			if (request == null)
			{
				LoadFailed(fallBackToDefaultUrl);
				return;
			}

			proxy = request;
			if (request.IsLoaded)
			{
				LoadSucceeded(request, request.Image, false);
				return;
			}

			if (ShowDefaultImage)
				ShowDrawable(DefaultDrawable, false, false);

			request.OnLoaded += (sender, e) => Post(() =>
			{
				if (proxy == request && !disposed)
					LoadSucceeded(request, request.Image, Fade);
			});
			request.OnError += (sender, e) => Post(() =>
			{
				if (proxy == request && !disposed)
				{
					proxy = null;
					LoadFailed(fallBackToDefaultUrl);
				}
			});
			request.Load(this);
		}

		void LoadSucceeded(DWImageProxy request, Drawable drawable, bool fade)
		{
			if (drawable == null)
			{
				LoadFailed(true);
				return;
			}
			ShowDrawable(drawable, true, fade && !request.FromMemory);
			ImageSet?.Invoke(this, true, drawable);
			OnLoadingComplete?.Invoke(this, EventArgs.Empty);
		}

		void LoadFailed(bool fallBackToDefaultUrl)
		{
			ShowFallback(fallBackToDefaultUrl);
			ImageSet?.Invoke(this, false, null);
			OnLoadingComplete?.Invoke(this, EventArgs.Empty);
		}

		void ShowFallback(bool fallBackToDefaultUrl)
		{
			if (fallBackToDefaultUrl && !string.IsNullOrEmpty(DefaultImageUrl) && DefaultImageUrl != imageUrl)
			{
				Load(DefaultImageUrl, false);
				return;
			}
			ShowDrawable(ShowDefaultImage ? DefaultDrawable : null, false, false);
		}

		static Drawable DefaultDrawable
		{
			get
			{
				var application = Runtime.ApplicationInstance;
				return application == null || application.ImageCache == null ? null : application.ImageCache.DefaultValue;
			}
		}

		void CancelLoading()
		{
			if (proxy != null)
			{
				var old = proxy;
				proxy = null;
				old.Dispose();
			}
		}

		/// <summary>
		/// Stops loading and shows no picture; the next ImageUrl, even the same one, loads again.
		/// </summary>
		public void Clear()
		{
			CancelLoading();
			imageUrl = null;
			if (!MemoryUtils.IsDisposed(this))
				base.SetImageDrawable(null);
		}

		#endregion

		#region Showing

		/// <summary>
		/// Shows the picture as it is, in place of what ImageUrl would load.
		/// </summary>
		public void SetImage(Drawable drawable)
		{
			CancelLoading();
			ShowDrawable(drawable, drawable != null, false);
		}

		public void SetDrawable(Drawable drawable)
		{
			SetImage(drawable);
		}

		void ShowDrawable(Drawable drawable, bool isNotDefaultImage, bool fade)
		{
			if (MemoryUtils.IsDestroyed(this))
				return;
			if (drawable != null && hasColor)
				drawable = drawable.Mutate().SetColor(color);
			base.SetImageDrawable(drawable);
			if (fade && drawable != null && AnimationFadeDuration > 0)
				StartAnimation(new AlphaAnimation(0f, 1f) { Duration = AnimationFadeDuration });
			OnImageChanged?.Invoke(this, isNotDefaultImage, drawable);
		}

		/// <summary>
		/// Tint of the picture: the picture's shape in this colour (see AndroidExtensions.SetColor).
		/// </summary>
		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				hasColor = true;
				var drawable = Drawable;
				if (drawable != null)
					drawable.Mutate().SetColor(value);
				Invalidate();
			}
		}

		#endregion

		#region Size

		public DWScaleType ImageScaleType
		{
			get { return imageScaleType; }
			set
			{
				imageScaleType = value;
				RequestLayout();
			}
		}

		/// <summary>
		/// The view is never measured taller than this (0: no limit).
		/// </summary>
		public int MaxImageHeight { get; set; }

		/// <summary>
		/// When set, the picture is drawn only within the view's own bounds, also inside a parent that
		/// does not clip its children.
		/// </summary>
		public bool ClipToBounds { get; set; }

		protected override void OnDraw(Canvas canvas)
		{
			if (ClipToBounds)
				canvas.ClipRect(new Rect(0, 0, Width, Height));
			base.OnDraw(canvas);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var drawable = Drawable;
			int imageWidth = drawable == null ? 0 : drawable.IntrinsicWidth;
			int imageHeight = drawable == null ? 0 : drawable.IntrinsicHeight;

			if (imageWidth <= 0 || imageHeight <= 0 || imageScaleType == DWScaleType.Default || imageScaleType == DWScaleType.Stretch)
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
				FinishMeasure(MeasuredWidth, MeasuredHeight);
				return;
			}

			int width, height;
			switch (imageScaleType)
			{
				case DWScaleType.AutoAdjustHeight:
					width = Available(widthMeasureSpec, imageWidth);
					height = (int)Math.Round(width * (double)imageHeight / imageWidth);
					break;
				case DWScaleType.AutoAdjustWidth:
					height = Available(heightMeasureSpec, imageHeight);
					width = (int)Math.Round(height * (double)imageWidth / imageHeight);
					break;
				case DWScaleType.iPhoneTrueSize:
					width = imageWidth.Ios();
					height = imageHeight.Ios();
					Fit(ref width, ref height, widthMeasureSpec, heightMeasureSpec);
					break;
				default: // KeepAspectDownOnly
					width = imageWidth;
					height = imageHeight;
					Fit(ref width, ref height, widthMeasureSpec, heightMeasureSpec);
					break;
			}
			FinishMeasure(width, height);
		}

		static int Available(int measureSpec, int natural)
		{
			return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? natural : MeasureSpec.GetSize(measureSpec);
		}

		/// <summary>
		/// Shrinks the size, keeping its proportions, until it fits the limits of the specs.
		/// </summary>
		static void Fit(ref int width, ref int height, int widthMeasureSpec, int heightMeasureSpec)
		{
			if (MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Unspecified && width > MeasureSpec.GetSize(widthMeasureSpec))
			{
				var max = MeasureSpec.GetSize(widthMeasureSpec);
				height = (int)Math.Round(height * (double)max / width);
				width = max;
			}
			if (MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Unspecified && height > MeasureSpec.GetSize(heightMeasureSpec))
			{
				var max = MeasureSpec.GetSize(heightMeasureSpec);
				width = (int)Math.Round(width * (double)max / height);
				height = max;
			}
		}

		void FinishMeasure(int width, int height)
		{
			if (MaxImageHeight > 0 && height > MaxImageHeight)
				height = MaxImageHeight;
			SetMeasuredDimension(width, height);
			OnMeasured?.Invoke(this, new MeasurementEventArgs(width, height));
		}

		#endregion

		#region Zoom

		ScaleGestureDetector zoomDetector;
		float maxZoom = 3f;
		float zoom = 1f;

		/// <summary>
		/// From now on a pinch zooms the picture, between its fitted size and MaxZoom times that.
		/// </summary>
		public void EnableZoom()
		{
			if (zoomDetector == null)
				zoomDetector = new ScaleGestureDetector(Context, new ZoomListener(this));
		}

		public void SetMaxZoom(float value)
		{
			maxZoom = Math.Max(1f, value);
			if (zoom > maxZoom)
				ApplyZoom(maxZoom, Width / 2f, Height / 2f);
		}

		void ApplyZoom(float value, float focusX, float focusY)
		{
			zoom = Math.Max(1f, Math.Min(maxZoom, value));
			var matrix = new Matrix();
			matrix.SetScale(zoom, zoom, focusX, focusY);
			SetScaleType(zoom > 1f ? ScaleType.Matrix : ScaleType.FitCenter);
			ImageMatrix = matrix;
			Invalidate();
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (zoomDetector != null)
			{
				zoomDetector.OnTouchEvent(e);
				return true;
			}
			return base.OnTouchEvent(e);
		}

		sealed class ZoomListener : ScaleGestureDetector.SimpleOnScaleGestureListener
		{
			readonly WeakReference<DWImageView> view;

			public ZoomListener(DWImageView view)
			{
				this.view = new WeakReference<DWImageView>(view);
			}

			public override bool OnScale(ScaleGestureDetector detector)
			{
				DWImageView target;
				if (!view.TryGetTarget(out target) || target.IsDestroyed())
					return false;
				target.ApplyZoom(target.zoom * detector.ScaleFactor, detector.FocusX, detector.FocusY);
				return true;
			}
		}

		#endregion

		#region ILayoutTemplateControl

		public IControlDataBinding Binding { get; set; }

		/// <summary>
		/// The bound value is the picture's image id or URL.
		/// </summary>
		public object Value
		{
			get { return ImageUrl; }
			set { ImageUrl = Global.DBString(value); }
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
				CancelLoading();
				OnDispose?.Invoke();
				OnDispose = null;
				OnImageChanged = null;
				ImageSet = null;
				OnLoadingComplete = null;
				OnMeasured = null;
			}
			base.Dispose(disposing);
		}
	}
}
