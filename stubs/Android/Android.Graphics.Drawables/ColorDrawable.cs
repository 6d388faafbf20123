// Stand-in for Mono.Android's Android.Graphics.Drawables.ColorDrawable: fills its bounds with one colour.
using Android.Graphics;

namespace Android.Graphics.Drawables
{
	public partial class ColorDrawable : Drawable
	{
		private readonly Paint paint = new Paint();

		public ColorDrawable() : this(Color.Transparent)
		{
		}

		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		public void SetColor(int color)
		{
			Color = new Color(color);
		}

		/// <summary>The colour's alpha, 0..255.</summary>
		public override int Alpha
		{
			get { return Color.A; }
			set { Color = new Color(Color.R, Color.G, Color.B, (byte)value); }
		}

		public override void Draw(Canvas canvas)
		{
			if (Color.A == 0)
				return;
			paint.Color = Color;
			canvas.DrawRect(Bounds, paint);
		}
	}
}
