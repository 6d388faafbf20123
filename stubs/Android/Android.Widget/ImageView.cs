// Stand-in for Mono.Android's Android.Widget.ImageView: a view that shows a drawable, scaled as its scale type says.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class ImageView : View
	{
		Drawable drawable;

		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs == null)
				return;
			AdjustViewBounds = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "adjustViewBounds", false);
			int src = attrs.GetAttributeResourceValue(LayoutInflater.AndroidNamespace, "src", 0);
			if (src != 0)
				SetImageResource(src);
		}

		public ImageView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Drawable Drawable
		{
			get { return drawable; }
		}

		public virtual void SetImageDrawable(Drawable drawable)
		{
			if (this.drawable == drawable)
				return;
			this.drawable = drawable;
			RequestLayout();
			Invalidate();
		}

		public virtual void SetImageBitmap(Bitmap bm)
		{
			SetImageDrawable(bm != null ? new BitmapDrawable(bm) : null);
		}

		public virtual void SetImageResource(int resId)
		{
			SetImageDrawable(resId == 0 ? null : Resources.GetDrawable(resId));
		}

		ScaleType scaleType = ScaleType.FitCenter;

		public virtual void SetScaleType(ScaleType scaleType)
		{
			if (scaleType == null)
				throw new ArgumentNullException("scaleType");
			this.scaleType = scaleType;
			Invalidate();
		}

		public bool AdjustViewBounds { get; private set; }

		public virtual void SetAdjustViewBounds(bool adjustViewBounds)
		{
			AdjustViewBounds = adjustViewBounds;
			if (adjustViewBounds)
				scaleType = ScaleType.FitCenter;
			RequestLayout();
		}

		public int MaxHeight { get; private set; } = int.MaxValue;

		public int MaxWidth { get; private set; } = int.MaxValue;

		public virtual void SetMaxHeight(int maxHeight)
		{
			MaxHeight = maxHeight;
			RequestLayout();
		}

		public virtual void SetMaxWidth(int maxWidth)
		{
			MaxWidth = maxWidth;
			RequestLayout();
		}

		public Matrix ImageMatrix { get; set; }

		// The drawable's size and the padding, as a device measures an image view: no drawable measures 0 (a wrap_content
		// view without an image takes no room); with adjustViewBounds a side that is not exact follows the image's aspect.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = 0, h = 0;
			float aspect = 0f;
			bool resizeWidth = false, resizeHeight = false;
			if (drawable != null)
			{
				w = Math.Max(1, drawable.IntrinsicWidth);
				h = Math.Max(1, drawable.IntrinsicHeight);
				if (AdjustViewBounds)
				{
					resizeWidth = MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Exactly;
					resizeHeight = MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Exactly;
					aspect = (float)w / h;
				}
			}
			int horizontal = PaddingLeft + PaddingRight, vertical = PaddingTop + PaddingBottom;
			if (!resizeWidth && !resizeHeight)
			{
				SetMeasuredDimension(ResolveSize(Math.Max(w + horizontal, SuggestedMinimumWidth), widthMeasureSpec), ResolveSize(Math.Max(h + vertical, SuggestedMinimumHeight), heightMeasureSpec));
				return;
			}
			int width = AdjustedSize(w + horizontal, MaxWidth, widthMeasureSpec), height = AdjustedSize(h + vertical, MaxHeight, heightMeasureSpec);
			if (Math.Abs((float)(width - horizontal) / (height - vertical) - aspect) > 0.0000001f)
			{
				bool done = false;
				if (resizeWidth)
				{
					int newWidth = (int)(aspect * (height - vertical)) + horizontal;
					if (!resizeHeight)
						width = AdjustedSize(newWidth, MaxWidth, widthMeasureSpec);
					if (done = newWidth <= width)
						width = newWidth;
				}
				if (!done && resizeHeight)
				{
					int newHeight = (int)((width - horizontal) / aspect) + vertical;
					if (!resizeWidth)
						height = AdjustedSize(newHeight, MaxHeight, heightMeasureSpec);
					if (newHeight <= height)
						height = newHeight;
				}
			}
			SetMeasuredDimension(width, height);
		}

		static int AdjustedSize(int desired, int max, int measureSpec)
		{
			int size = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.AtMost:
					return Math.Min(Math.Min(desired, size), max);
				case MeasureSpecMode.Exactly:
					return size;
				default:
					return Math.Min(desired, max);
			}
		}

		// How the image is fitted into the view.
		public sealed class ScaleType : Java.Lang.Object
		{
			public static readonly ScaleType Matrix = new ScaleType("MATRIX");
			public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
			public static readonly ScaleType FitStart = new ScaleType("FIT_START");
			public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
			public static readonly ScaleType FitEnd = new ScaleType("FIT_END");
			public static readonly ScaleType Center = new ScaleType("CENTER");
			public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
			public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");

			readonly string name;

			ScaleType(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				return name;
			}
		}
	}
}
