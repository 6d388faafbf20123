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
			if (attrs != null)
				AdjustViewBounds = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "adjustViewBounds", false);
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
