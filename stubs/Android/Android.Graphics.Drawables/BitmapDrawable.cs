// Stand-in for Mono.Android's Android.Graphics.Drawables.BitmapDrawable: draws a bitmap stretched over its bounds,
// or tiled over them once a tile mode is set.
using Android.Graphics;

namespace Android.Graphics.Drawables
{
	public partial class BitmapDrawable : Drawable
	{
		private readonly Paint paint = new Paint(PaintFlags.FilterBitmap);
		private Shader.TileMode? tileModeX;
		private Shader.TileMode? tileModeY;

		public BitmapDrawable(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		/// <summary>res gives the screen density on a device; bitmaps here are drawn at their own size.</summary>
		public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : this(bitmap)
		{
		}

		protected BitmapDrawable(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Bitmap Bitmap { get; private set; }

		public Paint Paint
		{
			get { return paint; }
		}

		public override int IntrinsicWidth
		{
			get { return Bitmap == null ? -1 : Bitmap.Width; }
		}

		public override int IntrinsicHeight
		{
			get { return Bitmap == null ? -1 : Bitmap.Height; }
		}

		public void SetTileModeXY(Shader.TileMode? xmode, Shader.TileMode? ymode)
		{
			tileModeX = xmode;
			tileModeY = ymode;
		}

		public override int Alpha
		{
			get { return paint.Alpha; }
			set { paint.Alpha = value; }
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
			paint.SetColorFilter(colorFilter);
			base.SetColorFilter(colorFilter);
		}

		// Where the bitmap sits in the bounds; Fill (the default) stretches it over them, other values place it at its
		// own size (each direction that is not filled).
		public Android.Views.GravityFlags Gravity { get; set; } = Android.Views.GravityFlags.Fill;

		Rect Placed(Rect b)
		{
			int g = (int)Gravity, w = Bitmap.Width, h = Bitmap.Height;
			int horizontal = g & (int)Android.Views.GravityFlags.HorizontalGravityMask, vertical = g & (int)Android.Views.GravityFlags.VerticalGravityMask;
			int left = b.Left, right = b.Right, top = b.Top, bottom = b.Bottom;
			if (horizontal != (int)Android.Views.GravityFlags.FillHorizontal)
			{
				left = horizontal == (int)Android.Views.GravityFlags.Left ? b.Left : horizontal == (int)Android.Views.GravityFlags.Right ? b.Right - w : b.Left + (b.Width() - w) / 2;
				right = left + w;
			}
			if (vertical != (int)Android.Views.GravityFlags.FillVertical)
			{
				top = vertical == (int)Android.Views.GravityFlags.Top ? b.Top : vertical == (int)Android.Views.GravityFlags.Bottom ? b.Bottom - h : b.Top + (b.Height() - h) / 2;
				bottom = top + h;
			}
			return new Rect(left, top, right, bottom);
		}

		public override void Draw(Canvas canvas)
		{
			if (Bitmap == null)
				return;
			Rect b = Gravity == Android.Views.GravityFlags.Fill ? Bounds : Placed(Bounds);
			if (tileModeX == null && tileModeY == null)
			{
				canvas.DrawBitmap(Bitmap, null, b, paint);
				return;
			}
			// A tiled bitmap starts its first tile at the bounds' top-left corner; an unset direction clamps.
			var shader = new BitmapShader(Bitmap, tileModeX ?? Shader.TileMode.Clamp, tileModeY ?? Shader.TileMode.Clamp);
			var m = new Matrix();
			m.SetTranslate(b.Left, b.Top);
			shader.SetLocalMatrix(m);
			paint.SetShader(shader);
			canvas.DrawRect(b, paint);
			paint.SetShader(null);
		}
	}
}
