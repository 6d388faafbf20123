// Stand-in for Mono.Android's Android.Graphics.Drawables.ShapeDrawable: draws a Shape, sized to the bounds, with its
// Paint (black and filled unless changed), whose shader a ShaderFactory can make for each size.
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
	public partial class ShapeDrawable : Drawable
	{
		/// <summary>Makes the paint's shader anew whenever the drawable's size changes.</summary>
		public abstract partial class ShaderFactory : Java.Lang.Object
		{
			public abstract Shader Resize(int width, int height);
		}

		private readonly Paint paint = new Paint(PaintFlags.AntiAlias);
		private Shape shape;
		private ShaderFactory shaderFactory;
		private int intrinsicWidth;
		private int intrinsicHeight;

		protected ShapeDrawable(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ShapeDrawable() : this(null)
		{
		}

		public ShapeDrawable(Shape shape)
		{
			this.shape = shape;
			paint.Color = Color.Black;
		}

		public Paint Paint
		{
			get { return paint; }
		}

		public Shape Shape
		{
			get { return shape; }
			set
			{
				shape = value;
				UpdateShape();
				InvalidateSelf();
			}
		}

		public void SetShaderFactory(ShaderFactory fact)
		{
			shaderFactory = fact;
			UpdateShape();
		}

		public void SetIntrinsicWidth(int width)
		{
			intrinsicWidth = width;
		}

		public void SetIntrinsicHeight(int height)
		{
			intrinsicHeight = height;
		}

		public override int IntrinsicWidth
		{
			get { return intrinsicWidth > 0 ? intrinsicWidth : -1; }
		}

		public override int IntrinsicHeight
		{
			get { return intrinsicHeight > 0 ? intrinsicHeight : -1; }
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

		protected override void OnBoundsChange(Rect bounds)
		{
			base.OnBoundsChange(bounds);
			UpdateShape();
		}

		private void UpdateShape()
		{
			Rect r = Bounds;
			if (shape != null)
				shape.Resize(r.Width(), r.Height());
			if (shaderFactory != null)
				paint.SetShader(shaderFactory.Resize(r.Width(), r.Height()));
		}

		/// <summary>Draws the shape; subclasses draw it differently (with more paints, for example).</summary>
		protected virtual void OnDraw(Shape shape, Canvas canvas, Paint paint)
		{
			shape.Draw(canvas, paint);
		}

		public override void Draw(Canvas canvas)
		{
			Rect r = Bounds;
			int save = canvas.Save();
			canvas.Translate(r.Left, r.Top);
			if (shape != null)
				OnDraw(shape, canvas, paint);
			else
				canvas.DrawRect(new RectF(0, 0, r.Width(), r.Height()), paint);
			canvas.RestoreToCount(save);
		}
	}
}
