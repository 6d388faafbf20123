/*
 * Shows a styled background as a RelativeLayout: a fill color, an image placed by a
 * scale-and-translate matrix chosen from an alignment setting, and an optional solid or gradient
 * overlay on top. ApplyTheme reads the style and calls SetImage and SetOverlay. When the image
 * view reports a new drawable, OnImageChanged picks the alignment and rebuilds the matrix, which
 * OnMeasure also does once the size is known. In gyro mode, ResumeGyro registers an accelerometer
 * listener and OnSensorChanged shifts the stored base matrix by the device tilt, kept inside the
 * image's spare area; PauseGyro and Dispose unregister it.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MitaDex;
using TextUtils = Android.Text.TextUtils;
using Color = Android.Graphics.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;

namespace Pelvedor {
class DWBackgroundView : RelativeLayout, ISensorEventListener {
	/// <summary>
	/// Static and incremented for every overlay created, so each overlay gets a new id across all
	/// instances; the fill view's Below rule refers to it.
	/// </summary>
	static int OVERLAY_ID = 19999;
	const int IMAGE_ID = 9998;

	DWImageView _image;

	View _overlay;
	View _fill;
	Matrix _matrix;
	bool _disposed;

	SensorManager _sensorManager;
	RectangleF    _gyroBounds;
	PointF        _gyroStart;
	bool          _gyroEnabled;

    /// <summary>
    /// Static, so sensor updates of all instances of this view are serialized on one lock.
    /// </summary>
    static readonly object _gyroLock = new object();

	Style _style;
	internal bool ForceScale { get; set; }
	internal DWImageView Image { get { return _image; } }

	internal bool SimpleBackgroundStyling { get; set; }
	static int BackgroundResolutionFraqtion { get { return 1; } }
		

	public DWBackgroundView(Context context)
		: base(context) {
		Initialize();
	}

	public DWBackgroundView(Context context, IAttributeSet attrs)
		: base(context, attrs) {
		Initialize();
	}

	public DWBackgroundView(Context context, IAttributeSet attrs, int defStyle)
		: base(context, attrs, defStyle) {
		Initialize();
	}

    public DWBackgroundView(IntPtr javaReference, JniHandleOwnership transfer):base(javaReference, transfer)
    {}

	void Initialize() {
		ForceScale = false;
	}

	/// <summary>
	/// Stores the measured size and hands it to the image as its requested size, then rebuilds the
	/// matrix if a drawable is present; any exception is passed to Debug and the view measures as
	/// 0x0.
	/// </summary>
	protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
		try {
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

			if (_image.IsDestroyed()) return;

			_viewDimensions = new Size(MeasuredWidth, MeasuredHeight);
			_image.RequestedDimensions = _viewDimensions;

			if (_image.Drawable != null) CalcImageMatrix();
		}catch(Exception ex){
			ex.Debug();
			try{
				this.SetMeasuredDimension(0,0);
			}catch{}
		}
	}

	Size _viewDimensions = Size.Empty;
	internal int MinWidht { get; set; }
	internal int MinHeight { get; set; }
    internal void ApplyTheme(Style style = null){
		if(style!=null) this.Style = style;
		this.Style.Assert("Background Style not set");
		this.SetBackgroundColor(this.Style.Colors["BackgroundColor"]);
		if(!this.Style.SimpleBackgroundStyling) {
			var style_based_on = 0;
			var url = this.Style.GetValueWithFallBack(new[] {
				"BackgroundImage2",
				"BackgroundImage"}, out style_based_on);
			// An out value of 0 gives a -20 offset, converted by Ios in CalcImageMatrix, which
			// shifts the image up and enlarges the height it must cover.
			this.extraBackgroundOffset = style_based_on==0 ? -20 : 0;
			this.SetImage(url);
			this.SetOverlay(this.Style.ColorWithFallback("BackgroundOverlayColor", Color.Transparent), this.Style.GetValueAsString("BackgroundOverlayGradient"));
		}
	}

	int extraBackgroundOffset = 0;

	/// <summary>
	/// An empty url clears the existing image view but keeps it. The first non-empty url creates
	/// the view at index 0, below any overlay and fill; animationDuration only takes effect on that
	/// first creation.
	/// </summary>
	internal void SetImage(string url, int animationDuration = 0) {
		if (string.IsNullOrEmpty(url)) {
			_image.NotNull(i => i.Clear());
			return;
		}
		if (_image == null) {
			_image = new DWImageView(this.Context) { Id = IMAGE_ID, Visibility = ViewStates.Visible, LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent), RequestSize = Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean ? ImageRequestSize.Fit : ImageRequestSize.Fill, Fade = false, CacheMode=CacheMode.Background, };
						
			_image.AnimationFadeDuration = animationDuration;
			this.AddView(_image,0);

			_image.OnImageChanged += OnImageChanged;
		}
		Image.ImageUrl = url;
	}

	/// <summary>
	/// Any running gyro is torn down on every change. A new drawable takes its alignment from the
	/// style's BackgroundAlignment, or Top when it is missing or negative; the matrix is only built
	/// once a height has been measured.
	/// </summary>
	void OnImageChanged(object sender = null, bool isNotDefaultImage = true, Drawable image = null) {
		if (_disposed) return;

		DestroyGyro();

		if (image == null) return;

		var mode = BackgroundBehavior.Top;
		var config_align = this.Style.GetValueAsInt("BackgroundAlignment", -1);
		if(config_align >=0){
			mode = (BackgroundBehavior)config_align;
		}
		SetBehaviour(mode);

		if (_viewDimensions.Height > 0) CalcImageMatrix();
	}

	/// <summary>
	/// Gyro uses the Default alignment (centered, aspect-fill) plus the gyro flag; any other value
	/// is cast straight to DWAlignment, so the two enums must share numbering.
	/// </summary>
	void SetBehaviour(BackgroundBehavior behavior) {
		_gyroEnabled = false;

		if (behavior == BackgroundBehavior.Gyro) {
			_alignment = DWAlignment.Default;
			_gyroEnabled = true;
		} else _alignment = (DWAlignment)behavior;
	}

	DWAlignment _alignment;
	/// <summary>
	/// Picks one uniform or per-axis scale, then offsets the scaled image by the leftover space.
	/// Example: a 1000x1000 image in a 1080x1920 view with no offset and aspect-fill gives scale
	/// max(1.08, 1.92) = 1.92, diffx = 1080 - 1920 = -840, so centering translates x by -420.
	/// Aspect-fit gives min = 1.08, diffy = 840, translate y 420.
	/// </summary>
	void CalcImageMatrix() {
		if(_image.IsDestroyed() || _image.Drawable.IsDisposed()) return;

		var extraBackgroundOffsetInPixels = extraBackgroundOffset.Ios();
		
		var matrix = _matrix = new Matrix();

		_image.SetScaleType(ImageView.ScaleType.Matrix);

		var imgw = _image.Drawable.IntrinsicWidth;
		var imgh = _image.Drawable.IntrinsicHeight;

		var vieww = Math.Max(this.MinWidht, _viewDimensions.Width);
		// With a negative offset this subtracts a negative, so the covered height grows by its
		// size, and translatey starts at the offset.
		var viewh = Math.Max(this.MinHeight, _viewDimensions.Height - extraBackgroundOffsetInPixels);

		float scalex = 1;
		float scaley = 1;
		float translatex = 0;
		float translatey = extraBackgroundOffsetInPixels;

		switch (_alignment) {
		case DWAlignment.ScaleAspectFit: case DWAlignment.Center: {
				scalex = scaley = Math.Min(vieww / (float)imgw, viewh / (float)imgh);
			}
			break;
		case DWAlignment.ScaleToFill: {
				scalex = vieww / (float)imgw;
				scaley = viewh / (float)imgh;
			};
			break;
		case DWAlignment.Tile: case DWAlignment.Hide: {
				scalex = scaley = 1;
			}
			break;
		case DWAlignment.Default:
		case DWAlignment.ScaleAspectFill: case DWAlignment.Top: case DWAlignment.Left: case DWAlignment.Right:
		case DWAlignment.TopLeft: case DWAlignment.TopRight: case DWAlignment.BottomLeft:
		case DWAlignment.BottomRight:case DWAlignment.StretchCenter:case DWAlignment.Justify:
		default: {
				scalex = scaley = Math.Max(vieww / (float)imgw, viewh / (float)imgh);
			}
			break;
		}

		var diffx = vieww - imgw * scalex;
		// Adds the offset back, so centering and bottom alignment measure against the real view
		// height.
		var diffy = viewh+extraBackgroundOffsetInPixels - imgh * scaley;

		switch (_alignment) {
		case DWAlignment.Default:
		case DWAlignment.ScaleToFill:
		case DWAlignment.ScaleAspectFit:
		case DWAlignment.ScaleAspectFill:
		case DWAlignment.Center: {
				translatex = 0.5f * diffx;
				translatey = 0.5f * diffy;

			}
			break;
		// Top keeps the starting translatey, so the image sits at the offset.
		case DWAlignment.Top: {
				translatex = 0.5f * diffx;
			}
			break;
		case DWAlignment.Bottom: {
				translatex = 0.5f * diffx;
				translatey = diffy;
			}
			break;
		case DWAlignment.Left: {
				translatey = 0.5f * diffy;
			}
			break;
		case DWAlignment.Right: {
				translatex = diffx;
				translatey = 0.5f * diffy;
			}
			break;
		case DWAlignment.TopLeft: {
			}
			break;
		case DWAlignment.TopRight: {
				translatex = diffx;
			}
			break;
		case DWAlignment.BottomLeft: {
				translatey = diffy;
			}
			break;
		case DWAlignment.BottomRight: {
				translatex = diffx;
				translatey = diffy;
			}
			break;
		case DWAlignment.Tile: case DWAlignment.Hide: case DWAlignment.StretchCenter:case DWAlignment.StretchEdge:case DWAlignment.Justify:
		default:
			translatex = translatey = 0;
			break;
		}
		// Scaling comes first, so the translation is in view pixels, not image pixels.
		matrix.PostScale(scalex, scaley);
		matrix.PostTranslate(translatex, translatey);
		_image.ImageMatrix = matrix;
	}
	/// <summary>
	/// Removes any earlier overlay and fill on each call. A byte alpha above 0.05 means any
	/// non-zero alpha. The gradient is "top,bottom" in percent of 460.Ios(); "100,100" adds
	/// nothing, and a single value or "0,0" gives a full solid overlay.
	/// </summary>
	internal void SetOverlay(Color color, string gradient) {
		_overlay.RemoveFromParent();
		_overlay.Destroy();
		_overlay = null;

		_fill.RemoveFromParent();
		_fill.Destroy();
		_fill = null;

		if (color.A > 0.05f && Theme.HasDesignerOptions) {
			int[] bounds = null;
			if (!string.IsNullOrEmpty(gradient)) bounds = gradient.Trim().Split(',').Select(i => (i.DBInt())).ToArray();
			if ((bounds != null) && (bounds.Length > 1) && (bounds[0] == 100) && (bounds[1] == 100)) return;

			_overlay = new View(this.Context) { Id = OVERLAY_ID++ };
			 AddView(_overlay);

			// Example with H = 460.Ios() and "20,60": a gradient band 0.4H tall at y 0.2H runs
			// from transparent to the color downward, and a solid fill starts at 0.6H below it.
			// With "60,20" the gradient runs bottom to top and the fill covers only 0 to 0.2H.
			if ((bounds != null) && (bounds.Length > 1) && ((bounds[0] != 0) || (bounds[1] != 0))) {
				var top = bounds[0];
				var bottom = bounds[1];

				var topCoord = (int)(top * 0.01f * 460.Ios());
				var bottomCoord = (int)(bottom * 0.01f * 460.Ios());

				var minCoord = Math.Min(topCoord, bottomCoord);
				var maxCoord = Math.Max(topCoord, bottomCoord);

				_overlay.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, maxCoord - minCoord);

				var animation = new TranslateAnimation(0, 0, 0, minCoord);
				animation.FillAfter = true;
				animation.Duration = 0;

				// Older platforms lack SetY, so a zero-length TranslateAnimation with FillAfter
				// holds the view at its offset instead.
				if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb) _overlay.SetY(minCoord);
				else _overlay.Animation = animation;

				var cs = new int[] { ColorUtil.FromAlpha(color, 0).GetHashCode(), color.GetHashCode() };
				var gradDrawable = new GradientDrawable(bottomCoord > topCoord ? GradientDrawable.Orientation.TopBottom : GradientDrawable.Orientation.BottomTop, cs);
				_overlay.DestroyBackground(false);
				gradDrawable.Register(_overlay);
				_overlay.SetBackgroundDrawable(gradDrawable);

				_fill = new View(this.Context);
				var fillParams = new LayoutParams(LayoutParams.MatchParent, bottomCoord > topCoord ? LayoutParams.MatchParent : minCoord);

				if (topCoord <= bottomCoord) fillParams.AddRule(LayoutRules.Below, _overlay.Id);
				_fill.LayoutParameters = fillParams;

				if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb) _fill.SetY(bottomCoord > topCoord ? bottomCoord : 0);
				else _fill.Animation = animation;


				AddView(_fill);
				_fill.SetBackgroundColor(color);
			} else _overlay.SetBackgroundColor(color);

		}
	}

	void DestroyGyro() {
		PauseGyro();
		_sensorManager = null;
	}
    /// <summary>
    /// Only acts in gyro mode. On the first call it zooms the base matrix by 1.09 about the view
    /// center, then, after that change is posted, records the zoomed matrix as the new base and
    /// derives bounds centered on zero. Example: a scaled width of 1200 in a 1080 view gives a
    /// range of 120, so x may move from -60 to 60. Every call resets the start point so the next
    /// reading becomes the reference.
    /// </summary>
    internal void ResumeGyro() {
		if (_disposed || !_gyroEnabled) return;

		if (_sensorManager == null) {
			_sensorManager = (SensorManager)Application.MainContext.ApplicationContext.GetSystemService(Context.SensorService);
			_image.DrawingCacheEnabled = false;
			_image.DestroyDrawingCache();
			zoom(1.09f);
			_image.Post(() => {
				_matrix = new Matrix(_image.ImageMatrix);
				var matr = new float[9];
				_matrix.GetValues(matr);
				var horRange = _image.Drawable.IntrinsicWidth * matr[Matrix.MscaleX] - _image.RequestedDimensions.Width;
				var verRange = _image.Drawable.IntrinsicHeight * matr[Matrix.MscaleY] - _image.RequestedDimensions.Height;
				_gyroBounds = new RectangleF(-0.5f * horRange, -0.5f * verRange, horRange, verRange);
			});
		}

		_sensorManager.RegisterListener(this, _sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Game);
		_gyroStart = PointF.Empty;
	}

	float _prevX;
	float _prevY;
	/// <summary>
	/// Readings are scaled by 12, with x negated. The first reading after a reset becomes the
	/// origin, offsets are clamped to the gyro bounds, and each event may move at most 7 pixels per
	/// axis. Example: previous x 0 and target 20 gives 7. The result translates a copy of the base
	/// matrix, so offsets never accumulate.
	/// </summary>
	public void OnSensorChanged(SensorEvent e) {
		if (_disposed) return;

		lock (_gyroLock) {
			var compressX = e.Values[0]*-12f;
			var compressY = e.Values[1]*12f;

			//Set start reference point
			if (_gyroStart == PointF.Empty) {
				_gyroStart.X = compressX;
				_gyroStart.Y = compressY;
				_prevX = compressX;
				_prevY = compressY;
			}

			compressX -= _gyroStart.X;
			compressY -= _gyroStart.Y;

			var x = _gyroBounds.Contains(compressX, 0) ? compressX : (compressX < 0 ? _gyroBounds.Left : _gyroBounds.Right);
			var y = _gyroBounds.Contains(0, compressY) ? compressY : (compressY < 0 ? _gyroBounds.Top : _gyroBounds.Bottom);

			var deltaX = x - _prevX;
			var deltaY = y - _prevY;
			if (Math.Abs(deltaX) > 7) {
				x = _prevX + Math.Sign(deltaX) * 7;
			}
			if (Math.Abs(deltaY) > 7) {
				y = _prevY + Math.Sign(deltaY) * 7;
			}

			_prevX = x;
			_prevY = y;

			//Compute matrix
			var matrix = new Matrix(_matrix);
			matrix.PostTranslate(x, y);

			var image = _image;
			if (image != null) {
				image.ImageMatrix = matrix;
				image.Invalidate();
			}
		}
	}

	internal void PauseGyro() {
		if (_sensorManager != null) _sensorManager.UnregisterListener(this);
	}

	public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy) {}

	/// <summary>
	/// Runs its cleanup only once. It unsubscribes from image changes before destroying the image
	/// so later callbacks cannot reach this view; the handlers also check _disposed.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing && !_disposed) {
			_disposed = true;

            // extra cleanup code beyond what is on the base class
			DestroyGyro();

            if (_image != null) {
            	_image.OnImageChanged -= OnImageChanged;
            	_image.Destroy();
            	_image = null;
			}

            _overlay.Destroy();
            _overlay = null;

            _fill.Destroy();
            _fill = null;
        }
        base.Dispose(disposing);
    }

	/// <summary>
	/// Scales a copy of the base matrix about the view center, so repeated calls replace the zoom
	/// rather than compounding it; does nothing until a matrix exists.
	/// </summary>
	internal void zoom(float scale) {
		if (_image == null || _matrix == null) return;

		var matrix = new Matrix(_matrix);
		matrix.PostScale(scale, scale, 0.5f * _image.RequestedDimensions.Width, 0.5f * _image.RequestedDimensions.Height);
		_image.ImageMatrix = matrix;
		_image.Invalidate();
	}
	internal Style Style {
		// Without an explicit style, it is fetched from the context on every read.
		get { return _style ?? Pelvedor.Style.FetchByContext(this.Context); }
		set { _style = value; }
	}
	global::Android.Views.ViewStates _visibility;
	/// <summary>
	/// The getter returns the last value set here, not the base view's state; before any set it
	/// returns Visible, the enum's default.
	/// </summary>
	public override ViewStates Visibility {
		get{ return _visibility; }
		set{ _visibility = value; base.Visibility = value; }
	}
}

}
