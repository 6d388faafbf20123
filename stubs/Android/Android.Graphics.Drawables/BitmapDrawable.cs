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

		public override void Draw(Canvas canvas)
		{
			if (Bitmap == null)
				return;
			Rect b = Bounds;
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
